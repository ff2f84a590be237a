/*
 * Runs the stage's end event, then replaces itself with LeaveStageState. If runEndEvent returns
 * false, begin sets EndEventDone itself so update moves on at once; otherwise update polls the
 * flag each frame until it is set.
 */
using UnityEngine;

public class FSM_EndEvent : FSM_State
{
    public FSM_EndEvent(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("End Event begin");

        Resources.UnloadUnusedAssets();

        stageSystem.disableStageInfo();
        stageSystem.clearTileEffect();
        if (!stageSystem.runEndEvent())
        {
            stageSystem.EndEventDone = true;
        }
    }

    public override void update()
    {
        if (stageSystem.EndEventDone)
        {
            gameApplication.PushStateAndPopLastState("LeaveStageState");
        }
    }

    public override void end()
    {
        Debug.Log("End Event end");
    }

    public override void suspend()
    {
    }

    public override void resume()
    {
    }

}
