/*
 * Runs the screen where a role's army (job) is previewed, unlocked or switched. Before the state
 * begins, a caller sets the role with SetOriginalRole, the army with SetChooseArmyID and the mode
 * with SetUIStyle. Both begin and resume then go through SetSelectArmy2, which fills the labels,
 * the stat comparison and the preview avatar, and decides whether the action button is usable. In
 * LearnJob mode the button opens a confirmation box that runs UnlockArmy and then ChangeJob. For
 * heroes, committing builds three avatars and hands them to PlayMotionState through the
 * ShowMotion_Finish coroutine, which suspends this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

/// <summary>
/// ChangeJob commits the selected army directly, LearnJob unlocks it after confirmation and then
/// commits it, and Watch only displays it with the action button hidden.
/// </summary>
public enum ChangeJobStyle
{
    ChangeJob,
    LearnJob,
    Watch,
}

public class ChangeJobState : EOA4ScenesState
{
    /// <summary>
    /// Fetched in begin and set to null in end, so the callback and display methods below rely on
    /// being called between those two points.
    /// </summary>
    private UIChangeJob uiChangeJob;
    private UIUnitInfo uiUnitInfo;
    private UIArmyInfo uiArmyInfo;
    private UIArmyTree uiArmyTree;
    private UISkillTip uiSkillTip;
    ArmyInfoState armyinfostate;

    /// <summary>
    /// The three actors for the change cutscene: the old look on its death body, a version dressed
    /// in the changearmy effect materials, and the role in its new army. All three are rebuilt on
    /// every hero army change.
    /// </summary>
    GameObject dieAvatar;
    GameObject ColorAvatar;
    GameObject NewAvatar;
    /// <summary>
    /// Set by SetChooseArmyID before begin and reread by resume, so the previewed army is kept
    /// while another state is on top.
    /// </summary>
    int chooseArmyID;  
    RoleIcon originalRole;

    /// <summary>
    /// Set by SetUIStyle, but ChangeJob and UnlockArmy also rewrite it mid-session, to Watch and
    /// ChangeJob respectively.
    /// </summary>
    ChangeJobStyle uiStyle;

    public List<motionData> data;
    /// <summary>
    /// Cleared while ShowMotion_Finish runs, so the right-hand close button cannot pop the state
    /// during the transition.
    /// </summary>
    bool isShowMotionFinish = true;

    public ChangeJobState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        Debug.Log("ChangeJobState begin");

        base.begin();
        // Only this panel is created here and deleted in end; the other panels are looked up, and
        // end merely hides them.
        uiChangeJob = gameApplication.guiManager.AddGUI<UIChangeJob>(typeof(UIChangeJob).Name, 0, true);
        uiUnitInfo = gameApplication.guiManager.GetGUI(UIUnitInfo.GetUIName()) as UIUnitInfo;
        uiArmyInfo = gameApplication.guiManager.GetGUI(UIArmyInfo.GetUIName()) as UIArmyInfo;
        uiArmyTree = gameApplication.guiManager.GetGUI(UIArmyTree.GetUIName()) as UIArmyTree;
        uiSkillTip = gameApplication.guiManager.GetGUI(UISkillTip.GetUIName()) as UISkillTip;
        armyinfostate = gameApplication.GetGameStateByName("ArmyInfoState") as ArmyInfoState;

        gameApplication.guiManager.Initialize();
        uiChangeJob.ButtonArmy.gameObject.SetActive(false);
        // This leaves the button disabled; SetSelectArmy2 at the end of begin re-enables it
        // according to uiStyle, so the order of these calls matters.
        SetChangeJobBtnLabel();

        AddCallBack();
        uiChangeJob.Show();
        uiUnitInfo.Show();
        if (uiArmyTree.IsVisible())
            uiArmyTree.Hide();

        // Needs originalRole set beforehand, because SetSelectArmy2 reads originalRole.roledata.
        SetSelectArmy2(chooseArmyID);
    }

    public override void end()
    {
        // Handlers are detached before the panel is deleted, because RemoveCallBack reaches into
        // uiChangeJob's buttons.
        RemoveCallBack();
        gameApplication.guiManager.DeleteGUI(typeof(UIChangeJob).Name);

        armyinfostate.DestroyAvator();
        Debug.Log("ChangeJobState End");
        uiUnitInfo.Hide();

        uiSkillTip.Hide();

        uiChangeJob = null;
        uiUnitInfo = null;
        uiArmyInfo = null;
        uiArmyTree = null;
        uiSkillTip = null;
    }

    public override void suspend()
    {
        RemoveCallBack();
        // The preview avatar is destroyed while another state is on top; resume rebuilds it
        // through SetSelectArmy2.
        armyinfostate.DestroyAvator();
    }

    public override void resume()
    {
        AddCallBack();
        armyinfostate.InitialAvtarCamera();
        // The panels are re-shown only when hidden, which is the case after ShowMotion_Finish hid
        // them before pushing PlayMotionState.
        if(uiChangeJob.IsVisible() == false)
        {
            uiChangeJob.ShowNow();
            uiUnitInfo.ShowNow();
            uiArmyInfo.ShowNow();
        }
        SetChangeJobBtnLabel();
        // After a hero change uiStyle is Watch, so returning here hides the action button.
        SetSelectArmy2(chooseArmyID);
    }

    public override void update()
    {
        base.update();
    }


    #region fun

    /// <summary>
    /// Attach and detach must stay paired. Subtracting a handler that is not attached leaves the
    /// delegate unchanged, so the RemoveCallBack in ChangeJob followed by the one in suspend has no
    /// extra effect, and resume adds each handler back once.
    /// </summary>
    private void AddCallBack()
    {
        UIEventListener.Get(uiChangeJob.ButtonClose.gameObject).onClick += OnButtonCloseClick;
        uiChangeJob.onCloseButtonClick += OnRightCloseClick;

        UIEventListener.Get(uiChangeJob.ButtonChangeJob.gameObject).onClick += OnButtonChangeJobClick3;

        UIEventListener.Get(uiArmyInfo.SpriteRotatinArea.gameObject).onDrag += OnUIArmyInfoDrag;

        uiUnitInfo.OnShowTip += OnShowTip;
        uiUnitInfo.OnHideTip += OnHideTip;
    }
    private void RemoveCallBack()
    {
        UIEventListener.Get(uiChangeJob.ButtonClose.gameObject).onClick -= OnButtonCloseClick;
        uiChangeJob.onCloseButtonClick -= OnRightCloseClick;

        UIEventListener.Get(uiChangeJob.ButtonChangeJob.gameObject).onClick -= OnButtonChangeJobClick3;

        UIEventListener.Get(uiArmyInfo.SpriteRotatinArea.gameObject).onDrag -= OnUIArmyInfoDrag;

        uiUnitInfo.OnShowTip -= OnShowTip;
        uiUnitInfo.OnHideTip -= OnHideTip;
    }


    void OnButtonCloseClick(GameObject go)
    {
        Debug.Log("ChangeJobState end");
        gameApplication.PopState();
    }

    void OnRightCloseClick()
    {
        Debug.Log("ChangeJobState end");
        // Closing through this button is ignored while the transition coroutine runs, since
        // isShowMotionFinish is false then.
        if (isPlaying == true && isShowMotionFinish == true)
        {
            gameApplication.PopState();
        }
    }

    private void SetArmyIntroduction(int armyID)
    {
        // A zero or negative ID means no army: both labels are cleared and no database lookup
        // happens.
        if (armyID <= 0)
        {
            uiChangeJob.LabelArmyName.text = String.Empty;
            uiChangeJob.LabelSpriteArmyIntroduction.text = String.Empty;
            return;
        }
        // The army row points to an ability row, which holds the string-table IDs for the
        // displayed name and description.
        ArmyDBF dbData = GameDataDB.ArmyDB.GetData(armyID);
        ArmyAbilityDBF armyBD = GameDataDB.ArmyAbilityDB.GetData(dbData.ArmyAbility);

        uiChangeJob.LabelArmyName.text = GameDataDB.GetString(armyBD.ArmyName);
        uiChangeJob.LabelSpriteArmyIntroduction.text = GameDataDB.GetString(armyBD.DynNoteID);
    }

    private void SetChangeJobBtnState(bool state)
    {
        // Enabling only sets isEnabled; disabling also forces the button's Disabled visual state.
        uiChangeJob.ButtonChangeJob.isEnabled = state;

        if (state == false)
        {
            uiChangeJob.ButtonChangeJob.SetState(UIButtonColor.State.Disabled, false);
        }
    }

    private void SetChangeJobBtnLabel()
    {
        // Reactivates the button in case Watch mode hid it. It is left disabled here, and
        // SetSelectArmy2 settles its final state.
        uiChangeJob.ButtonChangeJob.gameObject.SetActive(true);
        if (uiStyle == ChangeJobStyle.ChangeJob)
        {
            uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
        }
        else if (uiStyle == ChangeJobStyle.LearnJob)
        {
            uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
        }
        else if (uiStyle == ChangeJobStyle.Watch)
        {
            uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
        }

        SetChangeJobBtnState(false);
    }

    private void OnUIArmyInfoDrag(GameObject go, Vector2 delta)
    {
        // Each drag event turns the avatar around Y by a fixed rotateSpeed degrees. Only the sign
        // of delta.x is used, so the step does not scale with drag length.
        Quaternion rot = Quaternion.Euler(new Vector3(0, uiArmyInfo.rotateSpeed, 0));
        ArmyInfoState state = gameApplication.GetGameStateByName("ArmyInfoState") as ArmyInfoState;
        if (delta.x != 0)
        {
            // -delta.x / |delta.x| is the flipped sign: delta.x = 12 gives -1, turning by
            // -rotateSpeed, and delta.x = -3 gives +1. The zero check above avoids dividing by
            // zero.
            state.myAvatar.gameObject.transform.Rotate(rot.eulerAngles * (-delta.x / Mathf.Abs(delta.x)));
        }
    }

    /// <summary>
    /// Expects the three actors to be built already by ChangeDieAvatar, ChangeColorAvatar and
    /// ChangeNewAvatar. It queues them for PlayMotionState, fades the screen out and pushes that
    /// state.
    /// </summary>
    IEnumerator ShowMotion_Finish()
    {
        isShowMotionFinish = false;
        motionData newData = new motionData();

        PlayMotionState state = EOA4Application.instance.GetGameStateByName("PlayMotionState") as PlayMotionState;
        // Play order is the old look, then the effect version, then the new look with the finish
        // motion.
        newData.actName = "changearmy";
        newData.sourceActor = dieAvatar;
        state.data.Add(newData);
        newData.actName = "changearmy";
        newData.sourceActor = ColorAvatar;
        state.data.Add(newData);
        newData.actName = "changearmy_finish";
        newData.sourceActor = NewAvatar;
        state.data.Add(newData);
        state.environment = "changearmy";
        state.currentCamera = Camera.main;
        state.nextLayer = LayerManager.GetLayerSuperSkill();
        state.type = PlayMotionType.multiple;

        //screen fade to black
        gameApplication.StartToFade(null, 0.0f, 1.0f, 0.5f, null);
        // Timeline: the fade reaches full black after 0.5 s, then the avatar camera is turned off.
        // After another 0.5 s the panels are hidden and the cutscene state is pushed.
        yield return new WaitForSeconds(0.5f);
        if (null != armyinfostate.avatatCamera)
        {
            armyinfostate.avatatCamera.enabled = false;
        }
        yield return new WaitForSeconds(0.5f);
        uiChangeJob.Hide();
        uiUnitInfo.Hide();
        uiArmyInfo.Hide();
        // Pushing suspends this state, which removes the callbacks and destroys the preview
        // avatar. isShowMotionFinish is reset only after the push.
        EOA4Application.instance.PushState("PlayMotionState");
        isShowMotionFinish = true;
    }

    /// <summary>
    /// Builds the old-look actor from the role image's death body and the current army's parts. A
    /// null role, role row or army row logs an error and leaves dieAvatar unchanged.
    /// </summary>
    public void ChangeDieAvatar(RoleData role)
    {
        if (role == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
            return;
        }
        RoleDBF roleDBF = role.getRole();
        if (roleDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() roleDBF = null"));
            return;
        }

        ArmyDBF armyDBF = role.getArmy();
        if (armyDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() armyDBF = null"));
            return;
        }
        RoleImageDBF roleImageDBF = role.getRoleImage();
        dieAvatar = Avatar.GenerateAvatar(roleImageDBF.DieBody, roleImageDBF.Face, roleImageDBF.Hair, armyDBF.Parts1, armyDBF.Parts2, armyDBF.Parts3,
            roleImageDBF.Parts1, roleImageDBF.Parts2, roleImageDBF.Parts3, string.Empty, string.Empty,armyDBF.isAvatar);
        // The avatar is wrapped under a new "Actor" object at zero local offset. After the
        // reassignment the field holds the wrapper, which also carries UnitAnimation.
        GameObject obj = new GameObject("Actor");
        dieAvatar.transform.parent = obj.transform;
        dieAvatar.transform.localPosition = Vector3.zero;
        dieAvatar.transform.localScale = Vector3.one;
        dieAvatar.transform.localRotation = Quaternion.identity;
        dieAvatar.name = roleImageDBF.DieBody;
        dieAvatar = obj;
        dieAvatar.AddComponent<UnitAnimation>();

        SetUpdateWhenOffscreen(dieAvatar);
    }


    /// <summary>
    /// Builds the effect actor from the stock changearmy body and face, the role's hair recoloured
    /// and, for a few roles, an extra part. It uses the same null checks as ChangeDieAvatar.
    /// </summary>
    public void ChangeColorAvatar(RoleData role)
    {
        if (role == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
            return;
        }
        RoleDBF roleDBF = role.getRole();
        if (roleDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() roleDBF = null"));
            return;
        }

        ArmyDBF armyDBF = role.getArmy();
        if (armyDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() armyDBF = null"));
            return;
        }
        RoleImageDBF roleImageDBF = role.getRoleImage();
        GameObject hair = ResourceManager.Instance.GetPlayer(roleImageDBF.Hair, true);
        Renderer[] renders = hair.GetComponentsInChildren<Renderer>();
        // Every material slot of every hair renderer is replaced with changearmy_b. The slot count
        // is kept, so each submesh still gets a material.
        for (int i = 0; i < renders.Length; i++)
        {
            List<Material> materials = new List<Material>();
            for (int j = 0; j < renders[i].materials.Length; j++)
            {
                materials.Add(ResourceManager.Instance.GetMaterial("changearmy_b", true));
            }
            renders[i].sharedMaterials = materials.ToArray();
        }

        GameObject rolePart = null;

        // Only role GUIDs 9, 10, 13 and 14 get a role-specific part; for any other role rolePart
        // stays null.
        switch (roleDBF.GUID)
        {
            case 9:
                rolePart = ResourceManager.Instance.GetPlayer("a042_p1_changearmy", true);
                break;
            case 10:
                rolePart = ResourceManager.Instance.GetPlayer("r010_p1_changearmy", true);
                break;
            case 13:
                rolePart = ResourceManager.Instance.GetPlayer("r013_p1_changearmy", true);
                break;
            case 14:
                rolePart = ResourceManager.Instance.GetPlayer("r014_p1_changearmy", true);
                break;
        }

        ColorAvatar = Avatar.GenerateAvatar(ResourceManager.Instance.GetPlayer("changearmy_b", true),
            ResourceManager.Instance.GetPlayer("changearmy_f", true), hair,
            null,null,null,rolePart, null, null, null, null,armyDBF.isAvatar);
        GameObject obj = new GameObject("Actor");
        ColorAvatar.transform.parent = obj.transform;
        ColorAvatar.transform.localPosition = Vector3.zero;
        ColorAvatar.transform.localScale = Vector3.one;
        ColorAvatar.transform.localRotation = Quaternion.identity;
        ColorAvatar.name = "changearmy_b";
        ColorAvatar = obj;
        ColorAvatar.AddComponent<UnitAnimation>();

        // Only the first renderer found under the actor gets the UV scroller, which moves its
        // texture at 0.8 on both axes.
        Renderer mesh1 = ColorAvatar.GetComponentInChildren<Renderer>();
        if (null != mesh1)
        {
            M_UVScroller_All_Mask scroll = mesh1.gameObject.AddComponent<M_UVScroller_All_Mask>();
            if (scroll)
            {
                scroll.mainTextureVerticalSpeed = 0.8f;
                scroll.mainTextureHorizontalSpeed = 0.8f;
            }
        }

        SetUpdateWhenOffscreen(ColorAvatar);
    }
    /// <summary>
    /// Sets every skinned mesh under obj to keep updating while outside the camera view, so the
    /// actors keep animating there.
    /// </summary>
    void SetUpdateWhenOffscreen(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        SkinnedMeshRenderer[] r = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer s in r)
        {
            s.updateWhenOffscreen = true;
        }
    }
    /// <summary>
    /// Builds the new-look actor from the army's body and parts plus the role image. Unlike the
    /// other two actors it is not wrapped in an "Actor" parent, and only a null role is checked.
    /// </summary>
    public void ChangeNewAvatar(RoleData role)
    {
        if (role == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
            return;
        }

        RoleDBF roleDBF = role.getRole();

        ArmyDBF armyDBF = role.getArmy();
        RoleImageDBF roleImageDBF = role.getRoleImage();
        NewAvatar = Avatar.GenerateAvatar(armyDBF.Body, roleImageDBF.Face, roleImageDBF.Hair, armyDBF.Parts1, armyDBF.Parts2, armyDBF.Parts3,
            roleImageDBF.Parts1, roleImageDBF.Parts2, roleImageDBF.Parts3, string.Empty, string.Empty, armyDBF.isAvatar);
        NewAvatar.AddComponent<UnitAnimation>();

        SetUpdateWhenOffscreen(NewAvatar);
    }

    /// <summary>
    /// Stores the army and fills the labels, compares its stats with the role's, rebuilds the
    /// preview avatar, and then sets the button according to the mode.
    /// </summary>
    private void SetSelectArmy2(int armyID)
    {
        chooseArmyID = armyID;

        SetArmyIntroduction(chooseArmyID);
        uiUnitInfo.CompareTwoArmy(originalRole.roledata, chooseArmyID);
        armyinfostate.DestroyAvator();
        armyinfostate.CreatArmyAvtor(originalRole.roledata.roleGUID, chooseArmyID);
        if (uiStyle == ChangeJobStyle.ChangeJob)
        {
            // ChangeJob mode disables the button when the army is already the role's: armyGUID 3
            // with chooseArmyID 3 is disabled, while chooseArmyID 5 is enabled.
            if (originalRole.roledata.armyGUID == chooseArmyID)
                SetChangeJobBtnState(false);
            else
                SetChangeJobBtnState(true);
        }
        else if (uiStyle == ChangeJobStyle.LearnJob)
        {
            SetChangeJobBtnState(true);
        }
        else if (uiStyle == ChangeJobStyle.Watch)
        {
            SetChangeJobBtnState(false);
            uiChangeJob.ButtonChangeJob.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only stores the ID; nothing refreshes until begin or resume calls SetSelectArmy2.
    /// </summary>
    public void SetChooseArmyID(int armyID)
    {
        chooseArmyID = armyID;
    }

    public void SetOriginalRole(RoleIcon role)
    {
        originalRole = role;
    }

    public RoleIcon GetOriginalRole()
    {
        return originalRole;
    }

    /// <summary>
    /// In Watch mode a click does nothing.
    /// </summary>
    private void OnButtonChangeJobClick3(GameObject go)
    {
        if (uiStyle == ChangeJobStyle.ChangeJob)
        {
            ChangeJob(chooseArmyID);
        }
        else if (uiStyle == ChangeJobStyle.LearnJob)
        {
            // Both handlers join the box's OK event and run in subscription order, so the army is
            // unlocked before ChangeJob commits it.
            OKCancelBoxState okCancelState = gameApplication.GetGameStateByName("OKCancelBoxState") as OKCancelBoxState;
            okCancelState.ClickButtonOK_Int += new OKCancelBoxState.OKCancelCallBack_Int(UnlockArmy);
            okCancelState.ClickButtonOK_Int += new OKCancelBoxState.OKCancelCallBack_Int(ChangeJob);
            gameApplication.PushState("OKCancelBoxState");
        }
    }

    private void OnShowTip(int GUID)
    {
        uiSkillTip.SetSkillTip(GUID);
        uiSkillTip.Show();
    }

    private void OnHideTip()
    {
        uiSkillTip.Hide();
    }

    public void SetUIStyle(ChangeJobStyle style)
    {
        uiStyle = style;
    }

    public List<motionData> GetMotionData()
    {
        return data;
    }

    /// <summary>
    /// Works on the role and page selected in the army tree panel, not on originalRole. If armyID
    /// is not in that page's army list, nothing changes.
    /// </summary>
    private void UnlockArmy(int armyID)
    {
        int SelectPageIndex = uiArmyTree.GetSelectPage();
        //get Role and ArmyTreeDBF
        RoleData roledata = uiArmyTree.GetSelectRole().roledata;
        ArmyTreeDBF ArmyTreeData = roledata.getArmyTree(SelectPageIndex);

        foreach (int val in ArmyTreeData.Armys)
        {
            if (val == armyID)
            {
                // Each membership is checked before adding, so repeating the unlock adds no
                // duplicates. The cost below is still deducted every time this branch runs.
                HashSet<int> m_MyAllArmy = EOA4Application.instance.m_GameDataSystem.GetMyArmys();
                if (!m_MyAllArmy.Contains(val))
                    EOA4Application.instance.m_GameDataSystem.AddToMyArmys(val);
                if (!roledata.unLockArmy.Contains(val))
                    roledata.unLockArmy.Add(val);
                                
                uiArmyTree.SetArmyTreeIcon(SelectPageIndex);

                ArmyDBF dbData = GameDataDB.ArmyDB.GetData(armyID);
                gameApplication.m_GameDataSystem.AddMoney(-dbData.CostMoney);
                armyinfostate.SetRankAndMoney();

                // Switching to ChangeJob means later refreshes enable the button only when the
                // army differs from the role's current one.
                SetUIStyle(ChangeJobStyle.ChangeJob);
                Debug.Log("UnlockArmy armyID = " + armyID + " val+ " + val + " money " + dbData.CostMoney);
                break;
            }
        }
    }

    /// <summary>
    /// Writes chooseArmyID into the role's armyGUID before branching, so non-heroes change too. For
    /// heroes the mode becomes Watch, and the three actors are built and the callbacks detached
    /// before the coroutine starts.
    /// </summary>
    private void ChangeJob(int NewArmyID)
    {
        OKCancelBoxState okCancelState = gameApplication.GetGameStateByName("OKCancelBoxState") as OKCancelBoxState;
        RoleData roledata = originalRole.roledata;
        roledata.armyGUID = chooseArmyID;

        if (roledata.Type == UnitType.Hero)
        {
            SetUIStyle(ChangeJobStyle.Watch);
            ChangeDieAvatar(roledata);
            ChangeColorAvatar(roledata);
            ChangeNewAvatar(roledata);
            RemoveCallBack();
            gameApplication.StartCoroutine(ShowMotion_Finish());
        }
        else
        {
            // Non-heroes get an OK-only box whose message fills string 6182 with the role and army
            // names.
            string text = string.Format(GameDataDB.GetString(6182), roledata.GetRoleName(), roledata.GetArmyName());
            okCancelState.SetBoxType(BoxStyle.OK);
            okCancelState.SetDisplayMsg(text);
            okCancelState.SetButtonOK(GameDataDB.GetString(6057));
            gameApplication.PushState("OKCancelBoxState");
        }
    }

    #endregion
}
