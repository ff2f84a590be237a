/*
 * Leaves a finished stage: fades out ambient sound and music, then loads the next state. At the
 * end of the game it loads EndingState. Otherwise it reads the stage's record: a ComboStage of 0
 * loads BigMapState, and any other value loads that linked stage under the same quest.
 */
using UnityEngine;

public class FSM_LeaveStage : FSM_State
{
    public FSM_LeaveStage(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("LeaveStage begin");

        MusicControlSystem.FadeStopEnvironmentSound();
        MusicControlSystem.Fade_StopBackgroundMusic(1f);

        if (!stageSystem.EndOfGame)
        {
            StageDBF stageDB = GameDataDB.StageDB.GetData(stageSystem.stageGUID);
            if (0 == stageDB.ComboStage)
            {
                gameApplication.changeStateByLoading("BigMapState");
            }
            else
            {
                gameApplication.ChangeStageStateByLoading(stageDB.ComboStage, stageSystem.questGUID);
            }
        }
        else
        {
            gameApplication.changeStateByLoading("EndingState");
        }
    }

    public override void update()
    {
    }

    public override void end()
    {
        Debug.Log("LeaveStage end");
    }

    public override void resume()
    {
    }
}
