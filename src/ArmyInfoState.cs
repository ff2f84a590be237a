/*
 * Runs the army-info screen: a paged list of party members, a unit-detail panel for the selected
 * member, rank, money and feat readouts, and buttons that open the army tree, pet and leader
 * actions. begin creates four panels, fills them through ResetUI and then hooks the handlers.
 * suspend and resume unhook and re-hook those handlers and hide and show parts of the UI. The
 * selected member's index lives in uiMemberList.SelectBtnIndex, and SetSelectButton turns that
 * selection into unit info, a bust photo and button states. An avatar model and its own camera can
 * be built under the info panel and are torn down in suspend and end.
 */
using System;
using GameFramework;
using UnityEngine;

/// <summary>
/// Pairs a party member's RoleData with atlas and sprite names for its head icon. The member list
/// hands these out through GetRoleIcon.
/// </summary>
public class RoleIcon
{
    public RoleData roledata;
    public string AtlasHeadName;
    public string SpriteHeadName;
}

public class ArmyInfoState : EOA4ScenesState
{
    /// <summary>
    /// Name given to the GameObject that InitialAvtarCamera creates for the avatar camera, and
    /// returned by GetCameraName.
    /// </summary>
    public const string cameraName = "avatatCamera";

    // ========== UI ==========
    private UIArmyInfo uiArmyInfo;
    private UIUnitInfo uiUnitInfo;
    private UIMemberList uiMemberList;
    private UISkillTip uiSkillTip;
    // ========== Avator ==========
    public GameObject myAvatar;
    public Camera avatatCamera;
    public GameObject objCamera;

    public ArmyInfoState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
	{
	}
	
	public override void begin ()
	{
        Debug.Log("ArmyInfoState begin");
		base.begin();
        uiArmyInfo = gameApplication.guiManager.AddGUI<UIArmyInfo>(typeof(UIArmyInfo).Name);
        uiUnitInfo = gameApplication.guiManager.AddGUI<UIUnitInfo>(typeof(UIUnitInfo).Name);
        uiMemberList = gameApplication.guiManager.AddGUI<UIMemberList>(typeof(UIMemberList).Name);
        uiSkillTip = gameApplication.guiManager.AddGUI<UISkillTip>(typeof(UISkillTip).Name);
       
        // The unit panel is told not to use the common background before Initialize runs. The
        // skill tip is added here but shown only through OnShowTip.
        uiUnitInfo.enableCommonBackground = false;
        gameApplication.guiManager.Initialize();
        uiArmyInfo.Show();
        uiUnitInfo.Show();
        uiMemberList.Show();

        // ResetUI fills the panels before AddCallBack hooks them.
        ResetUI();

        AddCallBack();
	}
	
	public override void end ()
	{
        RemoveCallBack();
        gameApplication.guiManager.DeleteGUI(typeof(UIArmyInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIUnitInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIMemberList).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UISkillTip).Name); 
        DestroyAvator();

        uiArmyInfo = null;
        uiUnitInfo = null;
        uiMemberList = null;
        uiSkillTip = null;
        Debug.Log("ArmyInfoState End");
	}

	/// <summary>
	/// Unhooks handlers, hides the list and unit panels and the action buttons, then destroys the
	/// avatar. DestroyAvator skips objects Unity already treats as destroyed, so end can call it
	/// again safely.
	/// </summary>
	public override void suspend()
	{
        RemoveCallBack();
        uiUnitInfo.Hide();
        uiMemberList.Hide();
        uiArmyInfo.ButtonClose.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectRole.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectPet.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectLeader.gameObject.SetActive(false);
        uiArmyInfo.SpriteBust.gameObject.SetActive(false);
        DestroyAvator();
	}

	public override void resume()
	{
        AddCallBack();

        uiUnitInfo.Show();
        uiMemberList.Show();

        // Fetched here but not read afterwards.
        ChangeJobState changeJobState = gameApplication.gameStateService.getState("ChangeJobState") as ChangeJobState;

        uiArmyInfo.ButtonClose.gameObject.SetActive(true);
        uiArmyInfo.ButtonSelectRole.gameObject.SetActive(true);
        uiArmyInfo.ButtonSelectPet.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectLeader.gameObject.SetActive(true);
        uiArmyInfo.SpriteBust.gameObject.SetActive(true);
        ResetUI();
	}

	public override void update ()
	{
		base.update();
	}

	#region CallBack
	private void AddCallBack()
    {
        UIEventListener.Get(uiArmyInfo.ButtonClose.gameObject).onClick += OnButtonCloseClick;
        uiArmyInfo.onCloseButtonClick += OnRightCloseClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectRole.gameObject).onClick += OnButtonSelectRoleClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectLeader.gameObject).onClick += OnButtonSelectLeaderClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectPet.gameObject).onClick += OnButtonSelectPetClick;
        UIEventListener.Get(uiMemberList.ButtonRightArrow.gameObject).onClick += OnRightArrowClick;
        UIEventListener.Get(uiMemberList.ButtonLeftArrow.gameObject).onClick += OnLeftArrowClick;
        uiUnitInfo.OnShowTip += OnShowTip;
        uiUnitInfo.OnHideTip += OnHideTip;
        // Only one page's worth of buttons exists. The same buttons are reused for every page, and
        // RefreshMemberList refills them.
        for (int i = 0; i < uiMemberList.oneMemberPage; i++)
        {
            UIEventListener.Get(uiMemberList.ButtonMembers[i].gameObject).onClick += OnButtonMemberClick;
        }
    }
    private void RemoveCallBack()
    {
        UIEventListener.Get(uiArmyInfo.ButtonClose.gameObject).onClick -= OnButtonCloseClick;
        uiArmyInfo.onCloseButtonClick -= OnRightCloseClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectRole.gameObject).onClick -= OnButtonSelectRoleClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectLeader.gameObject).onClick -= OnButtonSelectLeaderClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectPet.gameObject).onClick -= OnButtonSelectPetClick;
        UIEventListener.Get(uiMemberList.ButtonRightArrow.gameObject).onClick -= OnRightArrowClick;
        UIEventListener.Get(uiMemberList.ButtonLeftArrow.gameObject).onClick -= OnLeftArrowClick;
        uiUnitInfo.OnShowTip -= OnShowTip;
        uiUnitInfo.OnHideTip -= OnHideTip;

        for (int i = 0; i < uiMemberList.oneMemberPage; i++)
        {
            UIEventListener.Get(uiMemberList.ButtonMembers[i].gameObject).onClick -= OnButtonMemberClick;
        }
    }
    #endregion

    /// <summary>
    /// 更新UI
    /// </summary>
    private void ResetUI()
    {
        // The page is reset to 0 and then recomputed from the saved selection. For example, with 6
        // members per page and SelectBtnIndex 8, the page is 8/6 = 1 and the slot passed to
        // SetSelectButton is 8%6 = 2. Index 0 skips the division and stays on page 0, slot 0.
        uiMemberList.pageIndex = 0;

        uiArmyInfo.SetUILabel();
        SetRankAndMoney();

        uiMemberList.GetMemberData(gameApplication.m_GameDataSystem.GetRolesInParty());

        if (uiMemberList.SelectBtnIndex != 0)
        {
            uiMemberList.pageIndex = uiMemberList.SelectBtnIndex / uiMemberList.oneMemberPage;
        }
        
        uiMemberList.RefreshMemberList();
        //set selected button:
        SetSelectButton(uiMemberList.SelectBtnIndex % uiMemberList.oneMemberPage);
        uiMemberList.CheckNextPageAndSetButton();


        // The pet button is checked against the member at the global SelectBtnIndex, not the slot
        // within the page.
        uiArmyInfo.CheckPetButton(uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex).roledata);

        SetFeatPrgBar();

        uiMemberList.SetArmyTypeIcon();
    }
    //-----------
    private void OnButtonCloseClick(GameObject go)
    {
        Debug.Log("OnButtonCloseClick ");
        gameApplication.PopState();
    }
    private void OnRightCloseClick()
    {
        Debug.Log("OnButtonCloseClick ");
        // The right-hand close only pops the state while isPlaying is true. The left ButtonClose
        // pops it unconditionally.
        if (isPlaying)
        {
            gameApplication.PopState();
        }
    }
    private void OnRightArrowClick(GameObject go)
    {
        // Page bounds are not checked here. CheckNextPageAndSetButton runs last so the arrow
        // buttons match the new page.
        uiMemberList.pageIndex++;
        uiMemberList.RefreshMemberList();
        uiMemberList.SetArmyTypeIcon();
        uiMemberList.CheckNextPageAndSetButton();
    }
    private void OnLeftArrowClick(GameObject go)
    {
        uiMemberList.pageIndex--;
        uiMemberList.RefreshMemberList();
        uiMemberList.SetArmyTypeIcon();
        uiMemberList.CheckNextPageAndSetButton();
    }
   
    private void OnButtonMemberClick(GameObject go)
    {
        UIButton bt = go.GetComponentInChildren<UIButton>();
        // The member button's userData is passed straight to SetSelectButton.
        int val = (int)bt.userData;
        SetSelectButton(val);
    }
    /// <summary>
    /// 设置点击的成员
    /// </summary>
    /// <param name="val"></param>
    private void SetSelectButton(int val)
    {    
        // The list reports whether the selection changed. If it did not, the unit panel, photo and
        // buttons keep what they last showed.
        bool isChange = uiMemberList.SetSelectButton(val);
        
        if(!isChange)
        {
            return;
        }

        RoleIcon IconData = uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex);
		// Builds the stats from the member's role GUID, army GUID and level, and the ADVANCE
		// layout of the unit panel displays them.
		RoleAbility roleAbility = gameApplication.m_GameDataSystem.CreateRoleAbility( IconData.roledata.roleGUID, IconData.roledata.armyGUID, IconData.roledata.Lv );
		uiUnitInfo.setUnit(roleAbility,UIUnitInfo.UITYPE.ADVANCE);


        uiArmyInfo.ButtonSelectRole.isEnabled = true;
        uiArmyInfo.SetHelfLengthPhoto(IconData.roledata.roleGUID);

        UpdateLeaderButton(IconData.roledata.roleGUID);
        uiArmyInfo.CheckPetButton(uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex).roledata);
    }
    
    private void UpdateLeaderButton(int LeaderID)
    {
        // The leader button is disabled while the shown role is already the leader, so the leader
        // cannot be set to the same role twice.
        if (gameApplication.m_GameDataSystem.leaderID == LeaderID)
        {
            uiArmyInfo.ButtonSelectLeader.isEnabled = false;
        }
        else
        {
            uiArmyInfo.ButtonSelectLeader.isEnabled = true;
        }
    }
    //-----------
    private void OnButtonSelectRoleClick(GameObject go)
    {    
        // Guards against a selection outside the filtered member list. In that case it only logs
        // and stays on this screen.
        if (uiMemberList.SelectBtnIndex < 0 || uiMemberList.SelectBtnIndex >= uiMemberList.GetResultList().Count)
        {
            Debug.LogError("uiMemberList.SelectBtnIndex error " + uiMemberList.SelectBtnIndex + " " + uiMemberList.GetResultList().Count);
            return;
        }
        // ArmyTreeState receives the selected role before it is pushed, so the role is already set
        // when that state starts.
        ArmyTreeState state = gameApplication.gameStateService.getState("ArmyTreeState") as ArmyTreeState;
        state.SetSelectRole(uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex), false);
	    gameApplication.PushState("ArmyTreeState");
    }
    
    public void SetRankAndMoney()
    {
        int money = gameApplication.m_GameDataSystem.GetMoney();
        int troop = gameApplication.m_GameDataSystem.GetTroop();
        // The troop level is both the TroopDB key for the rank name and the suffix of the star
        // sprite. For example, troop 3 selects "RankStar_3" in the Atlas_CjangeJob01 atlas.
        TroopDBF dbf = GameDataDB.TroopDB.GetData(troop);
        string troopName = GameDataDB.GetString(dbf.TroopNameID);
        uiArmyInfo.LabelMoney.text = money.ToString();
        uiArmyInfo.LabelRankName.text = troopName;

        string SpriteName = string.Format("RankStar_{0}",troop);
        Utility.ChangeAtlasSprite(uiArmyInfo.SpriteRankValue, "Atlas_CjangeJob01", SpriteName);
    }

    public void InitialAvtarCamera()
    {
        // The camera object is created once and then reused. Every call reapplies the camera and
        // viewport settings.
        if (objCamera == null)
        {
            objCamera = new GameObject(cameraName, typeof(Camera));
        }

        avatatCamera = objCamera.GetComponent<Camera>();

        // The culling mask has only the change-job layer bit set, so this camera renders that
        // layer alone.
        avatatCamera.cullingMask = 1 << LayerManager.GetLayerChangeJob();
        avatatCamera.depth = 6;
        avatatCamera.transform.position = new Vector3(100, 50, 0);//暂时放後面
        avatatCamera.clearFlags = CameraClearFlags.Depth;//一定要改後面才看不到原本的camera
        avatatCamera.orthographic = true;
        avatatCamera.orthographicSize = uiArmyInfo.avatarSize;

        UIViewport vp = avatatCamera.gameObject.GetComponent<UIViewport>();

        // The viewport component is added only when missing, so repeated calls do not stack
        // components. Its corners come from two sprites on the info panel, and its source is the
        // camera that renders the UI layer.
        if (vp == null)
            vp = avatatCamera.gameObject.AddComponent<UIViewport>();

        vp.topLeft = uiArmyInfo.SpriteLeftTop.transform;
        vp.bottomRight = uiArmyInfo.SpriteRightBottom.transform;
        vp.sourceCamera = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());
        vp.fullSize = uiArmyInfo.viewPortSize;
    }

    public void DestroyAvator()
    {
        // Removes the viewport before the camera component. Each step is null-checked, and Unity's
        // == treats destroyed objects as null, so a second call finds nothing and does nothing.
        if (avatatCamera != null)
        {
            UIViewport vp = avatatCamera.GetComponent<UIViewport>();

            if (vp != null)
            {
                GameObject.DestroyImmediate(vp);
            }

            GameObject.DestroyImmediate(avatatCamera);
        }

        if (myAvatar != null)
        {
            GameObject.DestroyImmediate(myAvatar);
        }

        if (objCamera != null)
        {
            GameObject.DestroyImmediate(objCamera);
        }    
    }

    //只用在创建头像用，若要创建人物，改用留在战场上Avator.generatemonster
    public void CreatArmyAvtor(int roleID, int selectArmyID)
    {
        myAvatar = Avatar.GenerateAvatar(roleID, selectArmyID);

        UnitAnimation anim = myAvatar.GetComponent<UnitAnimation>();
        // A fresh UnitAnimation is added and started on the stand animation only when the avatar
        // has none. An existing component is left as it is.
        if (null == anim)
        {
            anim = myAvatar.AddComponent<UnitAnimation>();
            anim.Play(AnimationType.AniStand);
        }

        Utility.ChangeTransparentShader(myAvatar.GetComponentsInChildren<Renderer>());
        LayerSwitch.changeLayer(myAvatar, LayerManager.GetLayerUI(), true);
        // Parented under AvatarRoot with its local transform reset, so the info panel's root alone
        // decides where the model sits.
        myAvatar.transform.parent = uiArmyInfo.AvatarRoot.transform;
        myAvatar.transform.localPosition = Vector3.zero;
        myAvatar.transform.localRotation = Quaternion.identity;
        myAvatar.transform.localScale = new Vector3(150, 150, 150);

        RenderQueueModifier RQ = myAvatar.AddComponent<RenderQueueModifier>();
        RQ.m_target = uiArmyInfo.SpriteRankValue;
    }
    /// <summary>
    /// 設選中的Role為隊長
    /// </summary>
    /// <param name="go"></param>
    private void OnButtonSelectLeaderClick(GameObject go)
    {
        RoleIcon ri = uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex);
        // After the leader is changed, the leader button is updated and the member list refreshed
        // so both show the new leader.
        gameApplication.m_GameDataSystem.leaderID = ri.roledata.roleGUID;
        UpdateLeaderButton(ri.roledata.roleGUID); 
        uiMemberList.RefreshMemberList();
    }

    public string GetCameraName()
    {
        return cameraName;
    }

    public void SetFeatPrgBar()
    {
        int NowFeat = gameApplication.m_GameDataSystem.GetFeat();
        int troopLv = gameApplication.m_GameDataSystem.GetTroop();
        int nextFeat;
        TroopDBF tData = GameDataDB.TroopDB.GetData(troopLv);
        nextFeat = tData.NeedFeat;

        // Shows feat progress toward the current troop level's NeedFeat. For example, 150 of 300
        // gives 0.5 and the label "150/300". The float division returns Infinity or NaN instead of
        // throwing if NeedFeat is 0.
        uiArmyInfo.SliderFeat.value = (float)NowFeat / (float)nextFeat;
        uiArmyInfo.LabelSliderFeat.text = string.Format("{0}/{1}", NowFeat, nextFeat);
    }

    /// <summary>
    /// Raised by the unit panel with a skill GUID. The tip is filled before it is shown.
    /// </summary>
    private void OnShowTip(int GUID)
    {
        uiSkillTip.SetSkillTip(GUID);
        uiSkillTip.Show();
    }

    private void OnHideTip()
    {
        uiSkillTip.Hide();
    }

    private void OnButtonSelectPetClick(GameObject go)
    {
        gameApplication.PushState("PetInfoState");
    }
}
