/*
 * Drives the army-tree screen for one selected role, alongside a shared army info panel and a
 * member list. begin looks up the shared panels and the ChangeJobState, creates the tree GUI,
 * shows everything and wires click handlers, and end undoes this. suspend and resume detach and
 * reattach the handlers while another state sits on top. Clicking an army button chooses a
 * ChangeJobState style or an OK box from whether the role owns the army, whether it is unlocked
 * and the role's type. Clicking a member switches the selected role and redraws both panels.
 */
using System;
using GameFramework;
using UnityEngine;
using System.Collections.Generic;

public class ArmyTreeState : EOA4ScenesState
{
    private ArmyInfoState armyinfostate;
    /// <summary>
    /// Receives the chosen army id and the original role just before ChangeJobState is pushed.
    /// </summary>
    private ChangeJobState changeState;
    private UIArmyInfo uiArmyInfo;
    private UIArmyTree uiArmyTree;
    private UIUnitInfo uiUnitInfo;
    private UIMemberList uiMemberList;
    private List<RoleIcon> iconList = new List<RoleIcon>();
    /// <summary>
    /// Written by SetSelectRole. For a pet it holds a newly built icon for the summoned role, not
    /// the icon that was passed in.
    /// </summary>
    private RoleIcon selectRole;
    private Dictionary<int, RoleData> roleList;

    public ArmyTreeState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {


    }

    public override void begin()
    {
        Debug.Log("ArmyTreeState begin");

        base.begin();

        armyinfostate = gameApplication.gameStateService.getState("ArmyInfoState") as ArmyInfoState;
        changeState = gameApplication.gameStateService.getState("ChangeJobState") as ChangeJobState;
        uiArmyInfo = gameApplication.guiManager.GetGUI(UIArmyInfo.GetUIName()) as UIArmyInfo;
        // Only the tree GUI is created here, and end deletes it. The info and member-list GUIs are
        // looked up with an "as" cast, so they must already be registered or the Show calls below
        // fail on null.
        uiArmyTree = gameApplication.guiManager.AddGUI<UIArmyTree>(typeof(UIArmyTree).Name, 0, true);
        uiMemberList = gameApplication.guiManager.GetGUI(UIMemberList.GetUIName()) as UIMemberList;
        uiArmyTree.SetSelectRole(selectRole);
        gameApplication.guiManager.Initialize();
        uiArmyInfo.Show();
        uiArmyTree.Show();
        uiMemberList.Show();
        uiArmyInfo.ButtonClose.gameObject.SetActive(true);
        // Placed after the GUI lookups because AddCallBack reads buttons from all three GUI
        // fields.
        AddCallBack();
        // The army list is loaded first, then the page is picked from the selected role, and only
        // then is the page label refreshed.
        uiArmyTree.GetArmyList();
        uiArmyTree.SetPageBySelectRole();
        uiArmyTree.RefreshPageLabel();
        uiArmyInfo.LabelTitle.text = uiArmyTree.GetTitleStr();

    }

    public override void end()
    {
        Debug.Log("ArmyTreeState End");

        // Runs before the GUI fields are nulled, because RemoveCallBack reads them.
        RemoveCallBack();

        // The tree GUI is deleted, but the info panel is not hidden; only its close button is
        // turned off.
        gameApplication.guiManager.DeleteGUI(typeof(UIArmyTree).Name);
        uiArmyInfo.ButtonClose.gameObject.SetActive(false);
        uiMemberList.Hide();
        uiArmyInfo = null;
        uiArmyTree = null;
        uiUnitInfo = null;
        uiMemberList = null;

    }

    /// <summary>
    /// The tree GUI is kept so resume can show it again. Handlers are removed so clicks on the
    /// shared panels do not reach this state while another state is on top.
    /// </summary>
    public override void suspend()
    {
        RemoveCallBack();
        uiArmyInfo.ButtonClose.gameObject.SetActive(false);

        uiMemberList.Hide();
    }

    public override void resume()
    {
        AddCallBack();
        if (!uiArmyTree.IsVisible())
        {
            uiArmyTree.Show();
        }

        //set army list
        uiArmyTree.GetArmyList();

        // Reapplies the previously selected page, whereas begin and ResetUI recompute the page
        // from the role.
        uiArmyTree.SetPageMark(uiArmyTree.GetSelectPage());
        uiArmyTree.RefreshPageLabel();

        uiArmyInfo.ButtonClose.gameObject.SetActive(true);

        //member list
        if (!uiMemberList.IsVisible())
        {
            uiMemberList.Show();
        }
        uiMemberList.RefreshMemberList();
        uiMemberList.SetArmyTypeIcon();
        uiMemberList.SetSelectMark();
    }

    public override void update()
    {
        base.update();
    }

    /// <summary>
    /// Every += here is matched by a -= in RemoveCallBack. begin and resume add handlers; suspend
    /// and end remove them, so a handler is not attached twice.
    /// </summary>
    private void AddCallBack()
    {
        UIEventListener.Get(uiArmyInfo.ButtonClose.gameObject).onClick += OnButtonCloseClick;
        uiArmyInfo.onCloseButtonClick += OnRightCloseClick;
        for (int i = 0; i < uiArmyTree.PageButtons.Count; ++i)
        {
            UIEventListener.Get(uiArmyTree.PageButtons[i].gameObject).onClick += OnButtonPageClick;
        }
        for (int i = 0; i < uiArmyTree.ArmyButtons.Count; ++i)
        {
            UIEventListener.Get(uiArmyTree.ArmyButtons[i].gameObject).onClick += OnArmyButtonsClick2;
        }
        // Runs oneMemberPage times and indexes ButtonMembers by that count, not by ButtonMembers'
        // own length.
        for (int i = 0; i < uiMemberList.oneMemberPage; ++i)
        {
            UIEventListener.Get(uiMemberList.ButtonMembers[i].gameObject).onClick += OnButtonMemberClick;
        }
        UIEventListener.Get(uiMemberList.ButtonRightArrow.gameObject).onClick += OnRightArrowClick;
        UIEventListener.Get(uiMemberList.ButtonLeftArrow.gameObject).onClick += OnLeftArrowClick;
    }

    private void RemoveCallBack()
    {
        UIEventListener.Get(uiArmyInfo.ButtonClose.gameObject).onClick -= OnButtonCloseClick;
        uiArmyInfo.onCloseButtonClick -= OnRightCloseClick;
        for (int i = 0; i < uiArmyTree.PageButtons.Count; ++i)
        {
            UIEventListener.Get(uiArmyTree.PageButtons[i].gameObject).onClick -= OnButtonPageClick;
        }
        for (int i = 0; i < uiArmyTree.ArmyButtons.Count; ++i)
        {
            UIEventListener.Get(uiArmyTree.ArmyButtons[i].gameObject).onClick -= OnArmyButtonsClick2;
        }
        for (int i = 0; i < uiMemberList.oneMemberPage; ++i)
        {
            UIEventListener.Get(uiMemberList.ButtonMembers[i].gameObject).onClick -= OnButtonMemberClick;
        }
        UIEventListener.Get(uiMemberList.ButtonRightArrow.gameObject).onClick -= OnRightArrowClick;
        UIEventListener.Get(uiMemberList.ButtonLeftArrow.gameObject).onClick -= OnLeftArrowClick;
    }

    /// <summary>
    /// A non-pet role is stored as given. For a pet, the chain is role skill, then summoned role
    /// id, then role data, then RoleDB entry, then RoleImageDB entry, and the result is a new icon
    /// built with AtlasHead and SpriteHead2. If any lookup returns null, the method logs an error
    /// and returns, leaving selectRole unchanged.
    /// </summary>
    public void SetSelectRole(RoleIcon role, bool isPet)
    {
        if (isPet == false)
        {
            selectRole = role;
        }
        else
        {
            SkillDBF skilldata = GameDataDB.SkillDB.GetData(role.roledata.getRole().RoleSkill);

            if (skilldata == null)
            {
                UnityEngine.Debug.LogError("ArmyTreeState Pet SetSelectRole Error");
                return;
            }

            RoleData roledata = gameApplication.m_GameDataSystem.GetRole(skilldata.SummonRoleID);
            if (roledata == null)
            {
                UnityEngine.Debug.LogError("ArmyTreeState Pet GetRole Error");
                return;
            }
            RoleDBF roleDBF = GameDataDB.RoleDB.GetData(roledata.roleGUID);
            if (roleDBF == null)
            {
                UnityEngine.Debug.LogError("ArmyTreeState Pet Get RoleDBF error ");
                return;
            }

            RoleImageDBF roleImageDBF = GameDataDB.RoleImageDB.GetData(roleDBF.RoleImage);
            if (roleImageDBF == null)
            {
                UnityEngine.Debug.LogError("ArmyTreeState Pet Get RoleImageDBF error ");
                return;
            }

            RoleIcon icon = new RoleIcon();
            icon.roledata = roledata;

            icon.AtlasHeadName = roleImageDBF.AtlasHead;
            icon.SpriteHeadName = roleImageDBF.SpriteHead2;
            selectRole = icon;
        }
    }

    /// <summary>
    /// Returns the tree GUI's selection, not the selectRole field. The two differ after
    /// SetSelectRole until uiArmyTree.SetSelectRole is called, as SetSelectButton does.
    /// </summary>
    public RoleIcon GetSelectRole()
    {
        return uiArmyTree.GetSelectRole();
    }

    private void OnButtonCloseClick(GameObject go)
    {
        Debug.Log("OnButtonCloseClick ");
        gameApplication.PopState();
    }

    private void OnRightCloseClick()
    {
        Debug.Log("OnButtonCloseClick ");
        // Pops only while isPlaying is true, whereas OnButtonCloseClick always pops.
        if (isPlaying)
        {
            gameApplication.PopState();
        }           
    }

    private void OnButtonPageClick(GameObject go)
    {
        Debug.Log("OnButtonPageClick ");
        // The page index is read from the UIButton's userData as a boxed int.
        int index = (int)go.GetComponentInChildren<UIButton>().userData;
        uiArmyTree.SetPageMark(index);
    }

    /// <summary>
    /// Each path either shows a message and returns, or sets a job style and pushes ChangeJobState.
    /// jobState comes from the same state lookup that begin stores in changeState.
    /// </summary>
    private void OnArmyButtonsClick2(GameObject go)
    {
        int index = (int)go.GetComponentInChildren<UIButton>().userData;
        int armyId = uiArmyTree.GetArmyIDByBtnIndex(index);
        ENUM_UnlockResult res;
        string msg = string.Empty;
        var okState = gameApplication.gameStateService.getState("OKCancelBoxState") as OKCancelBoxState;
        var jobState = gameApplication.gameStateService.getState("ChangeJobState") as ChangeJobState;
        int page = uiArmyTree.GetSelectPage();
        var roleData = uiArmyTree.GetSelectRole().roledata;
        // The army tree for the current page is used only by the layer lookup below.
        var armyTree = roleData.getArmyTree(page);
        // The role does not own this army. The message depends on the army's layer: layers 1 and 2
        // show fixed string ids, and layer 3 names the ability's army. Any other layer shows
        // nothing. In every case the method returns without pushing a state.
        if (uiArmyTree.IsInMyArmys(armyId) == false)
        {
            int layer = armyTree.LayerOf(armyId);
            switch (layer)
            {
                case 1:
                    gameApplication.PushOkBox(537);
                    break;

                case 2:
                    gameApplication.PushOkBox(538);
                    break;

                case 3:
                    {
                        int abilityId = GameDataDB.ArmyDB.GetData(armyId).ArmyAbility;
                        string armyName = GameDataDB.GetString(GameDataDB.ArmyAbilityDB.GetData(abilityId).ArmyName);
                        string msgAbility = GameDataDB.GetString(539) + "\n" + string.Format(GameDataDB.GetString(540), armyName);
                        gameApplication.PushOkBox((msgAbility));
                    }
                    break;

                default:
                    break;

            }

            return;
        }

        // Unlocked army: a hero gets ChangeJob only when the child and father checks pass and the
        // army is not its current army; otherwise it gets Watch. A pet always gets ChangeJob.
        // Purge logs an error and stops. Any other type leaves the style as it was before.
        if (uiArmyTree.IsInUnlock(armyId))
        {
            if (roleData.Type == UnitType.Hero)
            {
                if (roleData.CheckChildArmy(armyId) && armyId != roleData.armyGUID && roleData.CheckFatherArmy(armyId))
                {
                    jobState.SetUIStyle(ChangeJobStyle.ChangeJob);
                }
                else
                {
                    jobState.SetUIStyle(ChangeJobStyle.Watch);
                }
            }
            else if (roleData.Type == UnitType.Pet)
            {
                jobState.SetUIStyle(ChangeJobStyle.ChangeJob);
            }
            else if (roleData.Type == UnitType.Purge)
            {
                UnityEngine.Debug.LogError(string.Format(
                    "UnitType error {0}", uiArmyTree.GetSelectRole().roledata.Type));
                return;
            }
        }
        else
        {
            // Locked army: a hero gets LearnJob only when both the sibling and father checks pass;
            // otherwise it gets Watch. A pet always gets LearnJob.
            if (roleData.Type == UnitType.Hero)
            {
                if (roleData.CheckSiblingArmy(armyId) && roleData.CheckFatherArmy(armyId))
                {
                    jobState.SetUIStyle(ChangeJobStyle.LearnJob);
                }
                else
                {
                    jobState.SetUIStyle(ChangeJobStyle.Watch);
                }
            }
            else if (roleData.Type == UnitType.Pet)
            {
                jobState.SetUIStyle(ChangeJobStyle.LearnJob);
            }
            else if (roleData.Type == UnitType.Purge)
            {
                UnityEngine.Debug.LogError(string.Format(
                    "UnitType error {0}", uiArmyTree.GetSelectRole().roledata.Type));
                return;
            }

            // The unlock check also fills msg, and msg is shown whether the check passes or fails.
            res = uiArmyTree.CheckUnlockRules(armyId, out msg);

            // On failure okState is set up as an OK-only box. On success it gets OK and cancel
            // buttons and the army id as its int parameter.
            if (res != ENUM_UnlockResult.OK_)
            {
                okState.SetBoxType(BoxStyle.OK);
                okState.SetDisplayMsg(msg);
                okState.SetButtonOK(GameDataDB.GetString(6057));
            }
            else
            {
                okState.SetBoxType(BoxStyle.OK_OR_CANCEL);
                okState.SetDisplayMsg(msg);
                okState.SetButtonOK(GameDataDB.GetString(6057));
                okState.SetButtonCancel(GameDataDB.GetString(6060));
                okState.SetIntPara(armyId);
            }
        }
        // Both the unlocked and locked paths reach this point. The role handed over is the tree's
        // current selection.
        changeState.SetChooseArmyID(armyId);
        changeState.SetOriginalRole(uiArmyTree.GetSelectRole());
        gameApplication.PushState("ChangeJobState");
    }

    private void OnButtonMemberClick(GameObject go)
    {
        UIButton btn = go.GetComponentInChildren<UIButton>();
        int index = (int)btn.userData;
        SetSelectButton(index);
    }

    /// <summary>
    /// Stops when the member list's SetSelectButton returns false. Otherwise the selected member
    /// becomes the role, always treated as a non-pet, and is passed to the tree before ResetUI
    /// redraws.
    /// </summary>
    private void SetSelectButton(int val)
    {
        bool isSelected = uiMemberList.SetSelectButton(val);

        if (isSelected == false)
        {
            return;
        }        

        SetSelectRole(uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex), false);
        uiArmyTree.SetSelectRole(selectRole);
        ResetUI();
        uiMemberList.SetSelectMark();

        uiArmyInfo.LabelTitle.text = uiArmyTree.GetTitleStr();
    }

    /// <summary>
    /// Follows begin's refresh order: load the army list, pick the page from the role, then refresh
    /// the label. This is unlike resume, which keeps the stored page.
    /// </summary>
    private void ResetUI()
    {
        if (!uiArmyTree.IsVisible())
        {
            uiArmyTree.Show();
        }
        //member list
        if (!uiMemberList.IsVisible())
        {
            uiMemberList.Show();
        }
        uiArmyTree.GetArmyList();
        uiArmyTree.SetPageBySelectRole();
        uiArmyTree.RefreshPageLabel();
        uiArmyInfo.ButtonClose.gameObject.SetActive(true);
        uiMemberList.RefreshMemberList();
        uiMemberList.SetArmyTypeIcon();
        
   }

    private void OnRightArrowClick(GameObject go)
    {
        // The page index is changed here before the list is redrawn. CheckNextPageAndSetButton
        // runs after the refresh.
        uiMemberList.pageIndex += 1;
        
        uiMemberList.RefreshMemberList();
        uiMemberList.SetArmyTypeIcon();
        uiMemberList.CheckNextPageAndSetButton();

        Debug.Log("uiMemberList.pageIndex " + uiMemberList.pageIndex);
    }

    private void OnLeftArrowClick(GameObject go)
    {
        // Same steps as the right arrow, stepping the page index back by one.
        uiMemberList.pageIndex -= 1;
        
        uiMemberList.RefreshMemberList();
        uiMemberList.SetArmyTypeIcon();
        uiMemberList.CheckNextPageAndSetButton();

        Debug.Log("uiMemberList.pageIndex " + uiMemberList.pageIndex);
    }

}
