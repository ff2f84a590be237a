/*
 * Lists saved rounds and lets the player rewind to one. begin creates the UIRoundHistory GUI,
 * hooks its RestoreRound and close events, and fills it with the history count and the current
 * round ID. Closing just pops this state. Choosing a round pops states until StageState is on top,
 * sets the target round on LoadStageState and pushes it to reload the stage at that round. end
 * unhooks the events, hides the GUI and deletes it.
 */
using UnityEngine;
using GameFramework;

public class FSM_RoundHistory : FSM_State
{

    private UIRoundHistory uiRoundHistory;

    public FSM_RoundHistory(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Enter RoundHistory begin");

        uiRoundHistory = gameApplication.guiManager.AddGUI<UIRoundHistory>(typeof(UIRoundHistory).Name,0,true);
		
		uiRoundHistory.RestoreRound += new UIRoundHistory.TriggerRoundID(onRestoreRound);
		uiRoundHistory.onCloseButtonClick += ClicktoCancel;

        gameApplication.guiManager.Initialize();
        uiRoundHistory.Show();
		
		// Passes the number of saved history entries and the current round ID.
		uiRoundHistory.SetRoundRecord(stageSystem.getBackupData().History.Count,stageSystem.roundID);
    }

    public override void update()
    {
        base.update();
    }

    public override void resume()
    {
        base.resume();

         uiRoundHistory = gameApplication.guiManager.AddGUI<UIRoundHistory>(typeof(UIRoundHistory).Name,0,true);
       
		uiRoundHistory.RestoreRound += new UIRoundHistory.TriggerRoundID(onRestoreRound);
		uiRoundHistory.onCloseButtonClick += ClicktoCancel;
    }

    public override void suspend()
    {
        base.suspend();

		// Removing with a new delegate instance works because C# delegate equality compares the
		// target and the method.
		uiRoundHistory.RestoreRound -= new UIRoundHistory.TriggerRoundID(onRestoreRound);
        uiRoundHistory.onCloseButtonClick -= ClicktoCancel;
    }

    public override void end()
    {
        base.end();

        Debug.Log("Enter RoundHistory end");

        uiRoundHistory.RestoreRound -= new UIRoundHistory.TriggerRoundID(onRestoreRound);
        uiRoundHistory.onCloseButtonClick -= ClicktoCancel;
        uiRoundHistory.Hide();
        gameApplication.guiManager.DeleteGUI(typeof(UIRoundHistory).Name);
    }

    void ClicktoCancel()
    {
        gameApplication.PopState();
    }
	
	void onRestoreRound(int round)
	{
        GameState state = gameApplication.GetCurrentGameState();

        // The do-while pops at least once, removing this history state before the first check. It
        // keeps popping until StageState is the current state.
        do
        {
            gameApplication.PopState();
            state = gameApplication.GetCurrentGameState();
        } while (state.name != "StageState");

        var loadState = gameApplication.GetGameStateByName("LoadStageState") as FSM_LoadStage;
        // The round is set before the push, so LoadStageState has it when it starts.
        loadState.round = round;

        gameApplication.PushState("LoadStageState");
        
        
	}

	
}
