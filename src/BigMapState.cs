/*
 * Runs the world-map screen as one game state: it builds the stage list, quest icon and menu
 * panels, shows or hides map nodes and paths by the unlocked node IDs, and places the leader
 * avatar at the current node. Path animators report their start and end to this class, which
 * switches between player-driven panning of the map's move object in update and following that
 * object while a path plays. When a path move ends, the current node ID is updated and the stage
 * list is rebuilt from the quests that finish at that node. Other states such as options, army
 * info, guide, leader change and quest drama are pushed on top. suspend and resume hide the panels
 * and drop the menu callbacks, then restore them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFramework;

public class BigMapState : EOA4ScenesState
{
    private UIStageList stageList = null;
    private UIBigMapMenu bigMapMenu = null;
    private UIQuestIcon QuestIcon = null;
    private BigMapControl bigMapControl;
    private UnityEngine.GameObject avatar;

    /// <summary>
    /// Screen-space offset added to the stage list's local position after it is pinned over the
    /// avatar, so the panel sits up and to the right of the character.
    /// </summary>
    private Vector3 StageListOffset = new Vector3(200, 90, 0);
    /// <summary>
    /// Offset added to main and sub quest icons after they are pinned over their node.
    /// </summary>
    private Vector3 IconOffSet = new Vector3(-75, 75, 0);
    private Vector3 LoopLevelOffSet = new Vector3(0, -100, 0);
    /// <summary>
    /// Name of the child transform under a loop-quest node that marks where its icon goes.
    /// </summary>
    private const string loopZoneLevelPos = "LevelPos";

    private UnitAnimation avatarAnimation;
   /// <summary>
   /// True while a path animation is moving the avatar; update then copies the move object's pose
   /// to the avatar instead of reading keys.
   /// </summary>
   public bool isMoving = false;
    public bool isShowPathing = false;
    private Vector3 avatarScale = new Vector3 (3, 3, 3);
    /// <summary>
    /// Unlocked nodes keyed by ZoneDBFGUID; filled by FindEnableNodes and read by GetNodeData,
    /// CheckMapQuestIcon and SetAvatar.
    /// </summary>
    Dictionary<int, Node> enableNodes = new Dictionary<int, Node>(); // 可以到的point
    /// <summary>
    /// Paths whose two end nodes are both unlocked; rebuilt by FindEnablePaths.
    /// </summary>
    List<MapPath> enablePaths = new List<MapPath>(); // 可以到的path

    public BigMapState(string name, string sceneName, GameApplication gameApplication)
        :base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        Debug.Log("BigMapState BEGIN");
        base.begin();             
        
        isMoving = false;

        // Order matters below: the panels must exist before the GUI manager initializes, and
        // enableNodes must be filled before SetAvatar looks up the current node in it.
        bigMapControl = GameObject.Find("MapControl").GetComponent<BigMapControl>();

        stageList = gameApplication.guiManager.AddGUI<UIStageList>(typeof(UIStageList).Name, 0);

        QuestIcon = gameApplication.guiManager.AddGUI<UIQuestIcon>(typeof(UIQuestIcon).Name, 0);

        bigMapMenu = gameApplication.guiManager.AddGUI<UIBigMapMenu>(typeof(UIBigMapMenu).Name, 0);

        gameApplication.guiManager.Initialize();

        FindEnablePaths();
        FindEnableNodes();
        SetAvatar();

        // SetNowNode is given the avatar position that SetAvatar has just set, so the avatar must
        // exist first.
        bigMapControl.SetCameraPathTarget(bigMapControl.moveObject);
        bigMapControl.SetNowNode(avatar.transform.position);

        // Every path animator reports to the map control first and to this state second; multicast
        // delegates run in the order they were added.
        foreach (MapPath path in bigMapControl.allPaths)
        {
            path.cpBezierAnimator.AnimationFinished += new CameraPathBezierAnimator.AnimationFinishedEventHandler(bigMapControl.PlayPathEnd);
            path.cpBezierAnimator.AnimationFinished += new CameraPathBezierAnimator.AnimationFinishedEventHandler(PlayPathEnd);
            path.cpBezierAnimator.AnimationStarted += new CameraPathBezierAnimator.AnimationStartedEventHandler(PlayPathStart);            
        }

        AddCallBack();
        
        Debug.Log("目前剛完成的QuestID:" + gameApplication.m_QuestSystem.m_finishQuestID);
        // A nonzero finished-quest ID sends play straight into the quest drama state; the stage
        // list and quest icons are set up there or on resume, not here.
        if (gameApplication.m_QuestSystem.m_finishQuestID != 0)
        {
            //在主線開始時會呼叫開啟直式劇情state
            gameApplication.PushState("QFSM_FinishQuestDrama");
        }
        else
        {
            OpenStageList();
            CheckMapQuestIcon();
        }

        OpenBigMapMenu();
        
        UnityEngine.AudioClip bgm = ResourceManager.Instance.GetMusic("m_event_tenderness");
        MusicControlSystem.Fade_PlayBackgroundMusic(bgm, 1f, true);
        // The first track is started with a fade, then the map track is started right after it.
        gameApplication.m_GameDataSystem.currentState = "BigMapState";

        UnityEngine.AudioClip bgm2 = ResourceManager.Instance.GetMusic("m_BigMap");
        MusicControlSystem.PlayBackgroundMusic(bgm2);
        bigMapMenu.buttonArmy.gameObject.SetActive(gameApplication.m_GameDataSystem.EnableArmyUI);
    }

    /// <summary>
    /// Unsubscribing with new delegate instances works because delegate equality compares the
    /// target and method, not the instance.
    /// </summary>
    public override void end()
    {
        foreach (MapPath path in bigMapControl.allPaths)
        {
            path.cpBezierAnimator.AnimationFinished -= new CameraPathBezierAnimator.AnimationFinishedEventHandler(bigMapControl.PlayPathEnd);
            path.cpBezierAnimator.AnimationFinished -= new CameraPathBezierAnimator.AnimationFinishedEventHandler(PlayPathEnd);
            path.cpBezierAnimator.AnimationStarted -= new CameraPathBezierAnimator.AnimationStartedEventHandler(PlayPathStart);
        }
        RemoveCallBack();

        gameApplication.guiManager.DeleteGUI(typeof(UIStageList).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIBigMapMenu).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIQuestIcon).Name);

        stageList = null;
        bigMapMenu = null;
        QuestIcon = null;

        Debug.Log("BigMapState End");
    }

    public override void suspend()
    {
        stageList.Hide();
        bigMapMenu.Hide();
        QuestIcon.Hide();

        // Menu buttons lose their handlers while another state is on top; resume adds them back,
        // so the two calls stay paired.
        RemoveCallBack();
    }

    public override void resume()
    {
        Debug.Log("resume");

        // While new node pairs are pending, resume returns at once: panels stay hidden, the avatar
        // is not rebuilt and no callbacks are added back.
        if(gameApplication.m_GameDataSystem.newNodePair.Count >0)
        {
            return;
        }

        if( bigMapMenu.gameObject.activeSelf == false)
        {
            bigMapMenu.gameObject.SetActive(true);
        }
        bigMapMenu.HideDarkPanel();

        // The avatar is rebuilt because the leader may have changed in a pushed state; SetAvatar
        // keeps its previous position.
        SetAvatar();

        // Unlock data may have changed while suspended, so paths, nodes and quest icons are
        // refreshed before the stage list is filled.
        FindEnablePaths();
        FindEnableNodes();
        CheckMapQuestIcon();

        OpenStageList();

        OpenBigMapMenu();
        AddCallBack();


        UnityEngine.AudioClip bgm = ResourceManager.Instance.GetMusic("m_BigMap");
        MusicControlSystem.PlayBackgroundMusic(bgm);

        bigMapMenu.buttonArmy.gameObject.SetActive(gameApplication.m_GameDataSystem.EnableArmyUI);
    }

    /// <summary>
    /// Each frame either tracks a playing path or pans the map with keys, then pins the stage list
    /// and quest icons onto their world points.
    /// </summary>
    public override void update()
    {
        base.update();

        if (isPlaying == false)
            return;

        if (isMoving == true)
        {
            if (avatar != null && bigMapControl.moveObject != null)
            {
                // Only the yaw is copied, so the avatar stays upright while following the path.
                avatar.transform.position = bigMapControl.moveObject.transform.position;
                avatar.transform.eulerAngles = new Vector3(0, bigMapControl.moveObject.transform.eulerAngles.y, 0);
            }
        }
        else
        {
            // Each held key moves the move object's local position by speed times frame time along
            // one axis, up to a fixed limit; for example speed 2 at 0.02 s per frame gives a 0.04
            // step. W and up subtract from z and stop once z is no longer above -3.425.
            if (UnityEngine.Input.GetKey (KeyCode.W) || UnityEngine.Input.GetKey(KeyCode.UpArrow))
            {
                if (bigMapControl.moveObject.transform.localPosition.z > -3.425f)
                {
                    Vector3 speed = new Vector3(0, 0, -bigMapControl.speed);
                    bigMapControl.moveObject.transform.localPosition += speed * Time.deltaTime;
                }
            }
            // S and down add to z, up to 3.47.
            if (UnityEngine.Input.GetKey(KeyCode.S) || UnityEngine.Input.GetKey(KeyCode.DownArrow))
            {
                if (bigMapControl.moveObject.transform.localPosition.z < 3.47f)
                {
                    Vector3 speed = new Vector3(0, 0, bigMapControl.speed);
                    bigMapControl.moveObject.transform.localPosition += speed * Time.deltaTime;
                }
            }
            // A and left add to x, up to 2.5; D and right subtract, down to -2.85. Left/right and
            // up/down are reversed against the axes, so the map appears to scroll under the
            // camera.
            if (UnityEngine.Input.GetKey(KeyCode.A) || UnityEngine.Input.GetKey(KeyCode.LeftArrow))
            {
                if (bigMapControl.moveObject.transform.localPosition.x < 2.5f)
                {
                    Vector3 speed = new Vector3(bigMapControl.speed, 0, 0);
                    bigMapControl.moveObject.transform.localPosition += speed * Time.deltaTime;
                }
            }
            if (UnityEngine.Input.GetKey(KeyCode.D) || UnityEngine.Input.GetKey(KeyCode.RightArrow))
            {
                if (bigMapControl.moveObject.transform.localPosition.x > -2.85f)
                {
                    Vector3 speed = new Vector3(-bigMapControl.speed, 0, 0);
                    bigMapControl.moveObject.transform.localPosition += speed * Time.deltaTime;
                }
            }
            // Only one of these key releases is handled per frame, checked in this order.
            if (UnityEngine.Input.GetKeyUp (KeyCode.Tab))
            {
                ChangeLeaderByOrder();
            }else if (UnityEngine.Input.GetKeyUp(KeyCode.F1))
            {//Armyinfo window
                // F1 acts only when the army button is showing, which follows EnableArmyUI.
                if (bigMapMenu.buttonArmy.gameObject.activeInHierarchy)
                {
                    OnButtonArmyClick(null);
                }
            }
            else if (UnityEngine.Input.GetKeyUp(KeyCode.F2))
            {//operation guide window
                OnButtonGuideClick(null);
            }
            else if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
            {//Option window
                ButtonOptionsOnClick(null);
                // Clears input for the rest of the frame so the same Escape is not read again by
                // the options state just pushed.
                UnityEngine.Input.ResetInputAxes();
            }
        }

        if (stageList.IsVisible())
        {
            // The avatar's world point goes to screen space through the map camera, then back to
            // world space through the UI root's camera; z is zeroed so the panel stays on the UI
            // plane before the offset is added.
            Vector3 StageScreenPos = bigMapControl.mainCamera.WorldToScreenPoint(avatar.transform.position);
            Vector3 setStagePos = stageList.transform.root.GetComponentInChildren<Camera>().ScreenToWorldPoint(StageScreenPos);
            setStagePos.z = 0;
            stageList.transform.position = setStagePos;
            stageList.transform.localPosition += StageListOffset;
        }
        SetQuestIconPosition(QuestIcon.MainQuestList, IconOffSet);
        SetQuestIconPosition(QuestIcon.SubQuestList, IconOffSet);
        SetLoopQuestLevelPosition(QuestIcon.LoopQuestList);
    }

    #region 地圖資料設定
    /// <summary>
    /// Returns null when the ID is not an unlocked node.
    /// </summary>
    Node GetNodeData(int NodeGUID)
    {
        if (enableNodes.ContainsKey(NodeGUID))
        {
            return enableNodes[NodeGUID];
        }
        return null;
    }

    /// <summary>
    /// A path is kept and shown only when both its begin and end node IDs are unlocked; any other
    /// path is hidden.
    /// </summary>
    public void FindEnablePaths()// 找到可以到哪些path
    {
        enablePaths.Clear();

        foreach (MapPath mp in bigMapControl.allPaths)
        {
            if (gameApplication.m_GameDataSystem.enableNodeID.Contains(mp.begin.ZoneDBFGUID)
                && gameApplication.m_GameDataSystem.enableNodeID.Contains(mp.end.ZoneDBFGUID))
            {
                if (!enablePaths.Contains(mp))
                {
                    enablePaths.Add(mp);
                }
                mp.gameObject.SetActive(true);
            }
            else
            {
                mp.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Nodes not in the unlocked list are hidden; if two nodes share a ZoneDBFGUID, the later one
    /// in allNodes replaces the earlier one.
    /// </summary>
    public void FindEnableNodes()// 找到可以到哪些point
    {
        enableNodes.Clear();
        foreach (Node n in bigMapControl.allNodes)
        {
            if (gameApplication.m_GameDataSystem.enableNodeID.Contains(n.ZoneDBFGUID))
            {
                if (!enableNodes.ContainsKey(n.ZoneDBFGUID))
                {
                    enableNodes.Add(n.ZoneDBFGUID, n);
                }
                else
                {
                    enableNodes[n.ZoneDBFGUID] = n;
                }
				n.gameObject.SetActive(true);
            }
            else
            {
				n.gameObject.SetActive(false);
            }
        }
    }

    private void CheckMapQuestIcon()
    {
        Debug.Log("CheckMapQuestIcon");
        // Old icons are cleared first, then an icon is shown for each current quest whose finish
        // zone is an unlocked node and whose leader rule matches.
        QuestIcon.HideIcon();
        foreach (int questId in gameApplication.m_QuestSystem.nowQuestList)
        {
            QuestDBF questDbf = GameDataDB.QuestDB.GetData(questId);
            if (questDbf != null && enableNodes.ContainsKey(questDbf.FinishZone))
            {//顯示地圖上的問號
                if (IsRightLeader(questDbf))
                {
                    QuestIcon.ShowQuestIcon(questDbf.Type, questDbf.FinishZone);
                }
            }
        }
        QuestIcon.Show();
    }
    #endregion

    public void OpenStageList()
    {
        Debug.Log("OpenStageList");

        // Resets the panel to its base offset; update moves it over the avatar on later frames.
        stageList.transform.localPosition = StageListOffset;
        
        ZoneDBF zonedbf = GameDataDB.ZoneDB.GetData(EOA4Application.instance.m_GameDataSystem.nowNodeID);
        if(zonedbf != null)
        {
            bigMapMenu.SetZoneMap(zonedbf.ZoneName);
        }
        
        SetStageData();
        stageList.Show();
       
    }
    /// <summary>
    /// The chosen quest ID is stored on the stage list before SetQuestEvent reads it back to wire
    /// the stage button.
    /// </summary>
    private void SetStageData()
    {
        Debug.Log("setStageListData");
        stageList.QuestID = GetQuestID();

        SetQuestEvent();
    }

    /// <summary>
    /// Picks one quest for the current node by type priority: main or chapter-change first, then
    /// sub story, then loop, and within a type the first in nowQuestList whose leader rule passes.
    /// For example, a sub quest and a loop quest at the node with matching leaders give the sub
    /// quest. Returns 0 when none match.
    /// </summary>
    private int GetQuestID()
    {
        stageList.QuestID = 0;

        List<int> mainQuests = new List<int>();
        List<int> storyQuests = new List<int>();
        List<int> subloopQuests = new List<int>();

        
        foreach (int questId in gameApplication.m_QuestSystem.nowQuestList)
        {
            QuestDBF questDbf = GameDataDB.QuestDB.GetData(questId);
			if (questDbf == null)continue;
            // Only quests that finish at the node the avatar stands on are considered.
            if (gameApplication.m_GameDataSystem.nowNodeID != questDbf.FinishZone)
            {//找到現在Node下的Quest
                continue;
            }

            if (questDbf.Type == QuestDBF.MissionType.TYPE_MAIN_STORY || questDbf.Type == QuestDBF.MissionType.TYPE_ChangeChapter_STORY)
            {//分類 Quest
                mainQuests.Add(questId);
            }
            else if (questDbf.Type == QuestDBF.MissionType.TYPE_SUB_STORY)
            {
                storyQuests.Add(questId);
            }
            else if (questDbf.Type == QuestDBF.MissionType.TYPE_LOOP)
            {
                subloopQuests.Add(questId);
            }
        }

        if (stageList.QuestID == 0 && mainQuests.Count != 0)
        {
            foreach (int mainQuestId in mainQuests)//先檢測主線任務
            {
                QuestDBF mainQuestDbf = GameDataDB.QuestDB.GetData(mainQuestId);
                if (mainQuestDbf != null)
                {
                    if (IsRightLeader(mainQuestDbf) == true)
                    {
                        return mainQuestId;
                    }
                }
            }
        }

        if (stageList.QuestID == 0 && storyQuests.Count != 0)
        {
            foreach (int storyQuestId in storyQuests)
            {
                QuestDBF storyQuestDbf = GameDataDB.QuestDB.GetData(storyQuestId);
                if (storyQuestDbf != null)
                {
                    if (IsRightLeader(storyQuestDbf) == true)
                    {
                        return storyQuestId;
                    }
                }
            }
        }

        if (stageList.QuestID == 0 && subloopQuests.Count != 0)
        {
            foreach (int subloopQuestId in subloopQuests)
            {
                QuestDBF subloopQuestDbf = GameDataDB.QuestDB.GetData(subloopQuestId);
                if (subloopQuestDbf != null)
                {
                    if (IsRightLeader(subloopQuestDbf) == true)
                    {
                        return subloopQuestId;
                    }
                }
            }
        }

        return 0;
    }

    private void SetQuestEvent()
    {
        // When no quest was chosen, no QuestDBF is found and the button keeps whatever handler it
        // had.
        QuestDBF questDbf = GameDataDB.QuestDB.GetData(stageList.QuestID);
        if (questDbf != null)
        {
            // Quests with a finish stage load that stage and carry the whole QuestDBF as userData;
            // quests without one play a talk event and carry only the GUID. The handlers below
            // cast userData to match.
            if (questDbf.FinishStage != 0)
            {
                // Assigning with = rather than += replaces the earlier handler, so repeated
                // OpenStageList calls do not stack clicks.
                UIEventListener.Get(stageList.StageButtons.gameObject).onClick = OnGotoStage;
                stageList.StageButtons.nguiButton.userData = questDbf;
            }
            else
            {
                UIEventListener.Get(stageList.StageButtons.gameObject).onClick = OnPlayTalkEvent;
                stageList.StageButtons.nguiButton.userData = questDbf.GUID;
            }
        }
    }

    /// <summary>
    /// Uses +=, so each call must be paired with one RemoveCallBack; otherwise a button would fire
    /// its handler more than once.
    /// </summary>
    private void AddCallBack()
    {
        UIEventListener.Get(bigMapMenu.buttonOptions.gameObject).onClick += ButtonOptionsOnClick;
        UIEventListener.Get(bigMapMenu.buttonReturn.gameObject).onClick += ButtonCameraReturn;
        UIEventListener.Get(bigMapMenu.buttonArmy.gameObject).onClick += OnButtonArmyClick;
        UIEventListener.Get(bigMapMenu.buttonGuide.gameObject).onClick += OnButtonGuideClick;
    }

    private void RemoveCallBack()
    {
        UIEventListener.Get(bigMapMenu.buttonOptions.gameObject).onClick -= ButtonOptionsOnClick;
        UIEventListener.Get(bigMapMenu.buttonReturn.gameObject).onClick -= ButtonCameraReturn;
        UIEventListener.Get(bigMapMenu.buttonArmy.gameObject).onClick -= OnButtonArmyClick;
        UIEventListener.Get(bigMapMenu.buttonGuide.gameObject).onClick -= OnButtonGuideClick;
    }

    //Avatar開始執行的路線
    private void PlayPathStart()
    {
        iTween.Stop(avatar);

        // A move can span several paths; only the start of the first segment, when nowMoveCount is
        // 0, starts the walk animation and hides the stage list.
        if (bigMapControl.nowMoveCount == 0)
        {
            avatarAnimation.PlayMove();
            isMoving = true;
            RemoveCallBack();
            Debug.Log("playPathStart");
            stageList.Hide();
        }
    }

    //Avatar結束執行的路線
    private void PlayPathEnd()
    {
        Debug.Log("playPathEnd");
        // Only the end of the last segment, when nowMoveCount equals allMoveCount, restores idle,
        // callbacks and the node ID. The map control's handler runs just before this one for the
        // same event.
        if (bigMapControl.nowMoveCount == bigMapControl.allMoveCount)
        {
            avatarAnimation.PlayIdle();
            isMoving = false;
            AddCallBack();
            bigMapControl.SetNowNode(avatar.transform.position);

            Node nodePoint = bigMapControl.GetNowNode();
            if (nodePoint != null)
            {
                // The node reached becomes the current node, so OpenStageList then shows that
                // node's zone and quests.
                gameApplication.m_GameDataSystem.nowNodeID = nodePoint.ZoneDBFGUID;
            }

            OpenStageList();
            // Turns the avatar back to zero rotation at 180 degrees per second after following the
            // path's yaw.
            iTween.RotateTo(avatar, iTween.Hash("rotation", Vector3.zero, "speed", 180));

        }
    }

    //同步ZoneDB,進入Zone所在的Stage
    private void OnGotoZoneStage(UnityEngine.GameObject go)
    {
        Debug.Log("OnGotoZoneStage");
        ZoneDBF zonedbf = GameDataDB.ZoneDB.GetData(EOA4Application.instance.m_GameDataSystem.nowNodeID);
        if (zonedbf != null)
        {
            gameApplication.ChangeStageStateByLoading(zonedbf.Stage, 0);
        }
    }

    //同步QuestDB,進入QuestStage
    public void OnGotoStage(GameObject gameObject)
    {
        UIStageButton button = gameObject.GetComponentInChildren<UIStageButton>();
        QuestDBF dbf = (QuestDBF)button.nguiButton.userData;
        // A backup save is written before the quest stage is loaded with the quest's GUID.
        gameApplication.m_SaveloadSystem.Save(gameApplication.m_SaveloadSystem.GetBackupSaveFileName());
        
        gameApplication.ChangeStageStateByLoading(dbf.FinishStage, dbf.GUID);
    }


    public void OnPlayTalkEvent(GameObject gameObject)
    {
        UIStageButton button = gameObject.GetComponentInChildren<UIStageButton>();
        // The talk quest's GUID is set as the finished quest, which the pushed drama state reads.
        gameApplication.m_QuestSystem.m_finishQuestID = (int)button.nguiButton.userData;
        GotoQuestDrama();
    }

    private void ButtonOptionsOnClick(GameObject go)
    {
        Debug.Log("ButtonOptionsOnClick");
        bigMapMenu.ShowDarkPanel();
        bigMapMenu.DarkPanelChangeDepth(10);
        SystemOptionState optionState = gameApplication.GetGameStateByName("SysOptionState") as SystemOptionState;
        // Options opened from the map do not offer a return-to-map choice.
        optionState.ShowGotoBigMap = false;
        gameApplication.PushState("SysOptionState");
    }
    private void ButtonCameraReturn(GameObject go)
    {
        Debug.Log("ButtonCameraReturn");
        // Tweens the move object over one second toward the avatar's x and z with y set to zero,
        // scaled down by ten; an avatar at (30, 5, -20) gives a target of (3, 0, -2).
        Vector3 pos = new Vector3(avatar.transform.position.x, 0, avatar.transform.position.z);
        TweenPosition.Begin(bigMapControl.moveObject, 1, pos / 10);
    }

    //顯示須知
    public void OpenBigMapMenu()
    {
        bigMapMenu.Show();
    }

    //按下鎧甲，開啓護甲狀態
    private void OnButtonArmyClick(GameObject go)
    {
        Debug.Log("OnButtonArmyClick ");
        gameApplication.PushState("ArmyInfoState");
        
    }

    // operationGuide
    private void OnButtonGuideClick(GameObject go)
    {
        Debug.Log("OnButtonGuideClick ");
        // The menu is deactivated here; resume turns it back on.
        bigMapMenu.gameObject.SetActive(false);
        gameApplication.PushState("GuideState");
    }

    //生成玩家選擇的角色到畫面
    private void SetAvatar()
    {
        // On a rebuild the old avatar's position is kept and the old object is destroyed at once,
        // so only one avatar exists. A kept position of exactly zero counts as none and the avatar
        // is placed at the node instead.
        Vector3 pos = Vector3.zero;
        if(avatar != null)
        {
            pos = avatar.transform.position;
            UnityEngine.Object.DestroyImmediate(avatar);
        }
        RoleData roleData = gameApplication.m_GameDataSystem.GetLeaderRole();
        // The model comes from the current leader's role and army IDs; the animation component is
        // added here and reused by the path handlers.
        avatar = Avatar.GenerateAvatar(roleData.roleGUID, roleData.armyGUID);
        avatarAnimation = avatar.AddComponent<UnitAnimation>();


        Debug.Log ("gameApplication.m_GameDataSystem.nowNodeID:" + gameApplication.m_GameDataSystem.nowNodeID);
        Node node = GetNodeData(gameApplication.m_GameDataSystem.nowNodeID);
        // The move object is placed 1.75 below and 1.75 behind the current node; a node at (10, 2,
        // 5) gives (10, 0.25, 6.75).
        bigMapControl.moveObject.transform.position = new Vector3(node.transform.position.x, node.transform.position.y - 1.75f, node.transform.position.z + 1.75f);

        if (pos == Vector3.zero)
        {
            avatar.transform.position = bigMapControl.moveObject.transform.position;
        }
        else
        {
            avatar.transform.position = pos;
        }

        // The scale is set again because each rebuild makes a new object.
        avatar.transform.localScale = avatarScale;

    }
    //導入到劇情
    private void GotoQuestDrama()
    {
        gameApplication.PushState("QFSM_FinishQuestDrama");
    }

    //固定Icon於Node
    private void SetQuestIconPosition(System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> questList, Vector3 offsetPos)
    {
        // Keys are quest-list IDs passed to FindNode; icons whose node cannot be found stay where
        // they are.
        if (questList == null)
            return;

        foreach (int questId in questList.Keys)
        {
            // Each icon uses the camera under its own UI root to map the node's screen point back
            // into UI space.
            Camera setCamera = questList[questId].transform.root.GetComponentInChildren<Camera>();
            Node node = bigMapControl.FindNode(questId);

            if (node == null)
            {
                continue;
            }

            Vector3 screenPos = bigMapControl.mainCamera.WorldToScreenPoint(node.transform.position);
            Vector3 setScreenPos = setCamera.ScreenToWorldPoint(screenPos);
            setScreenPos.z = 0;
            questList[questId].transform.position = setScreenPos;
            questList[questId].transform.localPosition += offsetPos;
        }
    }

    //固定Icon於LoopQuestNode Child LevelPos
    private void SetLoopQuestLevelPosition(System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> questList)
    {
        if (questList == null)
            return;

        foreach (int questId in questList.Keys)
        {
            Camera setCamera = questList[questId].transform.root.GetComponentInChildren<Camera>();
            Node node = bigMapControl.FindNode(questId);

            if (node == null)
            {
                continue;
            }

            // Loop icons sit on the node's LevelPos child with no extra offset; nodes without that
            // child are skipped.
            Transform levelPos = node.transform.FindChild(loopZoneLevelPos);
            if (levelPos == null)
            {
                continue;
			}
            Vector3 screenPos = bigMapControl.mainCamera.WorldToScreenPoint(levelPos.position);
            Vector3 setScreenPos = setCamera.ScreenToWorldPoint(screenPos);
            setScreenPos.z = 0;
            questList[questId].transform.position = setScreenPos;
        }
    }

    /// <summary>
    /// A quest with GetRole 0 accepts any leader; otherwise the current leaderID must match.
    /// </summary>
    private bool IsRightLeader(QuestDBF questDbf)
    {
        if (questDbf.GetRole == 0)
        {
            return true;
        }
        if (questDbf.GetRole == gameApplication.m_GameDataSystem.leaderID)
        {
            return true;
        }

        return false;
    }

    private void ChangeLeaderByOrder()
    {
        // The avatar transform is handed to the leader-change state before it is pushed, so that
        // state can act on the avatar shown here.
        ChangeLeaderState changeLeaderState = gameApplication.GetGameStateByName("ChangeLeaderState") as ChangeLeaderState;
        changeLeaderState.AvatarTransform = avatar.transform;
        gameApplication.PushState("ChangeLeaderState");
    }
}
