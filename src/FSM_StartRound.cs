/*
 * Opens a new round: it replaces itself with RoundState at once. The round's own bookkeeping
 * (round number, backup, round event) is done by StageSystem.OnNewRound when RoundState begins.
 */
using UnityEngine;

public class FSM_StartRound : FSM_State
{
    public FSM_StartRound(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Start Round begin");

        gameApplication.PushStateAndPopLastState("RoundState");
    }

    public override void end()
    {
        Debug.Log("Start Round end");
    }
}
