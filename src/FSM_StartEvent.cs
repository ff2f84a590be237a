/*
 * Runs the stage's start event (the EventObject named Stage<stageGUID>_S), then replaces itself
 * with OpenningState. When there is no such script, or when a saved battle is being restored,
 * begin sets StartEventDone itself so update moves on at once; otherwise update polls the flag,
 * which the script sets through EventCommand.StartEventDone.
 */
using UnityEngine;

public class FSM_StartEvent : FSM_State
{
    public FSM_StartEvent(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Start Event begin");

        stageSystem.StartEventDone = false;
        // A restored battle has played its start event already.
        if (stageSystem.getBackupData().CurrentRound != null ||
            !gameApplication.m_EventSystem.AddScript("Stage" + stageSystem.stageGUID + "_S"))
        {
            stageSystem.StartEventDone = true;
        }
    }

    public override void update()
    {
        if (stageSystem.StartEventDone)
        {
            gameApplication.PushStateAndPopLastState("OpenningState");
        }
    }

    public override void end()
    {
        Debug.Log("Start Event end");
    }
}
