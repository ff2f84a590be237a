/*
 * Runs the in-game system menu as a pushed game state. begin adds the option panel and a
 * background GUI, fills their labels from GameDataDB and wires each button to a handler. Most
 * handlers push another state (settings, save, load, help) or an OK/Cancel box; the box's confirm
 * callback either loads the backup save or changes to the menu state. Return and the close button
 * pop this state. The DontHideSysOptionUI flag, set by each handler just before it pushes, decides
 * in suspend whether the panel stays visible under the next state. resume always reshows the panel
 * and re-adds the callbacks that suspend removed.
 */
using UnityEngine;

public class SystemOptionState : EOA4ScenesState
{
	UISystemOption				SysOption;
	UISystemBG					uiSystemBG;
	/// <summary>
	/// Read in begin to show or hide the big-map button, so a caller has to set it before this
	/// state begins.
	/// </summary>
	public bool					ShowGotoBigMap;
	/// <summary>
	/// True keeps the panel visible under the OK/Cancel box pushed by the back-to-menu and big-map
	/// handlers; false lets suspend hide it for the other pushed states.
	/// </summary>
	bool						DontHideSysOptionUI;
	
	public SystemOptionState(string name,string sceneName,GameFramework.GameApplication gameApplication):
	base(name,sceneName,gameApplication)
    {
    }

	public override void begin ()
	{
        Debug.Log("SystemOptionState begin");
        base.begin();
        
		SysOption = gameApplication.guiManager.AddGUI<UISystemOption>(typeof(UISystemOption).Name, 0, true);
		uiSystemBG = gameApplication.guiManager.AddGUI<UISystemBG>(typeof(UISystemBG).Name, 0, true);
  	
        gameApplication.guiManager.Initialize();
        SetUILabel();
        // Each AddCallBack here or in resume is matched by one RemoveCallBack in suspend or end,
        // so no handler is attached twice.
        AddCallBack();

		//	判斷有無教學模式
		if(gameApplication.m_HelpSystem.IsOpenTeachButton() == true)
		{
			SysOption.buttonHelp.isEnabled = true;
		}
		else
		{
			SysOption.buttonHelp.isEnabled = false;
		}
  
        SysOption.Show();
        
        SysOption.buttonSysGotoBigMap.gameObject.SetActive(ShowGotoBigMap);
        
        // Makes the NGUI grid lay its buttons out again after the big-map button's active state
        // changes.
        SysOption.buttonGrid.repositionNow = true;
		uiSystemBG.Show();
    }
	
	public override void end ()
	{
		// Callbacks are detached before the GUIs are deleted, while their button objects still
		// exist.
		RemoveCallBack();

		gameApplication.guiManager.DeleteGUI (typeof(UISystemOption).Name);
		gameApplication.guiManager.DeleteGUI (typeof(UISystemBG).Name);
        Debug.Log("SystemOptionState End");
    }
	
	public override void suspend ()
	{
        // Only the two OK/Cancel box handlers set the flag true, so the panel stays shown only
        // under those boxes.
        if (!DontHideSysOptionUI)
        {
			SysOption.Hide();
        }
        RemoveCallBack();

		//	背景遮罩
		uiSystemBG.SetBGenable(true);
    }
	
	public override void resume ()
	{
		// ShowNow runs whether or not suspend hid the panel.
		SysOption.ShowNow();
		AddCallBack();

		//	背景遮罩
		uiSystemBG.SetBGenable(false);
	}
	
	public override void update ()
	{
		base.update ();
	}
	
	public void OnClickSysSetting(GameObject go)
    {
        Debug.Log("OnClickSysSetting ");
        SystemSettingState systemSettingState = gameApplication.GetGameStateByName("SysSettingState") as SystemSettingState;
        DontHideSysOptionUI = false;

        gameApplication.PushState("SysSettingState");
    }

    void OnClickSysSave(GameObject go)
    {
        Debug.Log("OnClickSysSave ");
        DontHideSysOptionUI = false;
        gameApplication.PushSaveState();
    }

    void OnClickSysLoad(GameObject go)
    {
        Debug.Log("OnClickSysLoad ");
        DontHideSysOptionUI = false;

        gameApplication.PushLoadState();
    }

    void OnClickSysBackToMenu(GameObject go)
    {
        Debug.Log("OnClickSysBackToMenu ");
        DontHideSysOptionUI = true;
        // Confirming the box runs ConfirmSysBackToMenu.
        gameApplication.PushOkCancelBox(2025, ConfirmSysBackToMenu, null);
    }

    void OnClickSysGotoBigMap(GameObject go)
    {
        Debug.Log("OnClickSysGotoBigMap ");
        DontHideSysOptionUI = true;
        // Confirming the box runs ConfirmSysGotoBigMap.
        gameApplication.PushOkCancelBox(2024, ConfirmSysGotoBigMap, null);
    }

    void OnClickSysHelp(GameObject go)
    {
        Debug.Log("OnClickSysHelp ");
        DontHideSysOptionUI = false;

		gameApplication.PushState("HelpState");
    }

    void OnClickSysLeaveGame(GameObject go)
    {
        Debug.Log("OnClickSysLeaveGame ");
        Application.Quit();
    }

    void OnClickSysReturn(GameObject go)
    {
        Debug.Log("OnClickSysReturn ");

        gameApplication.PopState();
    }

    void OnClickRightClose()
    {
        Debug.Log("OnClickSysReturn ");
        // Pops only while isPlaying; at other times a click on the close button does nothing.
        if (isPlaying)
        {
            gameApplication.PopState();
        }
    }
	
	/// <summary>
	/// Must run after AddGUI has created SysOption, since it writes straight into its labels.
	/// </summary>
	void SetUILabel()
	{
        SysOption.LabelTitle.text = GameDataDB.GetString(6000);
        SysOption.LabelSysSetting.text = GameDataDB.GetString(6001);
        SysOption.LabelSysSave.text = GameDataDB.GetString(6002);
        SysOption.LabelSysLoad.text = GameDataDB.GetString(6003);
		SysOption.LabelHelp.text = GameDataDB.GetString(5997);
        SysOption.LabelSysBackToMenu.text = GameDataDB.GetString(6004);
        SysOption.LabelSysLeaveGame.text = GameDataDB.GetString(6005);
        SysOption.LabelSysReturn.text = GameDataDB.GetString(6006);
        SysOption.LabelSysGotoBigMap.text = GameDataDB.GetString(6007);
	}
	
	void AddCallBack()
	{
        UIEventListener.Get(SysOption.buttonSysSetting.gameObject).onClick += OnClickSysSetting;
        UIEventListener.Get(SysOption.buttonSysSave.gameObject).onClick += OnClickSysSave;
        UIEventListener.Get(SysOption.buttonSysLoad.gameObject).onClick += OnClickSysLoad;
        UIEventListener.Get(SysOption.buttonHelp.gameObject).onClick += OnClickSysHelp;
        UIEventListener.Get(SysOption.buttonSysBackToMenu.gameObject).onClick += OnClickSysBackToMenu;
        UIEventListener.Get(SysOption.buttonSysLeaveGame.gameObject).onClick += OnClickSysLeaveGame;
        UIEventListener.Get(SysOption.buttonSysReturn.gameObject).onClick += OnClickSysReturn;
        UIEventListener.Get(SysOption.buttonSysGotoBigMap.gameObject).onClick += OnClickSysGotoBigMap;
        SysOption.onCloseButtonClick += OnClickRightClose;
    }

    void RemoveCallBack()
    {
        UIEventListener.Get(SysOption.buttonSysSetting.gameObject).onClick -= OnClickSysSetting;
        UIEventListener.Get(SysOption.buttonSysSave.gameObject).onClick -= OnClickSysSave;
        UIEventListener.Get(SysOption.buttonSysLoad.gameObject).onClick -= OnClickSysLoad;
        UIEventListener.Get(SysOption.buttonHelp.gameObject).onClick -= OnClickSysHelp;
        UIEventListener.Get(SysOption.buttonSysBackToMenu.gameObject).onClick -= OnClickSysBackToMenu;
        UIEventListener.Get(SysOption.buttonSysLeaveGame.gameObject).onClick -= OnClickSysLeaveGame;
        UIEventListener.Get(SysOption.buttonSysReturn.gameObject).onClick -= OnClickSysReturn;
        UIEventListener.Get(SysOption.buttonSysGotoBigMap.gameObject).onClick -= OnClickSysGotoBigMap;
		SysOption.onCloseButtonClick -= OnClickRightClose;
	}

    /// <summary>
    /// Runs only after the player confirms the box from OnClickSysGotoBigMap. It loads the file
    /// named by GetBackupSaveFileName.
    /// </summary>
    private void ConfirmSysGotoBigMap()
    {
        gameApplication.m_SaveloadSystem.Load(gameApplication.m_SaveloadSystem.GetBackupSaveFileName());
    }

    /// <summary>
    /// Switches to GameMenuState through changeStateByLoading rather than pushing it on top of this
    /// state.
    /// </summary>
    private void ConfirmSysBackToMenu()
    {
        gameApplication.changeStateByLoading("GameMenuState");
    }
}
