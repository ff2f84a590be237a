/*
 * Army tree panel for one selected role. It has three pages (trees), and each page has eleven army
 * slots. SetSelectRole and then GetArmyList must run first, because they fill armyTreeList and
 * myArmys, which every refresh indexes into. SetPageMark records the page, ticks its toggle and
 * repaints the slots through SetArmyTreeIcon. SetArmyTreeIcon then calls SetBtnStateMark, which
 * runs CheckUnlockRules for each unlearned sibling army. Start tags the buttons with their list
 * index, so GetArmyIDByBtnIndex can turn a clicked slot back into an army ID on the current page.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIArmyTree : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIArmyTree";

    /// <summary>
    /// Owned armies on the page last painted. SetArmyTreeIcon rebuilds this list on every repaint.
    /// </summary>
    List<int> displayArmys = new List<int>();
    public List<UIButton> PageButtons;
    public List<UILabel> PageLabels;
    public List<UISprite> PageCheckMarks; 
    public List<UIButton> ArmyButtons;
    public List<UISprite> SpriteUseMarks;
    public List<UISprite> SpriteArmyIcon;
    public List<UILabel> LabelSpriteArmyNames;
    public List<UISprite> SpriteLock;
    public List<UISprite> SpriteJobRanks;
    public List<UISprite> SpriteCanChanges;
    public List<UISprite> SpriteCanLearns;
    public List<UISprite> SpriteNoUse;

    /// <summary>
    /// Black tint used for slots whose army is not owned or not yet learned.
    /// </summary>
    Color lockColor = new Color(0f, 0f, 0f, 1f);
    Color hoverColor = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    Color pressedColor = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    Color normalColor = new Color(1f, 1f, 1f, 1f);

    RoleIcon selectRole;

    /// <summary>
    /// One tree per page, kept in page order 0 to 2 by GetArmyList.
    /// </summary>
    List<ArmyTreeDBF> armyTreeList = new List<ArmyTreeDBF>();
    /// <summary>
    /// Army IDs the player has. GetArmyList replaces the whole set.
    /// </summary>
    HashSet<int> myArmys = new HashSet<int>();

    /// <summary>
    /// Current page index, 0 to 2. SetPageMark writes it, and the icon painting and button lookups
    /// read it.
    /// </summary>
    private int selectPage;

    UIArmyTree()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public static string GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }
    /// <summary>
    /// userData holds each button's list index, so click handlers can map the clicked button back
    /// to its page or slot.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < PageButtons.Count; i++)
        {
            PageButtons[i].userData = i;
        }
        for (int i = 0; i < ArmyButtons.Count; i++)
        {
            ArmyButtons[i].userData = i;
        }
    }

    public void SetSelectRole(RoleIcon role)
    {
        selectRole = role;
    }

    public RoleIcon GetSelectRole()
    {
        return selectRole;
    }
    /// <summary>
    /// Needs selectRole to be set. Trees are fetched for indices 0 to 2 in order, so
    /// armyTreeList[i] is tree i.
    /// </summary>
    public void GetArmyList()
    {
        armyTreeList.Clear();

        RoleData role = selectRole.roledata;

        for (int i = 0; i < 3; i++)
        {
            armyTreeList.Add(role.getArmyTree(i));
        }

        myArmys = EOA4Application.instance.m_GameDataSystem.GetMyArmys();
        
    }
    public void RefreshPageBtn()
    {

    }
    public void RefreshPageLabel()
    {
        // For each page, the label shows learned/owned. Both counts come from the same army list.
        // For example, 5 owned armies of which 2 are learned shows "2/5".
        int armyTotal;
        int unLockTotal;
        string displayStr = string.Empty;
        RoleData role = selectRole.roledata;
        for (int page = 0; page < 3; page++)
        {
            unLockTotal = 0;
            armyTotal = 0;
            foreach (var item in armyTreeList[page].Armys)
            {
                if (role.unLockArmy.Contains(item))
                {
                    Debug.Log("unLockArmy" + item);
                    unLockTotal++;
                }

                if (myArmys.Contains(item))
                {
                    armyTotal++;
                }
            }
            displayStr = string.Format("{0}/{1}", unLockTotal, armyTotal);

            PageLabels[page].text = displayStr;
        }

        
    }
    public void RefreshPageMark()
    {
        Debug.Log("UIARMYTREE RefreshPageMark()");

        // All toggles are cleared first, so only the stored page ends up ticked.
        ClearPageMark();

        SetPageMark(selectPage);
    }
    public void ClearPageMark()
    {
        // Expects at least three page buttons, each with a UIToggle.
        for (int i = 0; i < 3; i++)
        {
            UIToggle toggle = PageButtons[i].gameObject.GetComponent<UIToggle>();
            toggle.value = false;
        }
        
    }
    public void SetPageMark(int val)
    {
        // The page is stored before repainting, because SetArmyTreeIcon and GetArmyIDByBtnIndex
        // read selectPage.
        selectPage = val;
        Debug.Log("SetPage " + selectPage);
        UIToggle toggle = PageButtons[selectPage].gameObject.GetComponent<UIToggle>();
        toggle.value = true;
        SetArmyTreeIcon(selectPage);
    }

    /// <summary>
    /// Resets every slot to a blank locked state: black tint, hidden use mark, placeholder sprite,
    /// no lock or no-use mark, empty name, and hidden button. SetArmyTreeIcon re-shows only the
    /// slots that hold an army.
    /// </summary>
    void RefreshArmyTreeIcon()
    {
        for (int i = 0; i < ArmyButtons.Count; i++)
        {
            ArmyButtons[i].gameObject.SetActive(true);
            SpriteUseMarks[i].alpha = 0f;
            ArmyButtons[i].hover = lockColor;
            ArmyButtons[i].pressed = lockColor;
            ArmyButtons[i].defaultColor = lockColor;
            Utility.ChangeAtlasSprite(ArmyButtons[i].GetComponent<UISprite>(), "-1", "-1");
            SpriteLock[i].gameObject.SetActive(false);
            LabelSpriteArmyNames[i].text = string.Empty;
            ArmyButtons[i].gameObject.SetActive(false);
            SpriteNoUse[i].gameObject.SetActive(false);
        }
    }

    public void SetArmyTreeIcon(int treePage)
    {
        Debug.Log("SetArmyTreeIcon");

        int armyId;
        RoleImageDBF roleImageDBF;
        string displayStr = string.Empty;
        string arr1 = string.Empty;
        List<int> listlocknum = new List<int>();
        displayArmys.Clear();

        // Clears every slot first, so nothing from the previously shown page remains.
        RefreshArmyTreeIcon();

        // The army icon atlas comes from the role's image record. If that record is missing, the
        // method logs and returns with all slots left hidden.
        roleImageDBF = GameDataDB.RoleImageDB.GetData(selectRole.roledata.getRole().RoleImage);
        if (roleImageDBF == null)
        {
            Debug.LogError(string.Format("armyID {0}:imageDBF null", selectRole.roledata.roleGUID));
            return;
        }
       //設置icon
        for (int index = 0; index <= 10; index++)
        {
            // Slots 0 to 10 are read. An army ID of 0 marks an empty slot, which stays hidden.
            armyId = armyTreeList[treePage].Armys[index];
            if (armyId == 0)
            {
                continue;
            }
            //顯示树里兵種  
            ArmyButtons[index].gameObject.SetActive(true);

            #region 設置 對應職業icon, 職業旁邊的晉升字icon ,  職業名稱 ,  使用中的兵種的使用bg ,  沒learn图标
            //職業icon
            UISprite sprite = ArmyButtons[index].GetComponent<UISprite>();
            // The button's normalSprite is also set to the army ID, so the button keeps that icon
            // through its hover and press states.
            Utility.ChangeAtlasSprite(sprite, roleImageDBF.AtlasArmy, armyId.ToString());
            ArmyButtons[index].normalSprite = armyId.ToString();
            //職業旁邊的晉升字icon
            ArmyDBF army = GameDataDB.ArmyDB.GetData(armyId);
            // The rank star sprite name is built from the army's TroopLv. For example, TroopLv 3
            // gives "RankStar_3".
            string spritename = string.Format("RankStar_{0}", army.TroopLv);
            Utility.ChangeAtlasSprite(SpriteJobRanks[index], "Atlas_CjangeJob01", spritename);
            //職業名稱
            int armyAbilityNum = GameDataDB.ArmyDB.GetData(armyId).ArmyAbility;
            ArmyAbilityDBF armyAbilityDBF = GameDataDB.ArmyAbilityDB.GetData(armyAbilityNum);
            string armyName;
            armyName = GameDataDB.GetString(armyAbilityDBF.ArmyName);
            LabelSpriteArmyNames[index].text = armyName;
            //使用中的兵種的使用bg
            if (myArmys.Contains(armyId))
            {
                // Only owned armies get normal tints, and only when the role has also learned
                // them. The learned army equal to the role's armyGUID also gets the in-use mark.
                displayArmys.Add(armyId);
                if (selectRole.roledata.unLockArmy.Contains(armyId))  //我的兵種，学了
                {
                    //色差
                    ArmyButtons[index].hover = hoverColor;
                    ArmyButtons[index].pressed = pressedColor;
                    ArmyButtons[index].defaultColor = normalColor;
                    if (armyId == selectRole.roledata.armyGUID)
                    {
                        string str = string.Format("armyID is {0} armyGUID is {1} buttonIndex is {2}",armyId,selectRole.roledata.armyGUID,ArmyButtons[index].userData);
                        Debug.Log(str);
                        SpriteUseMarks[index].alpha = 1f;
                    }
                }
                else   //我的兵種，沒学，总之這些都是显示正常，照级别顺序显示
                {
                   
                }

                //判断不选显示
                if (GetSelectRole().roledata.CheckUnChooseArmy(armyId))
                {
                    // Shows the no-use mark when the role's CheckUnChooseArmy reports this army.
                    SpriteNoUse[index].gameObject.SetActive(true);
                }
            }
            //沒有learn标志
            else if (!myArmys.Contains(armyId))
            {
                // An army that is not owned keeps the black tint, shows the lock sprite, and is
                // collected for the log line below.
                SpriteLock[index].gameObject.SetActive(true);  // 我沒有当前兵种的标志
                listlocknum.Add(armyId);
            }
            else
            {
                //我沒有当前兵种，修改icon顺序
                listlocknum.Add(armyId);
                continue;
            }

            #endregion
        }
        //設置對應的狀態icon
        SetBtnStateMark(selectRole.roledata, treePage);

        Debug.Log("displayArmys count " + displayArmys.Count);
        // Builds a space-separated list of unowned IDs, used only for the debug log.
        foreach (int locknum in listlocknum)
        {
            arr1 += locknum.ToString();
            arr1 += "  ";
        }

        displayStr = string.Format("{0} don't in myArmys", arr1);
        Debug.Log(displayStr);
    }
    
    /// <summary>
    /// Stores the role and selects the page whose tree contains the role's current armyGUID.
    /// armyTreeList is not reloaded here, so GetArmyList must already hold this role's trees. If
    /// the ID appears on several pages, SetPageMark runs for each match and the last page wins.
    /// </summary>
    public void SetPageBySelectRole(RoleIcon role)
    {
        selectRole = role;
        RoleData selectRoleData = selectRole.roledata;
        string str = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 11; j++)
            {
                if (armyTreeList[i].Armys[j] == selectRoleData.armyGUID)
                {
                    SetPageMark(i);
                    str = string.Format("treePage {0}+ armyGUID {1}+roledata {2}", i, selectRoleData.armyGUID, selectRoleData.roleGUID);
                    Debug.Log(str);
                }
            }
        }

        // str is only filled on a match, so an empty str means the current army is in none of the
        // three trees.
        if (str.Length == 0)
        {
            Debug.LogError("角色的兵種樹內沒有當前使用的職業");
        }
    }

    /// <summary>
    /// Same search as the overload above, but it uses the role that is already stored.
    /// </summary>
    public void SetPageBySelectRole()
    {
        string str = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 11; j++)
            {
                if (armyTreeList[i].Armys[j] == selectRole.roledata.armyGUID)
                {
                    SetPageMark(i);
                    str = string.Format("treePage {0}+ armyGUID {1}+selectRole.roledata {2}", i, selectRole.roledata.armyGUID, selectRole.roledata.roleGUID);
                    Debug.Log(str);
                }
            }
        }

        if (str.Length == 0)
        {
            Debug.LogError("角色的兵種樹內沒有當前使用的職業");
        }
    }
    
    /// <summary>
    /// index is the slot index from the button's userData. An empty slot returns 0.
    /// </summary>
    public int GetArmyIDByBtnIndex(int index)
    {
        return armyTreeList[selectPage].Armys[index];
    }

    public int GetSelectPage()
    {
        return selectPage;
    }

    /// <summary>
    /// Builds a multi-line requirement message and ORs a flag into the result for each unmet rule:
    /// troop level, money, parent army learned, and army owned. Each failed line is wrapped in
    /// strings 6175 and 6176. If every rule passes, the result stays Success.
    /// </summary>
    public ENUM_UnlockResult CheckUnlockRules(int armyID, out string messageString)
    {
        string displayStr = string.Empty;
        ENUM_UnlockResult result = ENUM_UnlockResult.Success;
        ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(armyID);

        displayStr += String.Format("{0}\n", GameDataDB.GetString(6173));
        displayStr += GameDataDB.GetString(6174);

        //軍團等級
        int troopLv;
        troopLv = EOA4Application.instance.m_GameDataSystem.GetTroop();
        TroopDBF troopDBF = GameDataDB.TroopDB.GetData(armyDBF.TroopLv);
        string troopLvStr = GameDataDB.GetString(troopDBF.TroopNameID);
        // Fails when the player's troop level is below the army's. For example, troop level 2
        // against a required level of 3 adds Error_Troop.
        if (troopLv < armyDBF.TroopLv)
        {
            displayStr += String.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), troopLvStr, GameDataDB.GetString(6176));
            result |= ENUM_UnlockResult.Error_Troop;
        }
        else
        {
            displayStr += String.Format("{0}\n", troopLvStr);
        }
        displayStr += GameDataDB.GetString(6177);
        //金錢
        if (EOA4Application.instance.m_GameDataSystem.GetMoney() < armyDBF.CostMoney)
        {
            displayStr += String.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), armyDBF.CostMoney, GameDataDB.GetString(6176));
            result |= ENUM_UnlockResult.Error_Money;
        }
        else
        {
            displayStr += String.Format("{0}\n", armyDBF.CostMoney);
        }

        //兵種相關
        ArmyDBF fatherArmy = GameDataDB.ArmyDB.GetData(armyDBF.NeedArmy);
        // When NeedArmy resolves to an army record, that parent must be in the role's unLockArmy.
        // Otherwise the role's CheckFatherArmy decides, and that path adds no text.
        if (fatherArmy != null)
        {
            ArmyAbilityDBF dbf = fatherArmy.GetArmyAbilityDBF();

            // 顯示父節點
            displayStr += GameDataDB.GetString(6180);
            if (!selectRole.roledata.unLockArmy.Contains(fatherArmy.GUID))
            {
                displayStr += String.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), GameDataDB.GetString(dbf.ArmyName), GameDataDB.GetString(6176));
                result |= ENUM_UnlockResult.Error_Army;
            }
            else
            {
                displayStr += String.Format("{0}\n", GameDataDB.GetString(dbf.ArmyName));
            }
        }
        else
        {
            if (!selectRole.roledata.CheckFatherArmy(armyID))
            {
                result |= ENUM_UnlockResult.Error_Army;
            }
        }

        if (!myArmys.Contains(armyID))
        {
            displayStr += String.Format("{0}{1}{2}\n", GameDataDB.GetString(6175), GameDataDB.GetString(6178), GameDataDB.GetString(6176));
            result |= ENUM_UnlockResult.Error_NotUnlock;
        }

        // Each case compares the whole combined result, so a case is taken only when the result
        // equals that single value. Any other value, Error_NotUnlock included, uses the default
        // text.
        if (result != ENUM_UnlockResult.Success)
        {
            switch (result)
            {
                case ENUM_UnlockResult.Error_Troop:
                    displayStr += GameDataDB.GetString(6170);
                    break;
                case ENUM_UnlockResult.Error_Money:
                    displayStr += GameDataDB.GetString(6171);
                    break;
                case ENUM_UnlockResult.Error_Army:
                    displayStr += String.Format("{0}{1}{2}", GameDataDB.GetString(6175), GameDataDB.GetString(6181), GameDataDB.GetString(6176));
                    break;
                default:
                    displayStr += GameDataDB.GetString(6172);
                    break;
            }
        }
        else
        {
            displayStr += GameDataDB.GetString(6169);
        }

        messageString = displayStr;

        return result;
    }

    public bool IsInMyArmys(int armyID)
    {

        if (myArmys.Contains(armyID))
        {
           return true;
        }
        return false;
    }

    public bool IsInUnlock(int armyID)
    {
        if (selectRole.roledata.unLockArmy.Contains(armyID))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// The title is the role's name followed by string 6179, the same text that GetTitleStr
    /// returns.
    /// </summary>
    public void SetTitle()
    {
        string displayStr = string.Empty;

        displayStr += GameDataDB.GetString(selectRole.roledata.getRole().RoleName);
        displayStr += GameDataDB.GetString(6179);

        LabelTitle.text = displayStr;
    }

    public string GetTitleStr()
    {
        string displayStr = string.Empty;

        displayStr += GameDataDB.GetString(selectRole.roledata.getRole().RoleName);
        displayStr += GameDataDB.GetString(6179);

        return displayStr;
    }

    public void ClearSpriteCanChanges()
    {
        for (int i = 0; i < SpriteCanChanges.Count; i++)
        {
            SpriteCanChanges[i].gameObject.SetActive(false);
        }
    }
    public void ClearSpriteCanLearns()
    {
        for (int i = 0; i < SpriteCanLearns.Count; i++)
        {
            SpriteCanLearns[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears both mark sets, then checks each slot holding a positive army ID. A learned army gets
    /// the can-change mark when the role's CheckChildArmy passes. An unlearned army that passes
    /// CheckSiblingArmy gets the can-learn mark if its unlock rules allow it.
    /// </summary>
    public void SetBtnStateMark(RoleData role,int page)
    {
        ClearSpriteCanChanges();
        ClearSpriteCanLearns();

        int armyId;
        string displayStr;
        ENUM_UnlockResult result;

        for (int i = 0; i < armyTreeList[page].Armys.Length; i++)
        {
            armyId = armyTreeList[page].Armys[i];
            if (armyId <= 0)
            {
                continue;
            }
            if (role.unLockArmy.Contains(armyId))
            {
                //兵種是否可切換true
                if (role.CheckChildArmy(armyId))
                {
                    SpriteCanChanges[i].gameObject.SetActive(true);
                    Debug.Log(string.Format("當前可用職業 {0}", armyId));
                }
            }
            else
            {
                //兵種是否可學習true
                if (role.CheckSiblingArmy(armyId))
                {
                    result = CheckUnlockRules(armyId, out displayStr); 
                   // 因為錢不到，無法進階的兵種也不會顯示， 所以禁掉這個判断
                    if (result == ENUM_UnlockResult.Success || result == ENUM_UnlockResult.Error_Money )
                    {
                        SpriteCanLearns[i].gameObject.SetActive(true);
                        Debug.Log(string.Format("當前可進階職業 {0}", armyId));
                    }
                }
            }
        }

    }
}
