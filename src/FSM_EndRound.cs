/*
 * Picks what follows a finished round; update runs every frame. While the stage is not clear it
 * replaces itself with StartRoundState; once clear it goes to DisplayLastUnitState on success or
 * StageFailState on failure.
 */
using UnityEngine;

public class FSM_EndRound : FSM_State
{
    UIDamage uiDamage;
    bool changedState;

    public FSM_EndRound(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("End Round begin");

        uiDamage = stageSystem.uiDamage;
        uiDamage.Hide();

        changedState = false;
    }

    public override void update()
    {
        if (stageSystem.StageClear)
        {
            // changedState is reset in begin, so the clear-stage switch is made at most once per
            // entry into this state.
            if (!changedState)
            {
                if (stageSystem.stageStatus == STAGE_STATUS.SUCCESS)
                {
                    gameApplication.PushStateAndPopLastState("DisplayLastUnitState");
                }
                else if (stageSystem.stageStatus == STAGE_STATUS.FAIL)
                {
                    gameApplication.PushStateAndPopLastState("StageFailState");
                }
                changedState = true;
            }
        }
        else
        {
            gameApplication.PushStateAndPopLastState("StartRoundState");
        }
    }

    public override void end()
    {
        base.end();

        Resources.UnloadUnusedAssets();
        Debug.Log("End Round end");
    }
}
