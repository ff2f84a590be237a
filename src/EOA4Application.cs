/*
 * Boots and runs the game as the application singleton. initialize measures the host, checks the
 * debug expiry and the command line, then starts a coroutine that loads the data files, builds
 * every subsystem, loads settings.ini, registers all game states and GUI, and finally enters the
 * first state. The subsystem properties are created once there and read by the rest of the game
 * through instance. Scene changes go through LoadingState after releasing cached resources, while
 * message boxes, story, save/load and fade screens are pushed as states on top of the current one.
 * Screenshots share one capture texture and one PNG buffer, and tamper reports are acted on only
 * after a random delay.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using GameFramework;
using Nini;
using Nini.Config;

/// <summary>
/// The EOA4's game application.
/// </summary>
public class EOA4Application : GameApplication
{
    /// <summary>
    /// The static instance of the game application.
    /// </summary>	
    public static new EOA4Application instance
    {
        get
        {
            // The as cast yields null rather than throwing when the stored base instance is not an
            // EOA4Application.
            return _instance as EOA4Application;
        }
    }
    /// <summary>
    /// These GUI handles are created in step 6 of InitializeNormalGame. StartToFade, ShowBG and
    /// HideBG use them directly, so those methods must not be called before that step has run.
    /// </summary>
    private UIGMTool uiGMTool;
    private UIFade uiFade;
    private UIBackGround uiBG;
	private UINewToolTip uiNewToolTip;

    /// <summary>
    /// The game data system.
    /// </summary>
    public GameDataSystem m_GameDataSystem
    {
        // Assigned in InitGameSystem. UpdateCK can set it back to null, so holders of this
        // property cannot assume it stays set.
        get;
        private set;
    }

    /// <summary>
    /// The stage system.
    /// </summary>
    public StageSystem m_StageSystem
    {
        get;
        private set;
    }

    /// <summary>
    /// The event system.
    /// </summary>
    public EOA4EventSystem m_EventSystem
    {
        get;
        private set;
    }

    /// <summary>
    /// The quest system.
    /// </summary>
    public QuestSystem m_QuestSystem
    {
        get;
        private set;
    }

    /// <summary>
    /// The normal setting system.
    /// </summary>
    public NormalSettingSystem m_NormalSettingSystem
    {
        // Created by InitGameSystem or GenerateInit. LoadSettings and SaveSettings read and write
        // its NormalSetting object, so it must exist before either is called.
        get;
        private set;
    }

    /// <summary>
    /// The sound setting system.
    /// </summary>
    public SoundSettingSystem m_SoundSettingSystem
    {
        get;
        private set;
    }
        
    /// <summary>
    /// The control setting system.
    /// </summary>
    public ControlSettingSystem m_ControlSettingSystem
    {
        get;
        private set;
    }
        
    /// <summary>
    /// The savegame/load system.
    /// </summary>
    public SaveloadSystem m_SaveloadSystem
    {
        get;
        private set;
    }
    
    /// <summary>
    /// The quality setting system.
    /// </summary>
    public QualitySettingSystem m_QualitySettingSystem
    {
        // OnLevelWasLoaded checks this for null because a scene can load before InitGameSystem has
        // created it.
        get;
        private set;
    }

    /// <summary>
    /// The music control system.
    /// </summary>
    public MusicControlSystem m_MusicControlSystem
    {
        get;
        private set;
    }

    /// <summary>
    /// The angel guide system.
    /// </summary>
    public AngelGuideSystem m_AngelGuideSystem
    {
        get;
        private set;
    }
	
    /// <summary>
    /// The movie system.
    /// </summary>
    public MovieSystem m_MovieSystem
    {
        get;
        private set;
    }
    
    /// <summary>
    /// The help system.
    /// </summary>
    public HelpSystem m_HelpSystem
    {
        get;
        private set;
    }

    /// <summary>
    /// Sets the delay.
    /// </summary>
    /// <param name="Enble">If set to <c>true</c> enble.</param>
    public void SetDelay(bool Enble)
    {
        // When true, Update sleeps the main thread 100 ms every frame, which holds the game to at
        // most about ten frames per second. LoadSettings also sets this flag from the Delay key.
        m_EnableDelay = Enble;
    }

    /// <summary>
    /// While true, Update returns before base.Update, so the framework update, input, quality
    /// updates and the resize countdown all stop.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// Enables the game pause.
    /// </summary>
    public bool GamePause = false;

	/// <summary>
	/// We winning the game.
	/// </summary>
	public bool FinishTheGame = false;
	
    /// <summary>
    /// Indicate which language type now.
    /// </summary>
    public ENUM_LanguageType m_NowLanguageType;
		
		/// <summary>
		/// Enable the DBF's log.
		/// </summary>
		public bool m_DBFLog = false;

    /// <summary>
    /// Enable the game's password.
    /// </summary>
    public bool m_Password = false;
		


		/// <summary>
		/// Indicate which resource type will be loaded.
		/// </summary>
		[HideInInspector]
		public ENUM_ResourceType
		m_ResourceType = ENUM_ResourceType.Runtime;

		/// <summary>
		/// Indicate your chapter ID.
		/// </summary>
		public int m_ChapID = 100;
		

		/// <summary>
		/// Indicate your pre-load Atlas ID.
		/// </summary>
		[HideInInspector]
		public string[] m_PreLoadAtlasName = new string[0];
	
    /// <summary>
    /// PNG bytes of the last encoded capture. It is set back to null whenever a new capture is
    /// read, so SaveScreenShot knows it must encode again.
    /// </summary>
    private byte[] m_CaptureImageData;
    /// <summary>
    /// The capture texture is reused across screenshots while the screen size stays the same.
    /// ReSize, ClearScreenShot and the two-file SaveScreenShot destroy it.
    /// </summary>
    private Texture2D m_CaptureTexture;
    /// <summary>
    /// Set by BeginScreenShot and read later at encoding time to decide whether to shrink the image
    /// to 342 by 256.
    /// </summary>
    private bool m_CaptureScale;
    /// <summary>
    /// Seconds left in the countdown started by ReSize. Update lowers it only after initialization
    /// and clamps it at zero.
    /// </summary>
    private float m_UpdateResizeTime;

    #region Initialize Function

    /// <summary>
    /// Is initialize is OK?
    /// </summary>
    [HideInInspector]
    public bool m_InitializeOK = false;

    /// <summary>
    /// initialize overwrites this from memory size and the OS string, so the inspector default of
    /// true holds only until then.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// Is the OS 64bit?
    /// </summary>
    public bool m_Is64BitOS = true;	

    /// <summary>
    /// Filled by InitDebugSetting from a component on the same object. It is null when no such
    /// component exists, and that null selects the normal LogoState start.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// The debug setting.
    /// </summary>
    public EOA4_DebugSetting m_DebugSetting;

    [HideInInspector]
    /// <summary>
    /// The retail info.
    /// </summary>
    public string m_RetailInfo;

    /// <summary>
    /// Parsed with DateTime.Parse in initialize, but only when a debug setting component exists and
    /// this string is not empty. A value that cannot be parsed throws there.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// The expire date.
    /// </summary>
    public string m_ExpireDate;

    private bool m_EnableDelay = false;
	
    /// <summary>
    /// Called when [enable].
    /// </summary>
    void OnEnable()
    {					
        // Subscribes for tamper reports while enabled. OnDisable removes the same handler, so a
        // disabled or destroyed component receives no calls.
        dss_api.CrackDetected += CrackDetectedCallback;		
    }

    /// <summary>
    /// Called when [disable].
    /// </summary>
    void OnDisable()
    {					
        dss_api.CrackDetected -= CrackDetectedCallback;
    }
    /// <summary>
    /// Called when [application quit].
    /// </summary>
    void OnApplicationQuit()
    {
        // Writes the standard Unity startup resolution keys, so the next launch starts at 640 by
        // 480 windowed whatever settings.ini holds.
        PlayerPrefs.SetInt("Screenmanager Resolution Width", 640);
        PlayerPrefs.SetInt("Screenmanager Resolution Height", 480);
        PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);

        // The quit is cancelled and the process killed at once, so no further Unity shutdown code
        // runs after this point.
        Application.CancelQuit();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    void OnLevelWasLoaded(int level)
    {
        if (m_QualitySettingSystem != null)
        {
            // Lets the quality system reapply its values to each newly loaded scene.
            m_QualitySettingSystem.UpdateSceneQuality();
        }
    }
		
    /// <summary>
    /// Update each frame.
    /// </summary>
    public override void Update()
    {
        // This runs before the pause check, so the sleep also applies while the game is paused.
        if (m_EnableDelay)
        {
            System.Threading.Thread.Sleep(100);
        }

        if (GamePause) return;

        base.Update();
        
        // Until InitializeNormalGame sets m_InitializeOK at its end, only the base update runs,
        // and input and quality are not polled against half-built systems.
        if (m_InitializeOK)
        {						
            if (m_QualitySettingSystem != null)
            {
                m_QualitySettingSystem.Update();
            }
	
            GameInput.Update();		
            UpdateInput();
            
            //  Update resize delay time
            if (m_UpdateResizeTime > 0)
            {
                m_UpdateResizeTime -= Time.deltaTime;
                if (m_UpdateResizeTime <= 0)
                {
                    m_UpdateResizeTime = 0;
                }
            }
        }       
    }

    /// <summary>
    /// Updates the input.
    /// </summary>
    public void UpdateInput()
    {
        //  Screenshot
        if (GameInput.GetKeyDown(KeyCode.P))
        {
            // Pressing P starts the save system's album screenshot coroutine. The coroutine runs
            // on this component, so it stops if this GameObject is deactivated or destroyed.
            StartCoroutine(m_SaveloadSystem.SaveAlbumScreenShot());            
        }
    }

    /// <summary>
    /// Initialize the game application.
    /// </summary>
    /// <returns></returns>
    protected override void initialize()
    {
        //  Query Host is 64bit OS or not
        int mMemorySize = SystemInfo.systemMemorySize;
        string mOSString = SystemInfo.operatingSystem;
        // systemMemorySize is in megabytes and is rounded to whole gigabytes. 3900 MB gives 3.81,
        // which rounds to 4 and passes, while 3500 MB gives 3.42, which rounds to 3 and fails. The
        // OS string must also contain 64bit.
        if ((Mathf.RoundToInt(mMemorySize / 1024.0f) >= 4) && mOSString.Contains("64bit"))
        {
            Debug.Log("主記憶體大於等於4G，64位元OS");
            m_Is64BitOS = true;
        }
        else
        {
            Debug.Log("主記憶體小於4G或非64位元OS");
            m_Is64BitOS = false;
        }

        //  Step 2 : initialized debug setting.
        InitDebugSetting();
        // The expiry check runs only when a debug setting component is present. DateTime.MinValue
        // counts as no expiry, and any date earlier than now asks the application to quit.
        if (m_DebugSetting != null)
        {
            DateTime presentTime = DateTime.Now;
            if (!string.IsNullOrEmpty(m_ExpireDate))
            {
                DateTime expireTime = DateTime.Parse(m_ExpireDate);
                if ((expireTime.CompareTo(DateTime.MinValue) != 0) && (expireTime.CompareTo(presentTime) < 0))
                {
                    Application.Quit();
                }
            }
        }

        //  Step 4 : Check commands args for hardware info
        HardwareChecker mChecker = new HardwareChecker();
        // A true result from the hardware check on the command-line arguments ends startup before
        // any game data is read.
        if (mChecker.CheckCommandLineArgs())
        {
            Application.Quit();
            return;
        }

        //  Star to initialize game.		
        StartCoroutine(InitializeNormalGame());
        if (m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
        {
            StartCoroutine(AnitGameAddiction());
        }        
    }
	
    /// <summary>
    /// Inits the debug setting.
    /// </summary>
    void InitDebugSetting()
    {
        // Returns null if no such component sits on this GameObject.
        m_DebugSetting = GetComponent<EOA4_DebugSetting>();        
    }
	
	
    /// <summary>
    /// Initializes the game.
    /// </summary>
    /// <returns>The game.</returns>
    IEnumerator InitializeNormalGame()
    {		
        // The database is loaded first because InitGameSystem and the GUI code after it read from
        // GameDataDB.
        Debug.Log("Step 1");

        //  Read game database
        ReadGameDB();
		
        Debug.Log("Step 2");
        //  Initialize resource system.
        InitResourceSystem();		

        Debug.Log("Step 3");
        //  Initialize game system.
        yield return null;
        // The yield before this call lets one frame pass between loading the database and building
        // the systems.
        InitGameSystem();

        Debug.Log("Step 4");
        // Game states must be registered before SwitchState or changeStateByLoading below looks
        // them up by name.
        yield return null;
        InitGameState();
			
        Debug.Log("Step 5");
        //  Register command
        ClientCommand.RegCommand();

        Debug.Log("Step 6");
        // GUI object
        uiGMTool = guiManager.AddGUI<UIGMTool>(typeof(UIGMTool).Name, 0, true);
        uiFade = guiManager.AddGUI<UIFade>(typeof(UIFade).Name, 0, true);
        uiBG = guiManager.AddGUI<UIBackGround>(typeof(UIBackGround).Name, 0, true);
		uiNewToolTip = guiManager.AddGUI<UINewToolTip>("UINewToolTip", 0, true);
        guiManager.Initialize();		
			
        Debug.Log("Step 7");		
        // Debug editor modes jump straight to a tool state. ACTTOOL loads through LoadingState
        // with the scene reported by ActToolState, CUTSCENE loads the main menu, and any other
        // mode shows the logo.
        if (null != m_DebugSetting)
        {
            switch (m_DebugSetting.editor)
            {				
            case EOA4_DebugSetting.EditorType.ACTTOOL:
                changeStateByLoading("ActToolState");
                break;

            case EOA4_DebugSetting.EditorType.CUTSCENE:
                changeStateByLoading("GameMenuState");
                break;

            default:
                SwitchState("LogoState", false);
                break;
            }
        }
        else
        {
            SwitchState("LogoState", false);
        }
        Debug.Log("Step 9");
        // Set last, after the first state switch has been requested, so Update starts polling
        // input only once everything above exists.
        m_InitializeOK = true;
    }
	
    /// <summary>
    /// Reads the game.
    /// </summary>
    void ReadGameDB()
    {
        //  Read database and convert it to game data.
        string DBPath = Application.dataPath + "/../DBF/";
		
        // The converter has to be set before Initialize and LoadDBF. These read the DBF folder one
        // level above Application.dataPath.
        GameDataDB.SetConevrt(new GameScriptPlugin.EOAJsonCovertor());
        GameDataDB.Initialize(DBPath);
        GameDataDB.LoadDBF();        
    }
	
    /// <summary>
    /// Initializes the game state.
    /// </summary>
    void InitGameState()
    {
        //  Add all states.
        AddGameState(new LoadingState("LoadingState", "Loading", this));
        // The first string of each state is the key used by GetGameStateByName, getState,
        // SwitchState and PushState elsewhere in this class, so renaming one breaks those string
        // lookups.
        AddGameState(new GameMenuState("GameMenuState", "Main", this));
        AddGameState(new NewGameState("NewGameState", "", this));
        AddGameState(new LogoState("LogoState","", this));
        AddGameState(new StageState("StageState", "", this));
        AddGameState(new BigMapState("BigMapState","BigMap", this));
        AddGameState(new StoryState("StoryState", "", this));
        AddGameState(new MovieState("MovieState","", this));
        AddGameState(new SystemOptionState("SysOptionState", "", this));
        AddGameState(new SystemSettingState("SysSettingState", "", this));
        AddGameState(new SaveLoadState("SaveLoadState", "", this));
        AddGameState(new HelpState("HelpState", "", this));
        AddGameState(new OKCancelBoxState("OKCancelBoxState", "", this));
        AddGameState(new ArmyInfoState("ArmyInfoState", "", this));
        AddGameState(new UnitInfoState("UnitInfoState", "", this));
        AddGameState(new AngelGuideState("GuideState", "", this));
        AddGameState(new ChangeJobState("ChangeJobState", "", this));
        AddGameState(new ArmyTreeState("ArmyTreeState", "", this));
        AddGameState(new PetInfoState("PetInfoState", "", this));

        // The FSM_ states take only a name, which is matched by string in the same way.
        AddGameState(new FSM_EndEvent("EndEventState", this));
        // The key RankLeavelUp is spelled this way, and callers must use it exactly as written.
        AddGameState(new FSM_RankLevelUp("RankLeavelUp", this));
        AddGameState(new FSM_EndRound("EndRoundState", this));
        AddGameState(new FSM_Phase("PhaseState", this));
        AddGameState(new FSM_Tile("TileState", this));
        AddGameState(new FSM_EnterStage("EnterStageState", this));
        AddGameState(new FSM_LeaveStage("LeaveStageState", this));
        AddGameState(new EndingState("EndingState", "EndingScene", this));
        AddGameState(new FSM_DisplayLastUnit("DisplayLastUnitState", this));
        AddGameState(new FSM_NPCSpawn("NPCSpawnState", this));
        AddGameState(new FSM_StageClear("StageClearState", this));
        AddGameState(new FSM_RoleList("RoleListState", this));
        AddGameState(new FSM_SelectRoles("SelectRolesState", this));
        AddGameState(new FSM_StartBattle("StartBattleState", this));
        AddGameState(new FSM_StartEvent("StartEventState", this));
        AddGameState(new FSM_StartRound("StartRoundState", this));
        AddGameState(new FSM_Round("RoundState", this));
        AddGameState(new FSM_Move("MoveState", this));
        AddGameState(new FSM_SelectTarget("SelectTargetState", this));
        AddGameState(new FSM_StageFail("StageFailState", this));
        AddGameState(new FSM_Fight("FightState", this));
        AddGameState(new FSM_Openning("OpenningState", this));
        AddGameState(new FSM_OpenMap("StageMapState", this));
        AddGameState(new FSM_ShowPic("ShowPicState", this));
        AddGameState(new FSM_LoadStage("LoadStageState", this));
        AddGameState(new FSM_RoundHistory("RoundHistoryState", this));

        AddGameState(new QFSM_ChangeChapter("QFSM_ChangeChapter", this));
        AddGameState(new QFSM_FinishQuestDrama("QFSM_FinishQuestDrama", this));
        AddGameState(new QFSM_ShowNewZone("QFSM_ShowNewZone", this));
        AddGameState(new ActToolState("ActToolState", "UnitTestActTool", this));
        AddGameState(new UnitTestCutsceneState("UnitTestCutsceneState", "", this));
        AddGameState(new FullScreenFadeState("FullScreenFadeState","", this));
        AddGameState(new PlayMotionState("PlayMotionState", "", this));		
        AddGameState(new ChangeLeaderState("ChangeLeaderState", "", this));
		AddGameState(new StaffState("StaffState","", this));
    }
	
    /// <summary>
    /// Initializes the resource system.
    /// </summary>
    void InitResourceSystem()
    {
    }
    public void ClearResourceSystem()
    {
		// Releases every cached resource category. Both loading paths call this first, so the old
		// scene's assets are dropped before LoadingState starts.
		ResourceManager.Instance.ReleaseAtlas();
        ResourceManager.Instance.ReleaseGUI();
        ResourceManager.Instance.ReleaseMusic();
        ResourceManager.Instance.ReleaseOS();
        ResourceManager.Instance.ReleaseSound();
        ResourceManager.Instance.ReleasePlayer();
        ResourceManager.Instance.ReleaseEffect();
        ResourceManager.Instance.ReleaseFight();
		ResourceManager.Instance.ReleaseMaterial();
		ResourceManager.Instance.ReleaseTexture();
    }
	
    /// <summary>
    /// Initializes the game system.
    /// </summary>
    void InitGameSystem()
    {		
        // Input is set up first, ahead of every system.
        Debug.Log("Step 3_1");
        GameInput.Initialize();		
        // The game data system is created before the rest. QuestSystem is the only one that
        // receives this application in its Initialize call.
        m_GameDataSystem = new GameDataSystem();
        m_GameDataSystem.Initialize();
        m_AngelGuideSystem = new AngelGuideSystem();
        m_AngelGuideSystem.Initialize();
        m_StageSystem = new StageSystem();
        m_StageSystem.Initialize();
        m_EventSystem = new EOA4EventSystem();
        m_EventSystem.Initialize();
        m_QuestSystem = new QuestSystem();
        m_QuestSystem.Initialize(this);
        m_HelpSystem = new HelpSystem();
        m_HelpSystem.Initialize();

        // The settings systems must all exist before LoadSettings, which reads and writes their
        // setting objects.
        m_SaveloadSystem = new SaveloadSystem();
        m_SaveloadSystem.Initialize();
        m_MusicControlSystem = new MusicControlSystem();
        m_MusicControlSystem.Initialize();
        m_QualitySettingSystem = new QualitySettingSystem();
        m_QualitySettingSystem.Initialize();
        m_MovieSystem = new MovieSystem();
        m_NormalSettingSystem = new NormalSettingSystem();
        m_NormalSettingSystem.Initialize();
        m_SoundSettingSystem = new SoundSettingSystem();
        m_SoundSettingSystem.Initialize();
        m_ControlSettingSystem = new ControlSettingSystem();
        m_ControlSettingSystem.Initialize();
		
        // LoadSettings(true) also copies the quick quality into the real quality and resets it,
        // and UpdateGameQuality then applies the loaded values.
        LoadSettings(true);		
        m_QualitySettingSystem.UpdateGameQuality();
        // NGUI's global sound volume is taken from the effect volume just loaded.
        NGUITools.soundVolume = SoundSettingSystem.Instance.GetEffectVolume();
        // Writes the file straight back, so values changed while loading are stored; one example
        // is a resolution reset by CheckSetting.
        SaveSettings(false);
		
        Debug.Log("Step 3_10");		
    }
    #endregion

		
    #region Command
    /// <summary>
    /// Only use to generate NGUI theme in game framework.
    /// </summary>
    public void GenerateInit()
    {		
        // Builds only the settings systems, which is all LoadSettings and SaveSettings need. The
        // data, stage and other systems stay unset after this call.
        m_MusicControlSystem = new MusicControlSystem();
        m_MusicControlSystem.Initialize();
        m_QualitySettingSystem = new QualitySettingSystem();
        m_QualitySettingSystem.Initialize();
        m_NormalSettingSystem = new NormalSettingSystem();
        m_NormalSettingSystem.Initialize();
        m_SoundSettingSystem = new SoundSettingSystem();
        m_SoundSettingSystem.Initialize();
        m_ControlSettingSystem = new ControlSettingSystem();
        m_ControlSettingSystem.Initialize();
		
        LoadSettings(true);		
		SaveSettings(false);
    }
    #endregion
    /// <summary>
    /// Change the state by the loading state. Use it if the scene needs to load something.
    /// </summary>
    /// <param name="stateName">State name.</param>
    public void changeStateByLoading( string stateName )
    {
        // The named state must be a SceneState. For any other type, or for an unknown name,
        // nextstate is null and the next line throws.
        SceneState nextstate = GetGameStateByName( stateName ) as SceneState;
        string targetSceneName = nextstate.getSceneName();
        ChangeStateByLoading( stateName , targetSceneName );
    }

    public void ChangeStageStateByLoading(int StageGUID, int QuestGUID)
    {
        // Resources are released before the stage lookup, so an unknown StageGUID still empties
        // the caches and then returns without changing state.
        this.ClearResourceSystem();
        LoadingState loadState = GetGameStateByName("LoadingState") as LoadingState;
        StageDBF stageData = GameDataDB.StageDB.GetData(StageGUID);
        if (stageData == null)
        {
            return;
        }
        // The stage state receives two strings from the stage record, the map name and the stage
        // info, instead of the single scene name used by ChangeStateByLoading.
        loadState.setNextSceneState("StageState", new string[2] { stageData.MapName, stageData.StageInfo});
        
        StageState sState = GetGameStateByName("StageState") as StageState;
        if (sState!=null)
        {
            // The stage and quest IDs are stored on StageState before the switch is requested.
            sState.stageGUID = StageGUID;
            sState.questGUID = QuestGUID;
        }
        StartCoroutine(SwitchToLoading());
    }
	
    /// <summary>
    /// Change the state by the loading state. Use it if the scene needs to load something.
    /// </summary>
    /// <param name="stateName">State name.</param>
    public void ChangeStateByLoading(string stateName, string sceneName)
    {
        ClearResourceSystem();
        LoadingState loadState = GetGameStateByName("LoadingState") as LoadingState;
        loadState.setNextSceneState(stateName, sceneName);
        StartCoroutine(SwitchToLoading());
    }

    /// <summary>
    /// Switchs to loading.
    /// </summary>
    /// <returns>The to loading.</returns>
    IEnumerator SwitchToLoading()
    {
        // Two fade requests go to UIFade with no picture: the first from 1 to 1 over 0.2 seconds,
        // the second from 1 to 0 over 0.5 seconds. The state switch waits one frame after them and
        // then goes through the deferred path of SwitchState.
        StartToFade(null, 1f, 1f, 0.2f, null);
        StartToFade(null, 1f, 0f, 0.5f, null);
        yield return null;
        
        SwitchState("LoadingState",false);
    }
    
    /// <summary>
    /// Load okbox
    /// </summary>	
    public void PushOkBox(int MessageID)
    {
        // Resolves the message ID through GameDataDB.GetString and shows the text with the
        // string-based overload.
        PushOkBox(GameDataDB.GetString(MessageID));
    }

    public void PushOkBox(string Message)
    {
        // The one shared box state is configured and then pushed. The OK label comes from string
        // ID 6057, the same ID that PushOkCancelBox uses.
        OKCancelBoxState okboxState = gameStateService.getState("OKCancelBoxState") as OKCancelBoxState;
        okboxState.SetBoxType(BoxStyle.OK);
        okboxState.SetDisplayMsg(Message);
        okboxState.SetButtonOK(GameDataDB.GetString(6057));
        PushState("OKCancelBoxState");
    }
	
    public void PushOkCancelBox(int MessageID, OKCancelBoxState.OKCancelCallBack OKEvent, OKCancelBoxState.OKCancelCallBack CancelEvent)
    {
        OKCancelBoxState okboxState = gameStateService.getState("OKCancelBoxState") as OKCancelBoxState;
        string Message = GameDataDB.GetString(MessageID);
        okboxState.SetBoxType(BoxStyle.OK_OR_CANCEL);
        okboxState.SetDisplayMsg(Message);
        okboxState.SetButtonOK(GameDataDB.GetString(6057));
        okboxState.SetButtonCancel(GameDataDB.GetString(6060));
        // Clearing first removes the handlers of any earlier box, so only the two handlers passed
        // in fire. The Cancel label is string ID 6060.
        okboxState.ClearCallBack();
        okboxState.ClickButtonOK += OKEvent;
        okboxState.ClickButtonCancel += CancelEvent;
        PushState("OKCancelBoxState");
    }
	
    /// <summary>
    /// Show the history story.
    /// </summary>
    /// <param name="GUID">GUID of the story.</param>
    /// <param name="usingEvent">The story event.</param>
    public void PushStoryState(int GUID, PlayStoryUIEvent usingEvent, bool fadeEffectIn, bool fadeEffectOut)
    {
        // Does nothing if StoryState is not registered. Otherwise it sets the start ID, the event
        // and both fade flags before pushing the state.
        StoryState storyState = gameStateService.getState("StoryState") as StoryState;
        if (storyState != null)
        {
            storyState.iStartGUID = GUID;
			storyState.usingEvent = usingEvent;
            storyState.needFadeIn = fadeEffectIn;
            storyState.needFadeOut = fadeEffectOut;
            PushState("StoryState");
        }
    }

    /// <summary>
    /// 呼叫到通常System Menu的UIStory情節
    /// </summary>
    /// <param name="GUID"></param>
    public void PushStoryState(int GUID, PlayStoryUIEvent usingEvent, bool fadeEffect)
    {
        // Behaves like the four-argument overload, with one flag used for both fade-in and
        // fade-out.
        StoryState storyState = gameStateService.getState("StoryState") as StoryState;
        if (storyState != null)
        {            
            storyState.iStartGUID = GUID;
            storyState.usingEvent = usingEvent;
            storyState.needFadeIn = fadeEffect;
            storyState.needFadeOut = fadeEffect;
            PushState("StoryState");
        }
    }

    /// <summary>
    /// Leaves the history.
    /// </summary>
    public void LeaveStoryState()
    {
        // Pops the top state without checking which one it is.
        PopState();
    }
		
    public bool isStoryState()
    {
        // Compares by state name only, so a box pushed over the story makes this false.
        GameState currentstate = gameStateService.getCurrentState();
        return (currentstate.name == "StoryState");
    }
    /// <summary>
    /// Switchs the state.
    /// </summary>
    /// <param name="stateName">State name.</param>
    /// <param name="now">If set to <c>true</c> now.</param>
    public void SwitchState(string stateName, bool now)
    {
        // With now true the state service changes state at once. Otherwise the change runs in the
        // ChangeState coroutine.
        if (now)
        {
            gameStateService.changeState(stateName);
        }
        else
        {
            StartCoroutine(ChangeState(stateName));
        }
    }
	
    /// <summary>
    /// Delays the state of the pop.
    /// </summary>
    /// <param name="time">Time.</param>
    public void DelayPopState(float time)
    {
        StartCoroutine(DoDelayPopState(time));
    }
	
    /// <summary>
    /// Dos the delay pop state.
    /// </summary>
    /// <returns>The delay pop state.</returns>
    /// <param name="time">Time.</param>
    IEnumerator DoDelayPopState(float time)
    {
        // Fades to full cover over time seconds, waits the same time, pops, then fades back over
        // time seconds. With a time of 0.5, for example, the pop happens after 0.5 s and the
        // fade-back starts right after.
        CameraControlSystem.FadeTo(1.0f, time);
        yield return new WaitForSeconds(time);
        PopState();
        CameraControlSystem.FadeTo(0.0f, time);
    }
	
    /// <summary>
    /// Starts the new game.
    /// </summary>
    public void StartNewGame()
    {
        // The data and quest systems are reset before NewGameScript is added, so the script works
        // on fresh data.
        m_GameDataSystem.NewGame();
        m_QuestSystem.NewGame();
        m_EventSystem.AddScript("NewGameScript");
    }
	
    /// <summary>
    /// Begins the take screenshot.
    /// </summary>
    /// <returns>The screen shot.</returns>
    /// <param name="scale">If set to <c>true</c> scale.</param>
    public IEnumerator BeginScreenShot(bool scale)
    {
        // The flag is stored now but is used only when the capture is encoded later.
        m_CaptureScale = scale;
        // Waiting for the end of the frame means ReadPixels copies the finished frame from the
        // screen.
        yield return new WaitForEndOfFrame();
		
        try
        {
            // With maximum resolution in Runtime mode, the GameInput height is taken off the
            // capture. A 1080-pixel screen with a height of 40, for example, is read as 1040 rows
            // from the bottom.
            int changedHeight = 0;
            if (m_ResourceType == ENUM_ResourceType.Runtime)
            {
                QualitySetting quality = QualitySettingSystem.Instance.GetQualitySetting();
                if (quality.m_IsMaxResolution)
                {
                    changedHeight = GameInput.GetHeight();
                }
            }
			
            // A new size destroys the old texture so that a fresh one of matching size is made
            // below. The same size reuses the existing texture.
            if (lastWidth != Screen.width || lastHeight != Screen.height - changedHeight)
            {
                if (m_CaptureTexture != null)
                {
                    UnityEngine.Object.Destroy(m_CaptureTexture);
                }
                m_CaptureTexture = null;
            }
			
            if (m_CaptureTexture == null)
            {
                lastWidth = Screen.width;
                lastHeight = Screen.height - changedHeight;
                m_CaptureTexture = new Texture2D(lastWidth, lastHeight, TextureFormat.RGB24, false, true);
            }
			
            // Pixels are read here but not applied; ResizeScreenShot or SaveScreenShot apply them
            // before use. Clearing the PNG buffer marks the capture as not yet encoded.
            m_CaptureTexture.ReadPixels(new Rect(0, 0, lastWidth, lastHeight), 0, 0);
            m_CaptureImageData = null;
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so the coroutine still ends normally.
            Debug.LogError("截圖失敗!!");
            Debug.LogError(e.Message);
        }
        yield return null;
    }
    /// <summary>
    /// Size of the current capture texture, compared in BeginScreenShot to decide whether to reuse
    /// it.
    /// </summary>
    private int lastWidth;
    private int lastHeight;
	
    public IEnumerator ResizeScreenShot()
    {        
        // Does nothing without a capture. Otherwise it copies the capture into a temporary
        // texture, shrinks it to 342 by 256 when scaling was requested, and keeps the PNG in
        // m_CaptureImageData for SaveScreenShot.
        if (m_CaptureTexture != null)
        {
            m_CaptureTexture.Apply();
            Texture2D tex = new Texture2D(Screen.width, m_CaptureTexture.height, TextureFormat.RGB24, false, true);
            tex.SetPixels32(m_CaptureTexture.GetPixels32());
            tex.Apply();

            if (m_CaptureScale)
            {
                TextureScale.Point(tex, 342, 256);
            }
            m_CaptureImageData = null;
            m_CaptureImageData = tex.EncodeToPNG();

            // The temporary texture is destroyed at once, so only the PNG bytes and the capture
            // texture remain.
            UnityEngine.Object.Destroy(tex);
            tex = null;
        }

        yield return null;
    }
    /// <summary>
    /// Saves the screenshot.
    /// </summary>
    /// <param name="filename">Filename.</param>
    public void SaveScreenShot(string filename)
    {		
        // Encodes only when no PNG is cached, in the same way as ResizeScreenShot. It expects a
        // capture taken earlier by BeginScreenShot.
        if (m_CaptureImageData == null)
        {
            m_CaptureTexture.Apply();
            Texture2D tex = new Texture2D(Screen.width, m_CaptureTexture.height, TextureFormat.RGB24, false, true);
            tex.SetPixels32(m_CaptureTexture.GetPixels32());
            tex.Apply();

            if (m_CaptureScale)
            {
                TextureScale.Point(tex, 342, 256);
            }
            m_CaptureImageData = tex.EncodeToPNG();

            UnityEngine.Object.Destroy(tex);
            tex = null;
        }
        File.WriteAllBytes(filename, m_CaptureImageData);
    }	
    /// <summary>
    /// Saves the screenshot.
    /// </summary>
    /// <param name="filename">Filename.</param>
    public void SaveScreenShot(string filename, string smallFilename)
    {
        // Writes the capture at full size, ignoring the scale flag, then destroys the texture so
        // the next BeginScreenShot creates a new one.
        if (m_CaptureTexture == null)
        {
            return;
        }

        m_CaptureTexture.Apply();
        m_CaptureImageData = m_CaptureTexture.EncodeToPNG();
        File.WriteAllBytes(filename, m_CaptureImageData);
        UnityEngine.Object.Destroy(m_CaptureTexture);
        m_CaptureTexture = null;		
    }	
    /// <summary>
    /// Clears the screenshot.
    /// </summary>
    public void ClearScreenShot()
    {
        // Releases both the PNG bytes and the capture texture, then forces a garbage collection to
        // reclaim them.
        m_CaptureImageData = null;

        if (m_CaptureTexture != null)
        {
            UnityEngine.Object.Destroy(m_CaptureTexture);
            m_CaptureTexture = null;
        }

        System.GC.Collect();
    }
	
    /// <summary>
    /// 重新調整分辨率 (如會張數超過2張，加入delayTime，等他人物顯示後再說
    /// </summary>
    public void ReSize()
    {
        // Drops the capture so the next BeginScreenShot creates one at the new size, and starts
        // the two-second countdown that Update runs.
        if (m_CaptureTexture != null)
        {
            UnityEngine.Object.Destroy(m_CaptureTexture);
            m_CaptureTexture = null;
        }
		
        m_UpdateResizeTime = 2.0f;
    }
		
    /// <summary>
    /// Loads the settings.
    /// </summary>
    /// <param name="updateRealQuilitySetting">If set to <c>true</c> update real quility setting.</param>
    public void LoadSettings(bool updateRealQuilitySetting)
    {	
        // The file must exist and hold its sections before reading. A missing file is written
        // fresh from the current in-memory settings. A file with fewer than four sections is
        // rewritten with the missing Video, Game, Sound and Settings sections added, then loaded
        // again.
        IConfigSource source;
        if (!File.Exists(Application.dataPath + "/../settings.ini"))
        {
            SaveSettings(true);
            source = new IniConfigSource(Application.dataPath + "/../settings.ini");
        }
        else
        {
            source = new IniConfigSource(Application.dataPath + "/../settings.ini");
            if (source.Configs.Count < 4)
            {
                SaveSettings(false);
                source = new IniConfigSource(Application.dataPath + "/../settings.ini");
            }
        }
		
        IConfig config;
        // Each read uses the current value as its fallback, so an absent key leaves that setting
        // unchanged. Color is the exception and falls back to false.
        config = source.Configs["Video"];		
        QualitySetting quality = m_QualitySettingSystem.GetQualitySetting();
        quality.m_ResolutionWidth = config.GetInt("ResolutionWidth", quality.m_ResolutionWidth);
        quality.m_ResolutionHeight = config.GetInt("ResolutionHeight", quality.m_ResolutionHeight);
        quality.m_EnableFullScreen = config.GetBoolean("FullScreen", quality.m_EnableFullScreen);
        quality.m_QuilitySetting = (Enum_QuilitySettingType)config.GetInt("QuickQuality", (int)quality.m_QuilitySetting);
        quality.m_EnableColor = config.GetBoolean("Color", false);
        // Only with the flag set does the quick quality become the real quality and the quality
        // object reset.
        if (updateRealQuilitySetting)
        {
            quality.m_RealQuilitySetting = quality.m_QuilitySetting;
            quality.Reset();
        }
        quality.m_EnableFog = config.GetBoolean("Fog", quality.m_EnableFog);
		
        // A file without a Settings section gets one holding the current version, saved straight
        // to disk.
        config = source.Configs["Settings"];
        if (config == null)
        {
            config = source.Configs.Add("Settings");
            config.Set("Version", GameDefine.GAME_UPDATE_VERSION);
            source.Save();			
        }
        // A version in the file that differs from GameDefine.GAME_UPDATE_VERSION replaces that
        // static value for the rest of the run.
        float ver = config.GetFloat("Version", GameDefine.GAME_UPDATE_VERSION);
        if (ver != GameDefine.GAME_UPDATE_VERSION)
        {
            GameDefine.GAME_UPDATE_VERSION = ver;			
        }
		
        config = source.Configs["Game"];
        NormalSetting normal = m_NormalSettingSystem.GetNormalSetting();
        normal.m_bSupSkillShow = config.GetBoolean("SupSkill", normal.m_bSupSkillShow);
        normal.m_UICommandPosition.x = config.GetFloat("UICommand_x", normal.m_UICommandPosition.x);
        normal.m_UICommandPosition.y = config.GetFloat("UICommand_y", normal.m_UICommandPosition.y);
        // AutoPlayUIStory falls back to true and Delay to false when absent. SaveSettings does not
        // write Delay, so only a value already in the file turns the per-frame sleep on.
        normal.m_bAutoPlayUIStory = config.GetBoolean("AutoPlayUIStory", true);
        m_EnableDelay = config.GetBoolean("Delay", false);

        config = source.Configs["Sound"];
        SoundSetting sound = m_SoundSettingSystem.GetSoundSetting();
        // Music, effect and speech volumes fall back to their current values. Environment and menu
        // volumes fall back to fixed values of 100 and 70.
        sound.m_MusicVolumeRate = config.GetInt("MusicVolumeRate", sound.m_MusicVolumeRate);
        sound.m_EffectVolumeRate = config.GetInt("EffectVolumeRate", sound.m_EffectVolumeRate);
        sound.m_SpeechVolumeRate = config.GetInt("SpeechVolumeRate", sound.m_SpeechVolumeRate);
        sound.m_EnvironmentVolumeRate = config.GetInt("EnvironmentVolumeRate", 100);
        sound.m_MenuVolumeRate = config.GetInt("MenuVolumeRate", 70);
        
        //檢查設定檔中的解析度必須跟當前的螢幕可支援解析度一致,否則重開遊戲會爆炸
        CheckSetting();
    }
	
    /// <summary>
    /// Saves the settings.
    /// </summary>
    /// <param name="isNewSettings">If set to <c>true</c> is new settings.</param>
    public void SaveSettings(bool isNewSettings)
    {		
        // With isNewSettings false, the existing file is loaded and any missing Video, Game and
        // Sound sections are added. With true, an empty source gets all three. Either way, every
        // value below overwrites the file's.
        IniConfigSource source = new IniConfigSource();		
        if (!isNewSettings)
        {
            source.Load(Application.dataPath + "/../settings.ini");
            IConfig config;
            config = source.Configs["Video"];
            if (config == null)
            {
                config = source.Configs.Add("Video");
            }
            config = source.Configs["Game"];
            if (config == null)
            {
                config = source.Configs.Add("Game");
            }
            config = source.Configs["Sound"];
            if (config == null)
            {
                config = source.Configs.Add("Sound");
            }
        }
        else
        {
            // Add
            source.Configs.Add("Video");
            source.Configs.Add("Game");
            source.Configs.Add("Sound");
        }
		
        // An existing Settings section is left as it is, so a version already in the file is kept.
        // Only a new section gets the current version.
        IConfig config_config = source.Configs["Settings"];
        if (config_config == null)
        {
            config_config = source.Configs.Add("Settings");
            config_config.Set("Version", GameDefine.GAME_UPDATE_VERSION);
        }
		
        IConfig config_video = source.Configs["Video"];
        QualitySetting quality = m_QualitySettingSystem.GetQualitySetting();
        config_video.Set("ResolutionWidth", quality.m_ResolutionWidth);
        config_video.Set("ResolutionHeight", quality.m_ResolutionHeight);
        config_video.Set("FullScreen", quality.m_EnableFullScreen);
        config_video.Set("QuickQuality", (int)quality.m_QuilitySetting);
        config_video.Set("Color", quality.m_EnableColor);
        config_video.Set("Fog", quality.m_EnableFog);
        if(isNewSettings)	
        {
            // RecommendQuality is written only when the file is first created.
            config_video.Set("RecommendQuality", 5);
        }
			
        IConfig config_game = source.Configs["Game"];
        NormalSetting normal = m_NormalSettingSystem.GetNormalSetting();
        config_game.Set("SupSkill", normal.m_bSupSkillShow);
        config_game.Set("UICommand_x", normal.m_UICommandPosition.x);
        config_game.Set("UICommand_y", normal.m_UICommandPosition.y);
        config_game.Set("AutoPlayUIStory", normal.m_bAutoPlayUIStory);
		
        IConfig config_sound = source.Configs["Sound"];
        SoundSetting sound = m_SoundSettingSystem.GetSoundSetting();
        config_sound.Set("MusicVolumeRate", sound.m_MusicVolumeRate);
        config_sound.Set("EffectVolumeRate", sound.m_EffectVolumeRate);
        config_sound.Set("SpeechVolumeRate", sound.m_SpeechVolumeRate);
        config_sound.Set("EnvironmentVolumeRate", sound.m_EnvironmentVolumeRate);
        config_sound.Set("MenuVolumeRate", sound.m_MenuVolumeRate);
        // A new source has no file name yet, so it is saved to the path. A loaded source is saved
        // back to the file it came from.
        if (isNewSettings)
        {
            source.Save(Application.dataPath + "/../settings.ini");
        }
        else
        {
            source.Save();
        }
    }
	
    /// <summary>
    /// Checks the settings.
    /// </summary>
    private void CheckSetting()
    {
        // Searches the monitor's supported resolutions for an exact width and height match.
        QualitySetting quality = m_QualitySettingSystem.GetQualitySetting();
        
        Resolution[] resolution = Screen.resolutions;

        bool is_exist = false;
        for (int i = 0; i < resolution.Length; i++)
        {
            if (quality.m_ResolutionHeight == resolution[i].height && quality.m_ResolutionWidth == resolution[i].width)
            {
                is_exist = true;
                break;
            }
        }

        // Without a match, the resolution falls back to the UISystemSetting defaults and
        // resolution.dat beside the data folder is deleted. InitGameSystem and GenerateInit then
        // save those defaults through SaveSettings.
        if (!is_exist)
        {
            quality.m_ResolutionHeight = UISystemSetting.DefaultResolutionH;
            quality.m_ResolutionWidth = UISystemSetting.DefaultResolutionW;
            //刪除解析度檔案
            string resolutionPath = Path.Combine(Application.dataPath, "../resolution.dat");
            if (File.Exists(resolutionPath))
            {
                File.Delete(resolutionPath);
            }
        }
    }
    /// <summary>
    /// Creates the test game data.
    /// </summary>
    public void CreateTestGameData()
    {
        m_GameDataSystem.NewGame();
        m_QuestSystem.NewGame();

        // Test roles come from a TestGameData component on this object. Its armyID array must be
        // at least as long as roleID, since both are read at the same index, and every role uses
        // the same Level.
        TestGameData testData = GetComponent<TestGameData>();
        if (null != testData)
        {
            for (int i = 0; i < testData.roleID.Length; i++)
            {
                m_GameDataSystem.AddToRoleList(m_GameDataSystem.CreateRoleData(testData.roleID[i], testData.armyID[i], testData.Level, true));
            }
        }
    }
	
    /// <summary>
    /// Quit This Game.
    /// </summary>
    public void Quit()
    {
        Application.Quit();
    }
    #region SaveLoad Using
    /// <summary>
    /// Pushs the state of the load.
    /// </summary>
    public void PushLoadState()
    {
        // Sets the panel to Load mode before pushing it. Nothing happens if SaveLoadState is not
        // registered.
        SaveLoadState loadSaveState = GetGameStateByName("SaveLoadState") as SaveLoadState;
        if (loadSaveState != null)
        {
            loadSaveState.SetState(SLState.Load);
            PushState("SaveLoadState");
        }
    }

    /// <summary>
    /// Pushs the state of the save.
    /// </summary>
    public void PushSaveState()
    {
        // Works the same as PushLoadState, with Save mode.
        SaveLoadState loadSaveState = GetGameStateByName("SaveLoadState") as SaveLoadState;
        if (loadSaveState != null)
        {
            loadSaveState.SetState(SLState.Save);
            PushState("SaveLoadState");
        }
    }
    #endregion

    #region LoadNewGame Using
    /// <summary>
    /// Starts the new game for state loaded.
    /// </summary>
    public void StartNewGameByLoad()
    {
        // Resumes from the state name stored in the loaded data. StageState reloads the saved
        // round's stage and quest, BigMapState reloads the map scene, and any other name leaves
        // the current state as it is.
        switch (m_GameDataSystem.currentState)
        {
        case "StageState":
            StageRuntimeData data = m_StageSystem.getLoadData();
            if (data != null)
            {
                ChangeStageStateByLoading(data.CurrentRound.StageGUID, data.CurrentRound.QuestGUID);
            }
            break;
        case "BigMapState":
            changeStateByLoading("BigMapState");
            break;
        }
    }
    #endregion

    /// <summary>
    /// Activate the FullScreenFadeState
    /// </summary>
    public void PushFullScreenFadeState(Texture2D pic, float duration)
    {
        // The picture and duration are set on the state before it is pushed, so the state must be
        // registered.
        FullScreenFadeState fadeState = GetGameStateByName("FullScreenFadeState") as FullScreenFadeState;
        fadeState.backgroundPic = pic;
        fadeState.duration = duration;
        PushState("FullScreenFadeState");
    }

    /// <summary>
    /// Starts to fade screenshot..(IENUMERATOR)
    /// </summary>
    /// <param name="duration">Duration.</param>
    /// <param name="finishEvent">Finish event.</param>	
    public IEnumerator StartToFade(float from, float to, float duration, UIFade.onFinish finishEvent)
    {
        // Waits for the end of the frame so the whole screen is drawn, then copies it into a new
        // texture and fades from that picture with the other overload. The texture is handed to
        // UIFade and is not destroyed here.
        yield return new WaitForEndOfFrame();
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false, true);
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();
        StartToFade(screenshot, from, to, duration, finishEvent);
    }
	
		
    /// <summary>
    /// Starts to fade.
    /// </summary>
    /// <param name="pic">Pic.</param>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <param name="duration">Duration.</param>
    /// <param name="finishEvent">Finish event.</param>
    public void StartToFade(Texture2D pic, float from, float to, float duration, UIFade.onFinish finishEvent)
    {
        // Passes the request to UIFade, which exists only after step 6 of InitializeNormalGame.
        uiFade.AddToFade(pic, from, to, duration, finishEvent);
    }
	
    /// <summary>
    /// Shows the BG.
    /// </summary>
    public void ShowBG()
    {
        uiBG.Show();
    }
	
    /// <summary>
    /// Hides the BG.
    /// </summary>
    public void HideBG()
    {
        uiBG.Hide();
    }
	
    /// <summary>
    /// Global load.
    /// </summary>
    public void GlobalLoad(GameFileStream gameFileStream)
    {
        // Reads one bool and must stay in step with GlobalSave, which writes the same single
        // value.
        FinishTheGame = gameFileStream.ReadBool();
    }
	
    /// <summary>
    /// Global save.
    /// </summary>
    public void GlobalSave(GameFileStream gameFileStream)
    {
        gameFileStream.WriteBool(FinishTheGame);
    }

    #region Movie
    public void PlayMovie(string video)
    {
        StartCoroutine(RealPlayMovie(video));
    }

    /// <summary>
    /// Plays the movie.
    /// </summary>
    /// <returns>The movie.</returns>
    /// <param name="video">Video.</param>
    IEnumerator RealPlayMovie(string video)
    {
        // Starts playback, skips a frame, then polls every frame until the movie system reports it
        // has finished. It then stops the movie and waits one more second before the coroutine
        // ends.
        m_MovieSystem.PlayMovie(video);
        yield return null;

        while (!m_MovieSystem.IsFinishedPlaying())
        {
            yield return null;
        }
        m_MovieSystem.StopMovie();
        yield return new WaitForSeconds(1.0f);
    }
    #endregion

		#region 中文版防沉迷
        /// <summary>
        /// 防沉迷
        /// </summary>
		private IEnumerator AnitGameAddiction()
		{
			// 3*60*60 is 10800 seconds. The wait restarts only after the box is dismissed, so if
			// the box at the first mark is delayed 20 minutes because the player is off the map,
			// the next reminder comes 3 hours after that later point.
			float awakeTime = 3*60*60;  //三個小時同時警告
			while(true)
			{
				yield return new WaitForSeconds(awakeTime);
				
                bool PopMessage = false;
				do
				{
					// The box is shown only on the big map. In any other state the loop tries
					// again every second until the player is back there.
					GameState state = GetCurrentGameState();  //遊戲進行中出現
					if(state != null && state.name == "BigMapState")
					{
                        // After pushing the box, it waits frame by frame while the box state is on
                        // top, then marks the reminder as shown.
                        PushOkBox(2023);                        //依據規定請按系統確定--
						yield return null;
						
                        GameState okBoxState;
						do			//等使用者選完
						{										
							yield return null;
							okBoxState = GetCurrentGameState();
						}while(okBoxState.name == "OKCancelBoxState");
                        PopMessage = true;
					}
					
					yield return new WaitForSeconds(1);

				}while(!PopMessage);    //確定有lay出來

                PopMessage = false;
			    yield return null;
			}							
		}
		#endregion


        #region SONY Sucurity 
        /// <summary>
        /// First and repeat check times in seconds, used by the security update method below.
        /// </summary>
        private float _firstAssetsCheckStartTime = 1.0f;
        private float _repeatAssetsCheckEverySeconds = 10.0f;
        private bool _showAllChecksGoneThroughMsgBox = true;
        public Transform _SonySecurityPrefab;
        private SonySecurity _SonySecurity;
        private float _pastedAssetsCheckTime;
        private bool _updatePastedAssetsCheckTime;


        /// <summary>
        /// Once, after one second of play time, finds or creates the security component and takes
        /// the latest of its first-check start times. From then on it rechecks that the component
        /// exists every 10 seconds of accumulated time. It marks all checks as done once elapsed
        /// time passes that latest start minus one second plus 0.2; a latest start of 5 seconds,
        /// for example, marks completion after 4.2 seconds.
        /// </summary>
        private void UpdateSonySystem()
        {

            //if this  exact minute didn't pass yet with almost no fps losses find the SonySecurity Script and prefab                      
            if (Time.time > _firstAssetsCheckStartTime && !_updatePastedAssetsCheckTime)
            {
                CheckSonySecurityExistance();
                _updatePastedAssetsCheckTime = true;
                _timeToGoThroughAllChecksOnce = _firstAssetsCheckStartTime;
                if (_SonySecurity.FirstDataDirectoryCheckStartTime > _timeToGoThroughAllChecksOnce)
                    _timeToGoThroughAllChecksOnce = _SonySecurity.FirstDataDirectoryCheckStartTime;
                if (_SonySecurity.FirstCompareImageSizeCheckStartTime > _timeToGoThroughAllChecksOnce)
                    _timeToGoThroughAllChecksOnce = _SonySecurity.FirstCompareImageSizeCheckStartTime;
                if (_SonySecurity.FirstHiddenSectionCheckTime > _timeToGoThroughAllChecksOnce)
                    _timeToGoThroughAllChecksOnce = _SonySecurity.FirstHiddenSectionCheckTime;
                if (_SonySecurity.FirstLicenceCheckStartTime > _timeToGoThroughAllChecksOnce)
                    _timeToGoThroughAllChecksOnce = _SonySecurity.FirstLicenceCheckStartTime;
            }

            if (_pastedAssetsCheckTime > _repeatAssetsCheckEverySeconds)
            {
                CheckSonySecurityExistance();
                _pastedAssetsCheckTime = 0;
            }

            if (_updatePastedAssetsCheckTime)
                _pastedAssetsCheckTime += Time.deltaTime;            

            if (!_allChecksGoneThroughOnce && _SonySecurity != null)
            {
                if (_pastedTimeToGoThroughAllChecksOnce > _timeToGoThroughAllChecksOnce - _firstAssetsCheckStartTime + 0.2f)
                {                    
                    _allChecksGoneThroughOnce = true;
                }
                else
                {
                    _pastedTimeToGoThroughAllChecksOnce += Time.deltaTime;
                
                }
            }
        }

        /// <summary>
        /// Latest first-check start time found, the time counted toward it, and the flag set once
        /// that time is reached.
        /// </summary>
        private float _timeToGoThroughAllChecksOnce;
        private float _pastedTimeToGoThroughAllChecksOnce;
        private bool _allChecksGoneThroughOnce = false;

        // Checks if a Sony Security Prefab has been instantiated, if not it will try to instantiate one, if it also can't it will call dss_api.AssetsFailed()
        private SonySecurity CheckSonySecurityExistance()
        {
            //Try to find the SonySecurity Script
            _SonySecurity = (SonySecurity)FindObjectOfType(typeof(SonySecurity));

            //if that doesn't work, try to instantiate the prefab
            if (_SonySecurity == null)
            {
                //if the prefab is not existing call AssetsFailed()
                if (_SonySecurityPrefab == null)
                {                    
                    // Without a prefab to spawn, the failure is reported to dss_api.
                    dss_api.AssetsFailed();
                }
                else
                {
                    //if everything works, instantiate the prefab
                    Transform spawnedPrefab = (Transform)Instantiate(_SonySecurityPrefab);
                    // The copy gets the prefab's name instead of Unity's default clone suffix.
                    spawnedPrefab.name = _SonySecurityPrefab.name;
                    _SonySecurity = spawnedPrefab.GetComponent<SonySecurity>();

                    //if the instantiation didn't work call AssetsFailed();
                    if (_SonySecurity == null)
                    {                        
                        // A spawned prefab that lacks the component is reported the same way.
                        dss_api.AssetsFailed();
                    }
                }
            }

            return _SonySecurity;
        }

        private float m_UpdateCkTime;
        /// <summary>
        /// Static so it can be added to and removed from the dss_api event. It forwards the report
        /// to the current instance.
        /// </summary>
        public static void CrackDetectedCallback(dss_api.FailReason failReason, int id)
        {
            EOA4Application.instance.SetCK(id);
        }

        private static bool _crackDetected = false;
        public void SetCK(int id)
        {
            // Only the first report starts the timer; further reports are ignored while it runs.
            // Random.Range with ints excludes the upper bound, so the delay is 180 to 239 seconds.
            if (m_UpdateCkTime != 0)
            {
                return;
            }
            m_UpdateCkTime = UnityEngine.Random.Range(180, 240);
            Debug.LogWarning("CD " + id);
        }

        public void UpdateCK()
        {
            // Counts the delay down by frame time. At zero it shows message 5007 through
            // ShowCrackMessage and resets the timer so a new report can start another. It also
            // clears a random set of subsystem references, chosen from six cases that each include
            // the game data system.
            if (m_UpdateCkTime == 0)
            {
                return;
            }
            m_UpdateCkTime -= Time.deltaTime;
            if (m_UpdateCkTime <= 0)
            {
                Debug.Log("Check Error!!!");
                ShowCrackDetected = true;
                StartCoroutine(ShowCrackMessage());
                m_UpdateCkTime = 0;
                // Range(0, 6) gives 0 to 5, one value for each case below.
                int type = UnityEngine.Random.Range(0, 6);
                switch (type)
                {
                case 0:
                    m_GameDataSystem = null;
                    m_AngelGuideSystem = null;
                    break;

                case 1:
                    m_GameDataSystem = null;
                    break;

                case 2:
                    m_GameDataSystem = null;
                    m_HelpSystem = null;
                    break;

                case 3:
                    m_GameDataSystem = null;
                    m_EventSystem = null;
                    m_QuestSystem = null;												
                    break;
                    
                case 4:
                    m_GameDataSystem = null;					
                    m_StageSystem = null;											
                    break;
                    
                case 5:
                    m_GameDataSystem = null;		
                    m_AngelGuideSystem = null;
                    m_StageSystem = null;								
                    break;
                }
            }
        }
        private bool ShowCrackDetected = false;
        private IEnumerator ShowCrackMessage()
        {
            //依據規定請按系統確定
            PushOkBox(5007);
            yield return null;
        }
        #endregion


        private static Dictionary<string, int> pb;
    }
