/*
 * Scene state that runs the finishing event of the finished quest, then moves to
 * QFSM_ChangeChapter once the quest system reports the drama ended. Leaving the state calls
 * FinishQuest.
 */
using UnityEngine;

public class QFSM_FinishQuestDrama : EOA4ScenesState
{
    QuestSystem questSystem;

    public QFSM_FinishQuestDrama(string name, EOA4Application application)
        : base(name, string.Empty, application)
    {
        questSystem = application.m_QuestSystem;
    }

    public override void begin()
    {
        Debug.Log("FinishQuestDrama begin");
        questSystem.isFinishDramaEnd = false;
        QuestDBF quest = GameDataDB.QuestDB.GetData(gameApplication.m_QuestSystem.m_finishQuestID);
        // If no quest matches m_finishQuestID, the flag stays false and update never moves on.
        if (quest != null)
        {
            if (!string.IsNullOrEmpty(quest.FinishEvent))
            {
                // The background is shown before the event runs, and QFSM_ChangeChapter.end hides
                // it again.
                gameApplication.ShowBG();
                questSystem.runEvent(quest.FinishEvent);
            }
            else
            {
                questSystem.isFinishDramaEnd = true;
            }
        }
    }

    public override void update()
    {
        if (questSystem.isFinishDramaEnd)
        {
            gameApplication.PushStateAndPopLastState("QFSM_ChangeChapter");
        }
    }

    public override void end()
    {
        Debug.Log("FinishQuestDrama end");
        questSystem.FinishQuest();
    }
}
