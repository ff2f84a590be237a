/*
 * Shows the roster of roles that can be sent into a stage and keeps the selection in the stage
 * system's lists. Show reads the chosen list, the role pool, the ignore and forced sets and the
 * cap from m_StageSystem. LoadRoleListData then builds the ordered set of roles to display,
 * GenerateToggles clones one toggle per role, and SetAllToggleData writes each role's name, level,
 * pictures and checked state into them. Clicks go through OnToggleMouseClick, which adds or
 * removes a role unless it is forced or the cap is reached, then redraws every toggle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRoleList : CommonBackgroundGUI
{
    #region Variable

    private const string GUI_ROLELIST_NAME = "UIRoleList";

    public UIToggle toggle;
    public UIScrollView ScrollView;
    public UIGrid Grid;
    public UIButton ok;
    public UILabel title;
    public UILabel count;
    public UILabel okLB;                 // 就緒按鈕上的文字 
    public List<UIToggleObject> toggleList;

    /// <summary>
    /// Chosen role GUIDs. Forced roles are appended when loading, and its count is compared with
    /// m_maxChooseCount for the cap.
    /// </summary>
    private List<int> m_chooseList;
    private Dictionary<int, RoleAbility> m_roleAbilitys;
    /// <summary>
    /// Roles actually listed, keyed by GUID. Toggle indexes follow the order in which its Values
    /// enumerate.
    /// </summary>
    private Dictionary<int, RoleAbility> m_showRoleAbilitys;
    private HashSet<int> m_ignoreGUID;
    private HashSet<int> m_forceChooseGUID;
    private int m_maxChooseCount;
    #endregion

    #region Property - Get / Set 屬性存取

    #endregion

    #region Unity Fun - Unity 內建程式

    #endregion

    #region UIRoleList Fun - 類別相關程式

    /// <summary>
    /// Both collections are created here because LoadRoleListData and GenerateToggles only clear
    /// them.
    /// </summary>
    private UIRoleList() : base(GUI_ROLELIST_NAME)
    {
        m_showRoleAbilitys = new Dictionary<int, RoleAbility>();
        toggleList = new List<UIToggleObject>();
    }
    
    public override void Initialize()
    {
        base.Initialize();
        okLB.text = GameDataDB.GetString(2010); //就緒
    }

    public override void Show()
    {
        base.Show();
        m_chooseList = EOA4Application.instance.m_StageSystem.chooseGUID;
        m_roleAbilitys = EOA4Application.instance.m_StageSystem.tempRoleList;
        m_ignoreGUID = EOA4Application.instance.m_StageSystem.ignoreGUID;
        m_forceChooseGUID = EOA4Application.instance.m_StageSystem.forceChooseGUID;
        m_maxChooseCount = EOA4Application.instance.m_StageSystem.maxChooseCount;

        LoadRoleListData();
        // StartCoroutine runs GenerateToggles up to its first yield at once. The toggles therefore
        // exist before SetAllToggleData fills them; only the bounds refresh waits a frame.
        StartCoroutine(GenerateToggles());
        SetAllToggleData();

        // The scroll bounds and position are refreshed again half a second later, once the grid
        // has laid out the new children.
        StartCoroutine(DelayRefreshScrollView());
    }

    private bool isForceChoose(int GUID)
    {
        return m_forceChooseGUID.Contains(GUID);
    }

    private bool isIgnoreGUID(int GUID)
    {
        return m_ignoreGUID.Contains(GUID);
    }

    private bool isFullSelectCount()
    {
        // The list counts as full when the chosen count meets or exceeds the cap, so a cap of 0 is
        // always full.
        return m_chooseList.Count >= m_maxChooseCount;
    }

    private IEnumerator GenerateToggles()
    {
        // One toggle is cloned per shown role, so a toggle's list index equals its role's position
        // in m_showRoleAbilitys.
        toggleList.Clear();

        for (int i = 0; i < m_showRoleAbilitys.Count; i++)
        {
            #region instantiate GameObject

            UIToggleObject toggleData = new UIToggleObject();
            GameObject go = NGUITools.AddChild(Grid.gameObject, toggle.gameObject);
            Grid.AddChild(go.transform);              // 需要把新生成的 GameObject加入 UIGrid 裡面list才會被排列
            UIToggle uiToggle = go.GetComponent<UIToggle>();
            toggleData.SetData(uiToggle);
            toggleList.Add(toggleData);
            #endregion
        }
        yield return null;
        ScrollView.InvalidateBounds();
    }

    private void LoadRoleListData()
    {
        m_showRoleAbilitys.Clear();
        //先加載進隊伍裡的
        foreach (int key in m_forceChooseGUID)
        {
            if (!m_showRoleAbilitys.ContainsKey(key))
            {
                if (m_roleAbilitys.ContainsKey(key))
                {
                    m_showRoleAbilitys.Add(key, m_roleAbilitys[key]);
                }
                else
                {
                    m_showRoleAbilitys.Add(key,
                        EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(key));
                }
                
            }
            if (!m_chooseList.Contains(key))
            {
                m_chooseList.Add(key);
            }
        }

        //加載名冊上的player
        foreach (int GUID in m_roleAbilitys.Keys)
        {
            if (!isIgnoreGUID(GUID) && !m_roleAbilitys[GUID].IsPet())
            {
                if (m_showRoleAbilitys.ContainsKey(GUID))
                {
                    continue;
                }
                m_showRoleAbilitys.Add(GUID, m_roleAbilitys[GUID]);
            } 
        }
    }

    private void SetAllToggleData()
    {
        int index = 0;
        foreach (RoleAbility ability in m_showRoleAbilitys.Values)
        {
            if (index < m_showRoleAbilitys.Count)
            {
                toggleList[index].GUID = ability.Role.roleGUID;
                // userData stores the index into toggleList that the click and hover handlers read
                // back.
                toggleList[index].m_main.userData = index;
                toggleList[index].m_content.text = GameDataDB.GetRoleName(ability.Role.roleGUID);
                toggleList[index].m_content.SetDirty();
                toggleList[index].m_lv.text = "Lv " + ability.Role.Lv;
                toggleList[index].m_lv.SetDirty();
                RoleDBF roleDbf = GameDataDB.RoleDB.GetData(ability.Role.roleGUID);
                // A missing role row clears the portrait instead of looking up an image.
                if (roleDbf == null)
                {
                    Utility.ChangeAtlasSprite(toggleList[index].m_picture, null, null);
                }
                else
                {
                    RoleImageDBF roleImageData = GameDataDB.RoleImageDB.GetData(roleDbf.RoleImage);
                    Utility.ChangeAtlasSprite(toggleList[index].m_picture,
                        roleImageData.AtlasHead, roleImageData.SpriteHead2);
                }
                ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(ability.Role.armyGUID);
                Utility.ChangeAtlasSprite(toggleList[index].m_armyPic, armyDBF.ArmyIconID);

                // The checked state comes from m_chooseList. Forced roles get string 5003 and the
                // constraint checkmark, and other chosen roles get 5002 and the plain checkmark.
                // Unchecked toggles keep whatever m_fight text they had.
                toggleList[index].m_main.value = m_chooseList.Contains(ability.Role.roleGUID);
                if (toggleList[index].m_main.value)
                {
                    if (m_forceChooseGUID.Contains(ability.Role.roleGUID))
                    {
                        toggleList[index].m_fight.text = GameDataDB.GetString(5003);
                        toggleList[index].m_checkmark.spriteName = "BattleChaSetSelectComment(Constraint)";
                    }
                    else
                    {
                        toggleList[index].m_fight.text = GameDataDB.GetString(5002);
                        toggleList[index].m_checkmark.spriteName = "BattleChaSetSelectComment";
                    }
                    toggleList[index].m_fight.SetDirty();
                }
                
                toggleList[index].m_main.gameObject.SetActive(true);
                index++;
            }
        }
        LabelTitle.text = GameDataDB.GetString(5005);
        title.text = GameDataDB.GetString(5004);
        // For example, 3 chosen with a cap of 5 shows "3/5".
        count.text = m_chooseList.Count + "/" + m_maxChooseCount;

        // At the cap, every unchosen role gets its mask shown. Masks are hidden again only in
        // OnToggleMouseClick, when a role is removed.
        if (isFullSelectCount())
        {
            foreach (int GUID in m_showRoleAbilitys.Keys)
            {
                if (!m_chooseList.Contains(GUID))
                {
                    Debug.Log("open Mask:" + GUID);
                    // Every shown GUID had a toggle made for it, so a toggle is found here.
                    GetToggleByGUID(GUID).m_Mask.SetActive(true);
                }
            }
        }

    }

    public RoleAbility OnToggleMouseClick(GameObject go)
    {
        UIToggle uiToggle = go.GetComponent<UIToggle>();
        // The index stored by SetAllToggleData maps the clicked toggle back to its role.
        int index = (int)uiToggle.userData;
        // Forced roles are never removed. Clicking one only logs a warning and redraws.
        if (!isForceChoose(toggleList[index].GUID))
        {
            if (m_chooseList.Contains(toggleList[index].GUID))
            {
                // Removing a role drops the count below the cap, so every mask is hidden.
                // SetAllToggleData below re-shows them only if the list is still full.
                m_chooseList.Remove(toggleList[index].GUID);
                foreach (UIToggleObject obj in toggleList)
                {
                    obj.m_Mask.SetActive(false);
                }
            }
            else
            {
                if (!isFullSelectCount())
                {
                    m_chooseList.Add(toggleList[index].GUID);
                    RoleDBF roleDB = GameDataDB.RoleDB.GetData(toggleList[index].GUID);
                    // Each lookup depends on the one before: no role row means no BattleOS lookup,
                    // and no BattleOS row means no clip. A missing entry simply plays nothing.
                    BattleOSDBF battleOSDBF =
                               null == roleDB ? null : GameDataDB.BattleOSDB.GetData(roleDB.BattleOs);
                    AudioClip clip = null == battleOSDBF ? null : ResourceManager.Instance.GetOS(battleOSDBF.Fight, true);

                    if (clip != null)
                    {
                        MusicControlSystem.PlaySound(clip, Channel.CHANNEL_OS);
                    }
                }
                else
                {
                    // At the cap the add is refused, so the toggle's own check is undone.
                    uiToggle.value = false;
                }
            }
        }
        else
        {
            Debug.LogWarning("GUID=[" + toggleList[index].GUID +"] 強制選取角色!");
        }
        // Redrawing reapplies checked states and shows the masks if this add reached the cap.
        SetAllToggleData();
        return m_showRoleAbilitys[toggleList[index].GUID];
    }

    public RoleAbility onToggleMouseHover(GameObject go)
    {
            UIToggle uiToggle = go.GetComponent<UIToggle>();
            int index = (int)uiToggle.userData;
            // Same index lookup as a click, but the selection is left unchanged.
            return m_showRoleAbilitys[toggleList[index].GUID];
    }

    public bool OnEventClick(GameObject go)
    {
        // False when nothing is chosen, true for one or more.
        if (m_chooseList.Count <= 0)
        {
            return false;
        } 

        return true;
    }

    public RoleAbility GetRoleAbility(int index)
    {
        return m_showRoleAbilitys[toggleList[index].GUID];
    }

    public void SetLockRoleList(int index)
    {
        // Every toggle is reset to the _N sprite first, so only the toggle at the given index
        // keeps the _H highlight. The index must be within toggleList.
        foreach (UIToggleObject obj in toggleList)
        {
            UIButton bt = obj.m_main.gameObject.GetComponent<UIButton>();
            bt.normalSprite = "BattleChaSetSelect_N";
        }
        UIButton lockBt = toggleList[index].m_main.gameObject.GetComponent<UIButton>();
        lockBt.normalSprite = "BattleChaSetSelect_H";
    }

    private IEnumerator DelayRefreshScrollView()
    {
        yield return new WaitForSeconds(0.5f);
        ScrollView.InvalidateBounds();
        ScrollView.UpdatePosition();
    }

    public UIToggleObject GetToggleByGUID(int GUID)
    {
        // Linear search; returns the first match, or null.
        for (int i = 0; i < toggleList.Count; i++)
        {
            if (toggleList[i].GUID == GUID)
            {
                return toggleList[i];
            }
        }
        return null;
    }
    #endregion
}
