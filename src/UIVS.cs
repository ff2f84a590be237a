/*
 * Drives the two-sided battle comparison panel. setUnits, or one of the one-sided setters, stores
 * a left and right UnitTB and fills that side's portrait, class icon, names, level and stat labels
 * from the game data tables. Each stat is coloured by comparing it with a freshly built
 * RoleAbility for the same role, army and level. Update then reads both stored units every frame
 * and refreshes their HP/MP text and sliders, starting a fading ghost-bar coroutine whenever a
 * ratio changes. The hit panel shows the hit value by default and reveals the counter value only
 * when SetCounterInfo or ShowCounterInfo is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIVS : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIVS";
    private UIVS() : base(GUI_SMARTOBJECT_NAME) { }
    /// <summary>
    /// Assigned in Awake and read by the static SetCounterInfo, so that call works only after an
    /// instance has woken; a later instance overwrites an earlier one.
    /// </summary>
    private static UIVS instance;
    void Awake()
    {
        instance = this;
    }
    #region -- 基本資訊 --
    public UIPanel uiBase_L;
    public UISprite picture_L;      //頭像
    public UILabel army_L;          //兵種
    public UILabel roleName_L;      //角色名稱
    public UILabel lv_L;            //等級
    public UILabel hp_L;            //血量
    public UILabel mp_L;            //魔量
    public UILabel atk_L;           //攻擊
    public UILabel hit_L;           //命中
    public UILabel heal_L;          //治療
    public UILabel ave_L;           //迴避

    public UILabel hpValue_L;
    public UILabel mpValue_L;

    public UISlider progessHP_L;
    public UISlider progessMP_L;
    public UISprite SpriteJobPicL;
    #endregion

    #region -- 基本資訊 --
    public UIPanel uiBase_R;
    public UISprite picture_R;      //頭像
    public UILabel army_R;          //兵種
    public UILabel roleName_R;      //角色名稱
    public UILabel lv_R;            //等級
    public UILabel hp_R;            //血量
    public UILabel mp_R;            //魔量
    public UILabel atk_R;           //攻擊
    public UILabel hit_R;           //命中
    public UILabel heal_R;          //治療
    public UILabel ave_R;           //迴避


    public UILabel hpValue_R;
    public UILabel mpValue_R;

    public UISlider progessHP_R;
    public UISlider progessMP_R;
    public UISprite SpriteJobPicR;
    #endregion
    #region -- HitInfo --
    public UISprite uiHitInfo;
    public UIPanel uiHitValue;
    public UILabel hitValue;
    public UIPanel uiHitBackValue;
    public UILabel hitBackValue;
    #endregion

    /// <summary>
    /// Kept between calls. Update refreshes HP/MP for whichever of these is non-null, and
    /// setUnitBase_L/R read them directly, so they must be assigned before those run.
    /// </summary>
    UnitTB leftUnit;
    UnitTB rightUnit;

    public UISprite SpriteHitSkillIcon;
    public UISprite SpriteHitBackSkillIcon;

    /// <summary>
    /// Starts with both side panels and the hit panel inactive; the setters switch them on.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        uiBase_L.gameObject.SetActive(false);
        uiBase_R.gameObject.SetActive(false);
        uiHitInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Null input logs an error and leaves the previously stored left unit and its display as they
    /// were.
    /// </summary>
    public void setLeftUnits(UnitTB leftSide)
    {
        if (leftSide == null)
        {
            Debug.LogError("UIVS->空單位!!");
            return;
        }
        this.leftUnit = leftSide;

        setUnitBase_L();
    }

    public void setRightUnits(UnitTB rightSide)
    {
        if (rightSide == null)
        {
            Debug.LogError("UIVS->空單位!!");
            return;
        }
        this.rightUnit = rightSide;

        setUnitBase_R();
    }

    /// <summary>
    /// Both units are checked before either is stored, so one null argument leaves both sides
    /// unchanged; only this setter also opens the hit panel.
    /// </summary>
    public void setUnits(UnitTB leftSide, UnitTB rightSide)
    {
        if (leftSide == null || rightSide == null)
        {
            Debug.LogError("UIVS->空單位!!");
            return;
        }
        this.leftUnit = leftSide;
        this.rightUnit = rightSide;

        setUnitBase_L();
        setUnitBase_R();
        setHitInfo();
    }
    private void setUnitBase_L()
    {
        uiBase_L.gameObject.SetActive(true);
        // The HP and MP captions come from the string table by ID; the numbers themselves are
        // written by SetLeftHPMP.
        this.hp_L.text = GameDataDB.GetString(5020);
        this.mp_L.text = GameDataDB.GetString(5021);

        // Chain of lookups: the role's army GUID gives the ArmyDBF, whose ArmyAbility ID gives the
        // class name record; the role image gives the head sprite; the army type's LargeIcon goes
        // through the texture table to the class icon atlas and sprite.
        ArmyDBF dbfArmy = GameDataDB.ArmyDB.GetData(leftUnit.ability.Role.armyGUID);
        ArmyAbilityDBF dbfAbility = GameDataDB.ArmyAbilityDB.GetData(dbfArmy.ArmyAbility);
        RoleDBF dbfRole = leftUnit.ability.Role.getRole();
        RoleImageDBF dbfImg = GameDataDB.RoleImageDB.GetData(dbfRole.RoleImage);
        ArmyTypeDBF dbfType = leftUnit.ability.Role.getArmyType();
        TextureManagerDBF ManagerDBF = GameDataDB.TextureManagerDB.GetData(dbfType.LargeIcon);
        Utility.ChangeAtlasSprite(this.SpriteJobPicL, ManagerDBF.AtlasName, ManagerDBF.TextureName);
        Utility.ChangeAtlasSprite(this.picture_L, dbfImg.AtlasHead, dbfImg.SpriteHead2);
        this.army_L.text = GameDataDB.GetString(dbfAbility.ArmyName);
        this.roleName_L.text = GameDataDB.GetString(dbfRole.RoleName);
        this.lv_L.text = (this.leftUnit.ability.Role.Lv).ToString();

        this.atk_L.text = (leftUnit.ability.ATK).ToString();
        this.hit_L.text = (leftUnit.ability.Hit).ToString();
        this.heal_L.text = (leftUnit.ability.Heal).ToString();
        this.ave_L.text = (leftUnit.ability.AVE).ToString();


        // Passing false sets the sliders straight to the current ratios, so showing a new unit
        // plays no drain animation; Update animates later changes.
        SetLeftHPMP(false);


        // Builds an ability for the same role, army and level as the reference; the label order
        // atk, heal, hit, ave must match the case order in CompareTwoArmy.
        RoleAbility OldAbility = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(leftUnit.ability.Role.roleGUID, leftUnit.ability.Role.armyGUID, leftUnit.ability.Role.Lv);       
        CompareTwoArmy(OldAbility, leftUnit.ability, new UILabel[] { atk_L,heal_L,hit_L,ave_L });

    }

    /// <summary>
    /// Colours each label by one stat chosen by its array index: 0 ATK, 1 Heal, 2 Hit, 3 AVE. A
    /// current value above the reference turns green, below turns red, equal stays white; e.g.
    /// reference ATK 50 and current 60 gives green. Labels past index 3 are only reset to white.
    /// </summary>
    public void CompareTwoArmy(RoleAbility oldAbility,RoleAbility newAbility,UILabel[] allLabel)
    {
        // Reset first so a stat that is now equal does not keep the colour left by the previous
        // unit.
        foreach (var item in allLabel)
        {
            item.color = Color.white;
        }

        for (int i = 0; i < allLabel.Length; i++)
        {
            UILabel label = allLabel[i];
            switch (i)
            {
                case 0:
                        if (oldAbility.ATK > newAbility.ATK)
                        {
                            label.color = Color.red;
                        }
                        if(oldAbility.ATK < newAbility.ATK)
                        {
                            label.color = Color.green;
                        }
                    break;
                case 1:
                        if (oldAbility.Heal > newAbility.Heal)
                        {
                            label.color = Color.red;
                        }
                        if (oldAbility.Heal < newAbility.Heal)
                        {
                            label.color = Color.green;
                        }
                    break;
                case 2:
                        if (oldAbility.Hit > newAbility.Hit)
                        {
                            label.color = Color.red;
                        }
                        if (oldAbility.Hit < newAbility.Hit)
                        {
                            label.color = Color.green;
                        }
                    break;
                case 3:
                        if (oldAbility.AVE > newAbility.AVE)
                        {
                            label.color = Color.red;
                        }
                        if (oldAbility.AVE < newAbility.AVE)
                        {
                            label.color = Color.green;
                        }
                    break;
            }
        }
        
    }

    /// <summary>
    /// Same lookups and order as setUnitBase_L, applied to rightUnit and the right-hand labels.
    /// </summary>
    private void setUnitBase_R()
    {
        uiBase_R.gameObject.SetActive(true);

        this.hp_R.text = GameDataDB.GetString(5020);
        this.mp_R.text = GameDataDB.GetString(5021);


        ArmyDBF dbfArmy = GameDataDB.ArmyDB.GetData(rightUnit.ability.Role.armyGUID);
        ArmyAbilityDBF dbfAbility = GameDataDB.ArmyAbilityDB.GetData(dbfArmy.ArmyAbility);
        RoleDBF dbfRole = rightUnit.ability.Role.getRole();
        RoleImageDBF dbfImg = GameDataDB.RoleImageDB.GetData(dbfRole.RoleImage);
        ArmyTypeDBF dbfType = rightUnit.ability.Role.getArmyType();
        TextureManagerDBF ManagerDBF = GameDataDB.TextureManagerDB.GetData(dbfType.LargeIcon);
        Utility.ChangeAtlasSprite(this.SpriteJobPicR, ManagerDBF.AtlasName, ManagerDBF.TextureName);
        Utility.ChangeAtlasSprite(this.picture_R, dbfImg.AtlasHead, dbfImg.SpriteHead2);
        this.army_R.text = GameDataDB.GetString(dbfAbility.ArmyName);
        this.roleName_R.text = GameDataDB.GetString(dbfRole.RoleName);
        this.lv_R.text = rightUnit.ability.Role.Lv.ToString();

        this.atk_R.text = (this.rightUnit.ability.ATK).ToString();
        this.hit_R.text = (this.rightUnit.ability.Hit).ToString();
        this.heal_R.text = (this.rightUnit.ability.Heal).ToString();
        this.ave_R.text = (this.rightUnit.ability.AVE).ToString();


        SetRightHPMP(false);


        RoleAbility OldAbility = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(rightUnit.ability.Role.roleGUID, rightUnit.ability.Role.armyGUID, rightUnit.ability.Role.Lv);
        CompareTwoArmy(OldAbility, rightUnit.ability, new UILabel[] { atk_R, heal_R, hit_R, ave_R });
    }
    /// <summary>
    /// The counter value starts hidden for each new pair until SetCounterInfo or ShowCounterInfo
    /// reveals it.
    /// </summary>
    private void setHitInfo()
    {
        uiHitInfo.gameObject.SetActive(true);
        uiHitValue.gameObject.SetActive(true);
        uiHitBackValue.gameObject.SetActive(false);
    }


    /// <summary>
    ///  敵方反擊，顯示hitbackvalue
    /// </summary>
    public static void SetCounterInfo()
    {
        // Goes through the static instance, so callers without a UIVS reference can show the
        // counter value.
        instance.uiHitBackValue.gameObject.SetActive(true);
    }

 

    /// <summary>
    /// Instance form of SetCounterInfo with the same effect.
    /// </summary>
    public void ShowCounterInfo()
    {
        uiHitBackValue.gameObject.SetActive(true);

    }


    /// <summary>
    /// Deactivates all three panels before the base Hide runs.
    /// </summary>
    public override void Hide()
    {
        uiBase_L.gameObject.SetActive(false);
        uiBase_R.gameObject.SetActive(false);
        uiHitInfo.gameObject.SetActive(false);
        base.Hide();
    }

    /// <summary>
    /// Hides only the left panel while the right one is still active; otherwise nothing would
    /// remain visible, so the whole screen, hit panel included, is hidden.
    /// </summary>
    public void HideLeft()
    {
        if (uiBase_R.gameObject.activeSelf == true)
        {
            uiBase_L.gameObject.SetActive(false);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Mirror of HideLeft: the screen stays up only if the left panel is still active.
    /// </summary>
    public void HideRight()
    {
        if (uiBase_L.gameObject.activeSelf == true)
        {
            uiBase_R.gameObject.SetActive(false);
        }
        else
        {
            Hide();
        }
    }

    public void HideHitInfo()
    {
        uiHitInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps the hit skill icon to the skill's sprite in its atlas; panel visibility is not
    /// touched.
    /// </summary>
    public void SetHitSkillIcon(SkillState skillState)
    {
        Utility.ChangeAtlasSprite(SpriteHitSkillIcon, skillState.dbf.getAtlasName(), skillState.dbf.SkillIcon);
    }

    public void SetHitBackSkillIcon(SkillState skillState)
    {
        Utility.ChangeAtlasSprite(SpriteHitBackSkillIcon, skillState.dbf.getAtlasName(), skillState.dbf.SkillIcon);
    }

    /// <summary>
    /// The cast truncates toward zero, so 12.8 shows as 12, and the number is passed as argument 0
    /// to the table template.
    /// </summary>
    public void SetHitSkillVelue(float value)
    {
        this.hitValue.text = string.Format(GameDataDB.GetString(5029), (int)value);
    }

    public void SetHitBackSkillVelue(float value)
    {
        this.hitBackValue.text = string.Format(GameDataDB.GetString(5030), (int)value);
    }

    public UnitTB GetRightSideUnit()
    {
        return this.rightUnit;
    }

    /// <summary>
    /// Runs every frame; a slider animates only when its ratio differs from the value already set,
    /// so an unchanged unit costs just the text refresh.
    /// </summary>
    void Update()
    {
        if (null != rightUnit)
        {
            SetRightHPMP(true);
        }
        if (null != leftUnit)
        {
            SetLeftHPMP(true);
        }
        
    }

    /// <summary>
    /// Writes HP and MP as current/max, then sets each slider to current divided by max, or 0 when
    /// max is 0 or less; e.g. HP 30 of 120 gives 0.25.
    /// </summary>
    void SetRightHPMP(bool anim)
    {
        //HP Value
        hpValue_R.text = rightUnit.ability.HP.ToString() + "/" + rightUnit.ability.MaxHP.ToString();
        //MP Value
        mpValue_R.text = rightUnit.ability.MP.ToString() + "/" + rightUnit.ability.MaxMP.ToString();

        
        float hpRate = 0;
        //HP Silder
        if (rightUnit.ability.MaxHP > 0)
        {
            hpRate = (float)rightUnit.ability.HP / (float)rightUnit.ability.MaxHP;
        }else{
            hpRate = 0;
        }
        // The coroutine is started before the slider is assigned because it clones the slider on
        // its first, synchronous step, so the copy keeps the old fill. Coroutines cannot start on
        // an inactive object, hence the activeInHierarchy check.
        if (gameObject.activeInHierarchy && anim && hpRate != progessHP_R.value)
        {
            StartCoroutine(AnimationProgress(progessHP_R, progessHP_R.value, hpRate));
        }
        progessHP_R.value = hpRate;


        float mpRate = 0;
        //MP Silder
        if (rightUnit.ability.MaxMP > 0)
        {
            mpRate = (float)rightUnit.ability.MP / (float)rightUnit.ability.MaxMP;
        }
        else
        {
            mpRate = 0;
        }
        if (gameObject.activeInHierarchy && anim && mpRate != progessMP_R.value)
        {
            StartCoroutine(AnimationProgress(progessMP_R, progessMP_R.value, mpRate));
        }
        progessMP_R.value = mpRate;
        

    }

    /// <summary>
    /// Same as SetRightHPMP for the left unit; each rate stays at its initial 0 when its max is not
    /// positive.
    /// </summary>
    void SetLeftHPMP(bool anim)
    {
        //HP Value
        hpValue_L.text = leftUnit.ability.HP.ToString() + "/" + leftUnit.ability.MaxHP.ToString();
        //MP Value
        mpValue_L.text = leftUnit.ability.MP.ToString() + "/" + leftUnit.ability.MaxMP.ToString();


        //HP Silder
        float hpRate = 0;
        if (leftUnit.ability.MaxHP > 0)
        {
            hpRate = (float)leftUnit.ability.HP / (float)leftUnit.ability.MaxHP;
        }
        if (gameObject.activeInHierarchy && anim && hpRate != progessHP_L.value)
        {
            StartCoroutine(AnimationProgress(progessHP_L, progessHP_L.value, hpRate));
        }
        progessHP_L.value = hpRate;


        //MP Silder
        float mpRate = 0;
        if (leftUnit.ability.MaxMP > 0)
        {
            mpRate = (float)leftUnit.ability.MP / (float)leftUnit.ability.MaxMP;
        }
        if (gameObject.activeInHierarchy && anim && mpRate != progessMP_L.value)
        {
            StartCoroutine(AnimationProgress(progessMP_L, progessMP_L.value, mpRate));
        }
        progessMP_L.value = mpRate;

    }

    /// <summary>
    /// Draws a fading trail: a half-transparent copy of the slider, placed beside the original and
    /// holding its old value, slides toward endValue at 2 units per second (1 / 0.5) while the real
    /// slider already shows the new value. HP falling from 1.0 to 0.6 gives speed -2 and a duration
    /// of 0.4 × 0.5 = 0.2 s.
    /// </summary>
    System.Collections.IEnumerator AnimationProgress(UISlider ui, float startValue, float endValue)
    {
        //腳色血條特效
        float maxTime = 0.5f;
        GameObject CloneGameObject = NGUITools.AddChild(ui.transform.parent.gameObject, ui.gameObject);
        CloneGameObject.transform.position = ui.gameObject.transform.position;

        // The copy is destroyed after 0.5 s in any case, which is the travel time for a full 0 to
        // 1 change.
        GameObject.Destroy(CloneGameObject, maxTime);
        UISlider cloneUI = CloneGameObject.GetComponent<UISlider>();
        Color color = cloneUI.foregroundWidget.color;
        color.a = 0.5f;
        cloneUI.foregroundWidget.color = color;
        // Sign gives the direction; startValue is used only here and for the duration, since the
        // copy already holds the old value.
        float deltaValue = 1 / maxTime * Mathf.Sign((endValue - startValue));
        float duration = Mathf.Abs(endValue - startValue) * maxTime;
        do
        {
            yield return null;
            cloneUI.value = cloneUI.value + deltaValue * Time.deltaTime;
            duration -= Time.deltaTime;
        }
        while (duration > 0);
        // Snaps to the exact end, since the last frame's step can overshoot or fall short.
        cloneUI.value = endValue;
    }

    /// <summary>
    /// Opens all panels without refilling them; they keep whatever the setters last wrote.
    /// </summary>
    public void ShowAll()
    {
        uiBase_L.gameObject.SetActive(true);
        uiBase_R.gameObject.SetActive(true);
        uiHitInfo.gameObject.SetActive(true);
        Show();
    }
}
