/*
 * Closes the placement and starts the fighting: the party chosen in SelectRolesState is final, so
 * the HUD reads the player's units, and the state replaces itself with StartRoundState, which
 * opens round 1.
 */
using UnityEngine;

public class FSM_StartBattle : FSM_State
{
    public FSM_StartBattle(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Start Battle begin");

        stageSystem.uiHUD.GetPlayerDataAll();

        gameApplication.PushStateAndPopLastState("StartRoundState");
    }

    public override void end()
    {
        Debug.Log("Start Battle end");
    }
}
