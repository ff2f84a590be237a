/*
 * Drives the settings screen as a pushed state. begin creates the UISystemSetting GUI, labels it
 * and copies the current quality, sound and general settings into its widgets with ResetUI. It
 * attaches the widget handlers only after a short coroutine delay. Each handler writes its change
 * into the setting object fetched from the quality, sound or normal setting system, then enables
 * the OK button. OK saves the settings and reapplies quality, first pushing a message box if the
 * quality level changed. Cancel reloads the settings, reapplies quality and volume, and pops.
 * Default writes the UISystemSetting defaults into the settings without saving them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SystemSettingState : EOA4ScenesState
{
	//UI
	UISystemSetting				sysSetting;
	//Other

	QualitySetting				qualitySetting;
	/// <summary>
	/// These fields hold whichever setting objects were fetched last; every handler fetches them
	/// again before writing.
	/// </summary>
	SoundSetting				soundSetting;
    NormalSetting               normalSetting;

	/// <summary>
	/// Set when OK would apply a different quality level, either by OnQualityButtonClick or by
	/// Default when the level differs from DefaultQuility. Cleared by OK after it shows the box,
	/// and by Cancel.
	/// </summary>
	bool						changeQualityFlag = false;
	
	/// <summary>
	/// Separators for resolution strings, so both lowercase and uppercase x split width from
	/// height.
	/// </summary>
	char[]						SplitChars = new char[2] {'x', 'X'};
	
	public SystemSettingState(string name,string sceneName,GameFramework.GameApplication gameApplication):
	base(name,sceneName,gameApplication)
    {
    }

	public override void begin ()
	{
        Debug.Log("SystemSettingState begin");
        base.begin();
        
		sysSetting = gameApplication.guiManager.AddGUI<UISystemSetting>(typeof(UISystemSetting).Name, 0, true);
  	
        gameApplication.guiManager.Initialize();
        SetUILabel();
        ResetUI();
        sysSetting.ShowNow();
		// Handlers are attached only after the coroutine's delay, so the widget values that
		// ResetUI sets above are set while no handler listens.
		gameApplication.StartCoroutine(I_AddCallBack());
		// OK starts disabled; every handler that changes a value turns it on again.
		SetButtonOKState(false);
	}
	
	public override void end ()
	{
		RemoveCallBack();
		gameApplication.guiManager.DeleteGUI (typeof(UISystemSetting).Name);
        Debug.Log("SystemSettingState End");
    }
	
	public override void suspend ()
	{
		// Handlers stay detached while another state covers this one. resume re-reads the settings
		// into the widgets before reattaching them.
		RemoveCallBack();
	}
	
	public override void resume ()
	{
		ResetUI();
		AddCallBack();
	}
	
	public override void update ()
	{
		base.update ();
		// UpdateVolume runs on every update of this state, and Cancel runs it again after
		// reloading the settings.
		MusicControlSystem.UpdateVolume();
	}
	
	void OnClickImageButtonCancel(GameObject go)
	{
		// Reloads settings through LoadSettings(false), then reapplies quality and volume from
		// them before popping. Clearing the flag means the next OK shows no quality box.
		gameApplication.LoadSettings(false);
		gameApplication.m_QualitySettingSystem.UpdateGameQuality2();
		MusicControlSystem.UpdateVolume();
		changeQualityFlag = false;
		gameApplication.PopState();
	}
	
	void OnClickRightCancel()
	{
		if(isPlaying)
	    {
	    	// Same as Cancel, but only while isPlaying. Cancel never reads its GameObject, so
	    	// passing null is fine.
	    	OnClickImageButtonCancel(null);
	    }
	}
	
	void OnClickImageButtonOK(GameObject go)
	{
		UIButton ubutton = go.GetComponent<UIButton>();
		// A click while the OK button is disabled does nothing; SetButtonOKState sets that
		// disabled state.
		if(ubutton.state == UIButtonColor.State.Disabled)
		{
			return;
		}
		
		// A changed quality level pushes a one-button message box using text ids 6040 and 6057.
		// The settings below are still saved in this same call.
		if(changeQualityFlag)
		{
			OKCancelBoxState state = gameApplication.gameStateService.getState("OKCancelBoxState") as OKCancelBoxState;
			state.SetBoxType(BoxStyle.OK);
			state.SetDisplayMsg(GameDataDB.GetString(6040));
			state.SetButtonOK(GameDataDB.GetString(6057));
			gameApplication.PushState("OKCancelBoxState");
			changeQualityFlag = false;
		}
		gameApplication.SaveSettings(false);
		gameApplication.m_QualitySettingSystem.UpdateGameQuality2();
		// After saving, OK goes back to disabled until the next change, and this state stays open.
		SetButtonOKState(false);
	}

	void OnClickImageButtonDefault(GameObject go)
	{
		Debug.Log("OnClickImageButtonDefault ");
		qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySetting();
		soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
        normalSetting = gameApplication.m_NormalSettingSystem.GetNormalSetting();

        // Default fills every field with the UISystemSetting defaults and turns full screen on,
        // but saves nothing. OK is enabled at the end so the player can commit these values.
        qualitySetting.m_ResolutionWidth = UISystemSetting.DefaultResolutionW;

        qualitySetting.m_ResolutionHeight = UISystemSetting.DefaultResolutionH;
		qualitySetting.m_EnableFullScreen = true;
		// Only a real level change sets changeQualityFlag, so pressing Default while already on
		// the default level shows no quality box on OK.
		if(qualitySetting.m_QuilitySetting != UISystemSetting.DefaultQuility)
		{
			qualitySetting.m_QuilitySetting = UISystemSetting.DefaultQuility;
			changeQualityFlag = true;
		}
        normalSetting.m_bSupSkillShow = true;
        normalSetting.m_bAutoPlayUIStory = true;
		soundSetting.m_MusicVolumeRate= UISystemSetting.DefaultMusicVol;
		soundSetting.m_EffectVolumeRate = UISystemSetting.DefaultEffectVol;
		soundSetting.m_SpeechVolumeRate = UISystemSetting.DefaultSpeechVol;

		ResetUI();
		SetButtonOKState(true);
	}

	void OnClickToggleFullScreen(bool msg)
	{
		qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySetting();
		qualitySetting.m_EnableFullScreen = msg;
		
		SetButtonOKState(true);
	}

	public void OnClickPopupListResolution(string msg)
	{
		// Expects width x height, e.g. "1280x720" splits into ["1280","720"]. This is the same
		// form ResetUI writes into the popup.
		string[] sArray = msg.Split(SplitChars);
		qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySetting();
		qualitySetting.m_ResolutionWidth = int.Parse(sArray[0]);
		qualitySetting.m_ResolutionHeight = int.Parse(sArray[1]);
		
		SetButtonOKState(true);
	}
	
	void OnScrollSliderMusic(float delta)
	{
		soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
		// The slider's 0..1 value becomes an integer percentage by truncation, e.g. 0.456 gives
		// 45; ResetUI divides by 100 to convert back.
		soundSetting.m_MusicVolumeRate = (int)(delta*100);

		SetButtonOKState(true);
	}

	void OnScrollSliderVoice(float delta)
	{
		soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
		soundSetting.m_SpeechVolumeRate = (int)(delta*100);

		SetButtonOKState(true);
	}

	void OnScrollSliderSound(float delta)
	{
		soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
		soundSetting.m_EffectVolumeRate = (int)(delta*100);

		SetButtonOKState(true);
	}
	
	void AddCallBack()
	{
        int i = 0;

		// Every subscription here has a matching removal in RemoveCallBack. Keep the two lists in
		// step, or a handler will run twice after a suspend and resume.
		sysSetting.OnPopupListChange += OnClickPopupListResolution;
		sysSetting.OnToggleFullScreenChange += OnClickToggleFullScreen;
		sysSetting.OnSliderMusicChange += OnScrollSliderMusic;		
		sysSetting.OnSliderVoiceChange += OnScrollSliderVoice;		
		sysSetting.OnSliderSoundChange += OnScrollSliderSound;

		UIEventListener.Get(sysSetting.ImageButtonCancel.gameObject).onClick += OnClickImageButtonCancel;
		sysSetting.onCloseButtonClick += OnClickRightCancel;
		UIEventListener.Get(sysSetting.ImageButtonOK.gameObject).onClick += OnClickImageButtonOK;
		UIEventListener.Get(sysSetting.ImageButtonDefault.gameObject).onClick += OnClickImageButtonDefault;

        for (i = 0; i < sysSetting.QualityButtons.Count; i++)
        {
            // One handler serves every quality button; each button's userData carries its quality
            // level.
            UIEventListener.Get(sysSetting.QualityButtons[i].gameObject).onClick += OnQualityButtonClick;
        }
        for (i = 0; i < sysSetting.SupSkillShowButtons.Count; i++)
        {
            UIEventListener.Get(sysSetting.SupSkillShowButtons[i].gameObject).onClick += OnSupSkillShowButtonClick;
        }
        UIEventListener.Get(sysSetting.ToggleAutoPlayON.gameObject).onClick += OnClickToggleAutoPlayStory;
        UIEventListener.Get(sysSetting.ToggleFogON.gameObject).onClick += OnClickToggleFog;
	}

	void RemoveCallBack()
	{
        int i = 0;
        
		sysSetting.OnPopupListChange -= OnClickPopupListResolution;
		sysSetting.OnToggleFullScreenChange -= OnClickToggleFullScreen;
		sysSetting.OnSliderMusicChange -= OnScrollSliderMusic;		
		sysSetting.OnSliderVoiceChange -= OnScrollSliderVoice;		
		sysSetting.OnSliderSoundChange -= OnScrollSliderSound;

		UIEventListener.Get(sysSetting.ImageButtonCancel.gameObject).onClick -= OnClickImageButtonCancel;
		sysSetting.onCloseButtonClick -= OnClickRightCancel;
		UIEventListener.Get(sysSetting.ImageButtonOK.gameObject).onClick -= OnClickImageButtonOK;
		UIEventListener.Get(sysSetting.ImageButtonDefault.gameObject).onClick -= OnClickImageButtonDefault;

        for (i = 0; i < sysSetting.QualityButtons.Count; i++)
        {
            UIEventListener.Get(sysSetting.QualityButtons[i].gameObject).onClick -= OnQualityButtonClick;
        }
        for (i = 0; i < sysSetting.SupSkillShowButtons.Count; i++)
        {
            UIEventListener.Get(sysSetting.SupSkillShowButtons[i].gameObject).onClick -= OnSupSkillShowButtonClick;
        }
        UIEventListener.Get(sysSetting.ToggleAutoPlayON.gameObject).onClick -= OnClickToggleAutoPlayStory;
        UIEventListener.Get(sysSetting.ToggleFogON.gameObject).onClick -= OnClickToggleFog;
	}

	void ResetUI()
	{
		string text = string.Empty;

		qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySetting();
		soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
        normalSetting = gameApplication.m_NormalSettingSystem.GetNormalSetting();

		// Sets one toggle of the pair true instead of setting a single toggle false.
		if(qualitySetting.m_EnableFullScreen)
		{
			sysSetting.ToggleFullScreen.value = true;
		}
		else
		{
			sysSetting.ToggleFullScreenClose.value = true;
		}
	
		// Only these three levels select a toggle; any other level leaves the quality toggles
		// unchanged.
		if(qualitySetting.m_QuilitySetting == Enum_QuilitySettingType.Fastest)
		{
			sysSetting.ToggleQualityL.value = true;
		}
		else if(qualitySetting.m_QuilitySetting == Enum_QuilitySettingType.Good)
		{
			sysSetting.ToggleQualityN.value = true;
		}
		else if(qualitySetting.m_QuilitySetting == Enum_QuilitySettingType.Fantastic)
		{
			sysSetting.ToggleQualityH.value = true;
		}
        if (normalSetting.m_bSupSkillShow)
        {
            sysSetting.ToggleSupSkillShow.value = true;
        }
        else
        {
            sysSetting.ToggleSupSkillShowSkip.value = true;
        }
		// Builds e.g. "1920x1080" from 1920 and 1080, the form that OnClickPopupListResolution
		// parses back.
		text+=qualitySetting.m_ResolutionWidth;
	    text+="x";
	    text+=qualitySetting.m_ResolutionHeight;
		sysSetting.PopupListResolution.value = text;
		// Stored integers 0..100 become slider values, e.g. 45 gives 0.45.
		sysSetting.SliderMusic.value = (float)soundSetting.m_MusicVolumeRate/100;
		sysSetting.SliderSound.value = (float)soundSetting.m_EffectVolumeRate/100;
		sysSetting.SliderVoice.value = (float)soundSetting.m_SpeechVolumeRate/100;
        sysSetting.ToggleAutoPlayON.value = normalSetting.m_bAutoPlayUIStory;
        sysSetting.ToggleFogON.value = qualitySetting.m_EnableFog;
    }
	
	void SetUILabel()
	{
		sysSetting.LabelSystemSettingTitle.text = GameDataDB.GetString(6000);
        sysSetting.LabelTitle.text = GameDataDB.GetString(6001);
        sysSetting.LabelImageOption.text = GameDataDB.GetString(6021);
        sysSetting.LabelResolution.text = GameDataDB.GetString(6022);
        sysSetting.LabelFullScreen.text = GameDataDB.GetString(6023);
        sysSetting.LabelToggleFullScreen.text = GameDataDB.GetString(6024);
        sysSetting.LabelToggleFullScreenClose.text = GameDataDB.GetString(6025);
        sysSetting.LabelSoundOption.text = GameDataDB.GetString(6026);
        sysSetting.LabelMusic.text = GameDataDB.GetString(6027);
        sysSetting.LabelVoice.text = GameDataDB.GetString(6028);
        sysSetting.LabelSound.text = GameDataDB.GetString(6029);
        sysSetting.LabelButtonDefault.text = GameDataDB.GetString(6030);
        sysSetting.LabelButtonOK.text = GameDataDB.GetString(6031);
        sysSetting.LabelButtonCancel.text = GameDataDB.GetString(6032);
        sysSetting.LabelQuality.text = GameDataDB.GetString(6033);
        sysSetting.LabelToggleQualityH.text = GameDataDB.GetString(6034);
        sysSetting.LabelToggleQualityN.text = GameDataDB.GetString(6035);
        sysSetting.LabelToggleQualityL.text = GameDataDB.GetString(6036);
        sysSetting.LabelSupSkillShow.text = GameDataDB.GetString(6037);
        sysSetting.LabelToggleSupSkillShow.text = GameDataDB.GetString(6038);
        sysSetting.LabelToggleSupSkillShowSkip.text = GameDataDB.GetString(6039);
        // String id 6024 is shared by the full-screen label and both ON toggle labels.
        sysSetting.LabelToggleAutoPlayON.text = GameDataDB.GetString(6024);
        sysSetting.LabelToggleAutoPlay.text = GameDataDB.GetString(6041);
        sysSetting.LabelToggleFogON.text = GameDataDB.GetString(6024);
        sysSetting.LabelToggleFog.text = GameDataDB.GetString(6042);
    }

	void OnQualityButtonClick(GameObject go)
	{
		UIButton ubutton = go.GetComponent<UIButton>();
		// userData is unboxed to int, then compared with and stored as an Enum_QuilitySettingType
		// value.
		int quality = (int)ubutton.userData;

		qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySetting();
		// Clicking the level that is already set returns before changeQualityFlag or the OK button
		// is touched.
		if(quality == (int)qualitySetting.m_QuilitySetting)
		{
			return;
		}

		changeQualityFlag = true;
	    qualitySetting.m_QuilitySetting = (Enum_QuilitySettingType)quality;

		
		SetButtonOKState(true);
	}

    void OnSupSkillShowButtonClick(GameObject go)
    {
        UIButton ubutton = go.GetComponent<UIButton>();
        int show = (int)ubutton.userData;

        normalSetting = gameApplication.m_NormalSettingSystem.GetNormalSetting();
        // userData above zero means show; zero or below means skip.
        if (show > 0)
        {
            normalSetting.m_bSupSkillShow = true;
        }
        else
        {
            normalSetting.m_bSupSkillShow = false;
        }
        
        SetButtonOKState(true);
    }

	public void SetButtonOKState( bool val )
	{
		// Sets the enabled flag and the visual state together. OnClickImageButtonOK reads that
		// visual state to ignore clicks while disabled.
		sysSetting.ImageButtonOK.enabled = val; 
		if( val )
			sysSetting.ImageButtonOK.SetState( UIButtonColor.State.Normal , true ); 
		else
			sysSetting.ImageButtonOK.SetState( UIButtonColor.State.Disabled , true ); 
	}
	
	IEnumerator I_AddCallBack()
	{
		// Waits 0.3 seconds of scaled time, then one more frame, before AddCallBack runs.
		yield return new WaitForSeconds(0.3f);
		yield return null;
		AddCallBack();
	}

    void OnClickToggleAutoPlayStory(GameObject go)
    {
        NormalSetting normalSetting = gameApplication.m_NormalSettingSystem.GetNormalSetting();
        // Copies the toggle's current value instead of flipping the stored flag.
        normalSetting.m_bAutoPlayUIStory = sysSetting.ToggleAutoPlayON.value;
        SetButtonOKState(true);
    }

    void OnClickToggleFog(GameObject go)
    {
        // Uses a local variable, leaving the qualitySetting field as it was.
        QualitySetting qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySetting();
        qualitySetting.m_EnableFog = sysSetting.ToggleFogON.value;
        SetButtonOKState(true);
    }
}
