/*
 * Builds the main menu: it creates the UIMain panel, routes its five buttons through one click
 * handler and plays the menu music. Suspend and resume detach and reattach the buttons, and resume
 * also fades the music back in.
 */
using UnityEngine;
using System.IO;

using GameFramework;

public class GameMenuState : EOA4ScenesState{
    public GameMenuState(string name, string sceneName, GameApplication gameApplication)
		:base(name, sceneName, gameApplication){}
	
    UIMain main;
    string fileName = null;

	public override void begin()
	{
        Debug.Log("GameMenuState BEGIN");
		base.begin();
		
		main = gameApplication.guiManager.AddGUI<UIMain>(typeof(UIMain).Name, 0, true);
		
		gameApplication.guiManager.Initialize();
		
		connect();
        main.Show();

        AudioClip music = ResourceManager.Instance.GetMusic("m_Main", true);
        MusicControlSystem.PlayBackgroundMusic(music, true);

        // The staff button is shown only once the ending has set FinishTheGame.
        main.buttonStaff.gameObject.SetActive(gameApplication.FinishTheGame);
    }

    void OnClick(GameObject go)
    {
        // A single handler serves all the buttons, matching the clicked object against each button
        // in turn.
        if (main.buttonStaff.gameObject == go)
        {
            if (gameApplication.FinishTheGame)
            {
                // For the staff roll it fades in from black over 3 s, plays the movie, pushes
                // StaffState and fades the music to silence; resume restores the volume.
                gameApplication.StartToFade(null, 1.0f, 0.0f, 3f, null);
                gameApplication.PlayMovie("Staff");
                gameApplication.PushState("StaffState");
                MusicControlSystem.FadeBackgroundMusic(0.0f, 0.5f);
            }
        }
        else if (main.buttonNewGame.gameObject == go)
        {
            // New game goes through SwitchState, while load and options are pushed over this state
            // and come back through resume.
            gameApplication.SwitchState("NewGameState", false);
        }
        else if (main.buttonLoadGame.gameObject == go)
        {
            gameApplication.PushLoadState();
        }
        else if (main.buttonOption.gameObject == go)
        {
            gameApplication.PushState("SysSettingState");
        }
        else if (main.buttonQuitGame.gameObject == go)
        {
            gameApplication.Quit();
        }
    }

    /// <summary>
    /// Enables map node 1 before loading BigMapState.
    /// </summary>
    private void OnBigMap(GameObject go)
    {
        gameApplication.m_GameDataSystem.enableNodeID.Add(1);
        gameApplication.changeStateByLoading("BigMapState");
    }

    private void OnTestQuest(GameObject go)
    {
        //hard code, finish a quest
        EOA4Application.instance.m_QuestSystem.m_finishQuestID = 1;

        gameApplication.changeStateByLoading("BigMapState");
    }

	public override void end()
	{
		// Buttons are detached before the panel is deleted, because disconnect reads them.
		disconnect();
		gameApplication.guiManager.DeleteGUI(typeof(UIMain).Name);
		main = null;
        MusicControlSystem.Fade_StopBackgroundMusic(0.5f);
        Debug.Log("GameMenuState End");
	}
	public override void suspend()
	{
		disconnect();
	}
	public override void resume()
	{
		connect();
        // Brings the music back to full volume after the staff roll faded it to 0.
        MusicControlSystem.FadeBackgroundMusic(1.0f, 0.5f);
	}
	
	void connect()
	{
        UIEventListener.Get(main.buttonStaff.gameObject).onClick += OnClick;
		UIEventListener.Get(main.buttonNewGame.gameObject).onClick += OnClick;
		UIEventListener.Get(main.buttonLoadGame.gameObject).onClick += OnClick;
		UIEventListener.Get(main.buttonOption.gameObject).onClick += OnClick;
		UIEventListener.Get(main.buttonQuitGame.gameObject).onClick += OnClick;
	}
	
	void disconnect()
	{
        UIEventListener.Get(main.buttonStaff.gameObject).onClick -= OnClick;
		UIEventListener.Get(main.buttonNewGame.gameObject).onClick -= OnClick;
		UIEventListener.Get(main.buttonLoadGame.gameObject).onClick -= OnClick;
		UIEventListener.Get(main.buttonOption.gameObject).onClick -= OnClick;
		UIEventListener.Get(main.buttonQuitGame.gameObject).onClick -= OnClick;
	}
	
	public override void update(){
		base.update();
	}
	
	/// <summary>
	/// Hides the staff button when the file reported as the last save does not exist.
	/// </summary>
	void CheckContinueButton(){
		fileName = main.GetLastSaveFile();
		if(!File.Exists(fileName)){
            main.buttonStaff.gameObject.SetActive(false);
		}
	}
}
