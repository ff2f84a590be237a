/*
 * Shows the game-over menu after a lost stage. Retry loads the same stage and quest again, Main
 * Menu loads the main menu, and Load pushes the load screen over this state (closing it comes back
 * here). The button handlers are hooked in begin and resume and unhooked in suspend and end; end
 * also deletes the GUI.
 */
using UnityEngine;
using GameFramework;

public class FSM_StageFail : FSM_State
{
    UIGameOver uiGameOver;

    public FSM_StageFail(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Stage Fail begin");

        stageSystem.disableStageInfo();

        uiGameOver = gameApplication.guiManager.AddGUI<UIGameOver>(typeof(UIGameOver).Name, 0, true);
        gameApplication.guiManager.Initialize();
        uiGameOver.Show();

        AddCallback();
    }

    public override void end()
    {
        RemoveCallback();
        uiGameOver.Hide();
        gameApplication.guiManager.DeleteGUI(typeof(UIGameOver).Name);

        Debug.Log("Stage Fail end");
    }

    public override void suspend()
    {
        RemoveCallback();
    }

    public override void resume()
    {
        AddCallback();
    }

    void AddCallback()
    {
        UIEventListener.Get(uiGameOver.buttonRestart.gameObject).onClick += onClick;
        UIEventListener.Get(uiGameOver.buttonMainMenu.gameObject).onClick += onClick;
        UIEventListener.Get(uiGameOver.buttonLoadSave.gameObject).onClick += onClick;
    }

    void RemoveCallback()
    {
        UIEventListener.Get(uiGameOver.buttonRestart.gameObject).onClick -= onClick;
        UIEventListener.Get(uiGameOver.buttonMainMenu.gameObject).onClick -= onClick;
        UIEventListener.Get(uiGameOver.buttonLoadSave.gameObject).onClick -= onClick;
    }

    void onClick(GameObject go)
    {
        if (go == uiGameOver.buttonRestart.gameObject)
        {
            gameApplication.ChangeStageStateByLoading(stageSystem.stageGUID, stageSystem.questGUID);
        }
        else if (go == uiGameOver.buttonMainMenu.gameObject)
        {
            gameApplication.changeStateByLoading("GameMenuState");
        }
        else if (go == uiGameOver.buttonLoadSave.gameObject)
        {
            gameApplication.PushLoadState();
        }
    }
}
