/*
 * Fills a unit information window from a RoleAbility in one of three layouts. Awake writes the
 * fixed captions from GameDataDB strings and then repoints many label fields at their
 * "Label(value)" children, so every later write through those fields lands on the value text;
 * Awake therefore has to run before setUnit. setUnit clears the advance panel, stores the ability,
 * fills whichever panels the chosen UITYPE needs and switches the three UIPanels on or off. The
 * advance fill also rebuilds a five-point stat mesh and links skill icons to SkillDBF entries for
 * hover tips. CompareTwoArmy reuses setUnit and then tints changed values red or green.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUnitInfo : NGUIChildGUI {

    #region 繼承
    /// <summary>
    /// The constructor is private and hands the window name to the base class; GetUIName returns
    /// the same constant.
    /// </summary>
    private UIUnitInfo() : base(GUI_SMARTOBJECT_NAME) { }

    private const string GUI_SMARTOBJECT_NAME = "UIUnitInfo";

    /// <summary>
    /// Chooses which panels setUnit fills and shows: SIMPLE fills and shows only uiBase; ADVANCE
    /// fills and shows only uiAdvance; FULL fills uiAdvance and uiFull and shows both, with uiBase
    /// hidden.
    /// </summary>
    public enum UITYPE
    {
        SIMPLE,
        ADVANCE,
        FULL,
    }

    public delegate void onClick();
    public delegate void onShowTip(int GUID);
    public delegate void onHideTip();

    public UIPanel uiBase;
    public UISprite picture;
    public UILabel army;
    public UISprite armyPic;
    public UILabel roleName;
    public UILabel lv;
    public UILabel hp_B;
    public UILabel mp_B;
    public UILabel atk_B;
    public UILabel hit_B;
    public UILabel heal_B;
    public UILabel ave_B;
    public UILabel hpValue;
    public UILabel mpValue;
    public UISlider progessHP;
    public UISlider progessMP;
    public UISprite SpriteJobPicB;

    public UIPanel uiAdvance;
    //標題
    public UILabel growUp;
    public UILabel move;
    public UILabel hp_A;
    public UILabel atk_A;
    public UILabel heal_A;
    public UILabel hit_A;
    public UILabel ave_A;
    public UILabel moveWay;
    public UILabel moveValue;
    public UILabel attribute;
    public UILabel lLight;
    public UILabel lDark;
    public UILabel lEarth;
    public UILabel lWater;
    public UILabel lFire;
    public UILabel lWind;
    public UILabel skill;
    public UISprite[] skillIcon;
    public UISprite[] skillAttrIcon;
    public UIWidget Pentagon;
    public Transform[] PentagonPoints;

    public UILabel LabelAdvanceRoleName;
    public UILabel LabelAdvanceLv;
    public UILabel LabelAdvanceArmy;
    public UILabel LabelAdvanceHP;
    public UILabel LabelAdvanceMP;
    public UILabel LabelProgressBarAdvanceHP;
    public UILabel LabelProgressBarAdvanceMP;
    public UISlider ProgressBarAdvanceHP;
    public UISlider ProgressBarAdvanceMP;
    public UILabel LabelAdvanceATK;
    public UILabel LabelAdvanceHeal;
    public UILabel LabelAdvanceHit;
    public UILabel LabelAdvanceAVE;
    public UILabel LabelAdvanceATKValue;
    public UILabel LabelAdvanceHealValue;
    public UILabel LabelAdvanceHitValue;
    public UILabel LabelAdvanceAVEValue;
    public UILabel LabelMPReg;
    public UISprite SpriteJobPicA;

    public UIPanel uiFull;
    public UISprite SpritePortrait;

    /// <summary>
    /// The ability that setUnit last accepted; setUnitBase, setUnitAdvance and setUnitFull all read
    /// from it, so it must be set before any of them runs.
    /// </summary>
    private RoleAbility targetAbility = null;
    private UITYPE uiType;
    /// <summary>
    /// Added to the Pentagon object on the first SetPentagon call and reused afterwards, so the
    /// component is never added twice.
    /// </summary>
    private MeshFilter PentagonMeshFilter = null;
    private MeshRenderer PentagonMeshRenderer = null;        //mesh renderer component of plane object

    //角色mesh 中的頭像 需要使用另外一個ICamera去set出
    public GameObject objCamera;
    public Camera pentagonCamera;
    public UISprite SpriteLeftTop_Info;
    public UISprite SpriteRightBottom_Info;
    public int avatarSize = 2;
    public int viewPortSize = 3;

    public event onClick OnClickButtonCloseDelegate;
    public event onShowTip OnShowTip;
    public event onHideTip OnHideTip;

    /// <summary>
    /// Maps each skill icon's UIEventTrigger to the skill it shows. setUnitAdvance rebuilds it, and
    /// onHoverOver looks up the hovered trigger in it; icons with no skill have no entry.
    /// </summary>
    private Dictionary<UIEventTrigger, SkillDBF> skillInfo = new Dictionary<UIEventTrigger, SkillDBF>();

    private UIMemberList member;
    #endregion

    #region 屬性
    /// <summary>
    /// Returns the layout passed to the latest setUnit call that received a non-null ability.
    /// </summary>
    public UITYPE getType { get { return uiType; } }
    #endregion

    #region 一般函式
    public void Awake()
    {
        // Wires the close button's click to OnClickButtonClose, which forwards it to
        // OnClickButtonCloseDelegate subscribers.
        EventDelegate.Add(ButtonClose.onClick, OnClickButtonClose);

        if (null == PentagonMeshRenderer)
        {
            PentagonMeshRenderer = Pentagon.gameObject.GetComponent<MeshRenderer>();
        }

        //設定obj文字
        //base
        hp_B.text = GameDataDB.GetString(5020);
        mp_B.text = GameDataDB.GetString(5021);
        atk_B.text = GameDataDB.GetString(5023);
        hit_B.text = GameDataDB.GetString(5024);
        heal_B.text = GameDataDB.GetString(5025);
        ave_B.text = GameDataDB.GetString(5026);

        //advance
        LabelAdvanceHP.text = GameDataDB.GetString(5020);
        LabelAdvanceMP.text = GameDataDB.GetString(5021);
        LabelAdvanceATK.text = GameDataDB.GetString(5023);
        LabelAdvanceHeal.text = GameDataDB.GetString(5025);
        LabelAdvanceHit.text = GameDataDB.GetString(5024);
        LabelAdvanceAVE.text = GameDataDB.GetString(5026);

        //base
        Transform tempColorChild = atk_B.transform.FindChild("Label(value)");
        atk_B = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = hit_B.transform.FindChild("Label(value)");
        hit_B = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = heal_B.transform.FindChild("Label(value)");
        heal_B = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = ave_B.transform.FindChild("Label(value)");
        ave_B = tempColorChild.gameObject.GetComponent<UILabel>();

        //title
        growUp.text = GameDataDB.GetString(5040);
        move.text = GameDataDB.GetString(5041);
        attribute.text = GameDataDB.GetString(5042);
        skill.text = GameDataDB.GetString(5043);

        //advance
        hp_A.text = GameDataDB.GetString(5044);
        atk_A.text = GameDataDB.GetString(5045);
        heal_A.text = GameDataDB.GetString(5046);
        hit_A.text = GameDataDB.GetString(5047);
        ave_A.text = GameDataDB.GetString(5048);
        moveWay.text = GameDataDB.GetString(5049);
        moveValue.text = GameDataDB.GetString(5050);

        // The same swap for the growth, move and element labels: after Awake, setUnitAdvance,
        // ClearUnitAdvance and CompareTwoArmy all reach the value children through these fields.
        tempColorChild = hp_A.transform.FindChild("Label(value)");
        hp_A = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = atk_A.transform.FindChild("Label(value)");
        atk_A = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = heal_A.transform.FindChild("Label(value)");
        heal_A = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = hit_A.transform.FindChild("Label(value)");
        hit_A = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = ave_A.transform.FindChild("Label(value)");
        ave_A = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = moveWay.transform.FindChild("Label(value)");
        moveWay = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = moveValue.transform.FindChild("Label(value)");
        moveValue = tempColorChild.gameObject.GetComponent<UILabel>();

        lLight.text = GameDataDB.GetString(5051);
        lDark.text = GameDataDB.GetString(5052);
        lEarth.text = GameDataDB.GetString(5053);
        lWater.text = GameDataDB.GetString(5054);
        lFire.text = GameDataDB.GetString(5055);
        lWind.text = GameDataDB.GetString(5056);

        //描述
        tempColorChild = lLight.transform.FindChild("Label(value)");
        lLight = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = lDark.transform.FindChild("Label(value)");
        lDark = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = lEarth.transform.FindChild("Label(value)");
        lEarth = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = lWater.transform.FindChild("Label(value)");
        lWater = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = lFire.transform.FindChild("Label(value)");
        lFire = tempColorChild.gameObject.GetComponent<UILabel>();
        tempColorChild = lWind.transform.FindChild("Label(value)");
        lWind = tempColorChild.gameObject.GetComponent<UILabel>();

        // Makes sure each skill icon has a UIEventTrigger, adding one if it lacks it, and wires
        // the hover callbacks. setUnitAdvance later uses that same trigger as the skillInfo key.
        if (null != skillIcon)
        {
            foreach (var it in skillIcon)
            {
                var uiET = it.gameObject.GetComponent<UIEventTrigger>();
                if (null == uiET)
                {
                    uiET = it.gameObject.AddComponent<UIEventTrigger>();
                }
                EventDelegate.Add(uiET.onHoverOver, onHoverOver);
                EventDelegate.Add(uiET.onHoverOut, onHoverOut);
            }
        }

        member = ResourceManager.Instance.GetGUI("UIMemberList", true).GetComponent<UIMemberList>();
    }

    public void onHoverOver()
    {
        // UIEventTrigger.current is the trigger whose event is firing. A tip is raised only if
        // that icon currently shows a skill and someone is subscribed.
        if (skillInfo.ContainsKey(UIEventTrigger.current) && OnShowTip != null)
        {
            OnShowTip(skillInfo[UIEventTrigger.current].GUID);
        }
    }

    public void onHoverOut()
    {
        // Hides the tip on every hover-out, whether or not the icon had a skill.
        if (OnHideTip != null)
        {
            OnHideTip();
        }
    }

    public void setUnit(UnitTB unit, UITYPE type)
    {
        // A null unit is logged and ignored, which leaves the window showing whatever it showed
        // before; otherwise the call goes to the RoleAbility overload.
        if (unit == null)
        {
            Debug.LogError("UIUnitInfo->空單位!!");
            return;
        }
        setUnit(unit.ability, type);
    }

    public void setUnit(RoleAbility roleAB, UITYPE type)
    {
        //確認饋入了單位
        if (roleAB == null)
        {
            Debug.LogError("UIUnitInfo->空單位!!");
            return;
        }
        // Resets the advance texts, colours, stat mesh and skill sprites before anything is
        // filled. Because of this, tints left by an earlier CompareTwoArmy return to white, and
        // fields that the new fill skips stay empty.
        ClearUnitAdvance();

        targetAbility = roleAB;
        uiType = type;
        switch (type)
        {
            case UITYPE.SIMPLE://基礎
                setUnitBase();

                uiBase.gameObject.SetActive(true);
                uiAdvance.gameObject.SetActive(false);
                uiFull.gameObject.SetActive(false);
                break;
            case UITYPE.ADVANCE://進階
                setUnitAdvance();

                uiBase.gameObject.SetActive(false);
                uiAdvance.gameObject.SetActive(true);
                uiFull.gameObject.SetActive(false);
                break;
            // FULL runs the advance fill as well, so the advance panel stays visible under the
            // full-screen portrait.
            case UITYPE.FULL://全螢幕
                setUnitAdvance();
                setUnitFull();

                uiBase.gameObject.SetActive(false);
                uiAdvance.gameObject.SetActive(true);
                uiFull.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 單位基本資訊
    /// </summary>
    private void setUnitBase()
    {
        // Looks up the army, its ability row, the role, the role image and the army-type texture.
        // Each lookup feeds the next, so every id along the chain has to resolve to a row.
        ArmyDBF aDBF = GameDataDB.ArmyDB.GetData(targetAbility.Role.armyGUID);
        ArmyAbilityDBF abDBF = GameDataDB.ArmyAbilityDB.GetData(aDBF.ArmyAbility);
        RoleDBF rDBF = GameDataDB.RoleDB.GetData(targetAbility.Role.roleGUID);
        RoleImageDBF riDBF = GameDataDB.RoleImageDB.GetData(rDBF.RoleImage);
        ArmyTypeDBF atDBF = targetAbility.Role.getArmyType();
        TextureManagerDBF tmDBF = GameDataDB.TextureManagerDB.GetData(atDBF.LargeIcon);

        Utility.ChangeAtlasSprite(picture, riDBF.AtlasHead, riDBF.SpriteHead2);

        Utility.ChangeAtlasSprite(armyPic, aDBF.ArmyIconID);

        army.text = GameDataDB.GetString(abDBF.ArmyName);
        roleName.text = GameDataDB.GetString(rDBF.RoleName);
        // The level text is the table string for 5022 with the level number appended, with no
        // separator added.
        lv.text = GameDataDB.GetString(5022) + targetAbility.Role.Lv;
        // Stats are rounded to the nearest whole number for display; for example, an ATK of 12.6
        // shows as "13".
        atk_B.text = Mathf.Round(targetAbility.ATK).ToString();
        hit_B.text = Mathf.Round(targetAbility.Hit).ToString();
        heal_B.text = Mathf.Round(targetAbility.Heal).ToString();
        ave_B.text = Mathf.Round(targetAbility.AVE).ToString();
        hpValue.text = targetAbility.HP + "/" + targetAbility.MaxHP;
        mpValue.text = targetAbility.MP + "/" + targetAbility.MaxMP;
        // The slider fraction is current over maximum; for example, 30 HP of 120 sets the bar to
        // 0.25.
        progessHP.value = (float)targetAbility.HP / (float)targetAbility.MaxHP;
        progessMP.value = (float)targetAbility.MP / (float)targetAbility.MaxMP;
        Utility.ChangeAtlasSprite(SpriteJobPicB, tmDBF.AtlasName, tmDBF.TextureName);
    }

    /// <summary>
    /// 單位進階資料
    /// </summary>
    private void setUnitAdvance()
    {
        ArmyDBF aDBF = GameDataDB.ArmyDB.GetData(targetAbility.Role.armyGUID);
        ArmyAbilityDBF abDBF = GameDataDB.ArmyAbilityDB.GetData(aDBF.ArmyAbility);
        RoleDBF rDBF = GameDataDB.RoleDB.GetData(targetAbility.Role.roleGUID);
        ArmyTypeDBF atDBF = targetAbility.Role.getArmyType();
        TextureManagerDBF tmDBF = GameDataDB.TextureManagerDB.GetData(atDBF.LargeIcon);

        Utility.ChangeAtlasSprite(SpriteJobPicA, tmDBF.AtlasName, tmDBF.TextureName);

        LabelAdvanceRoleName.text = GameDataDB.GetString(rDBF.RoleName);
        LabelAdvanceLv.text = GameDataDB.GetString(5022) + targetAbility.Role.Lv;
        LabelAdvanceArmy.text = GameDataDB.GetString(abDBF.ArmyName);
        LabelProgressBarAdvanceHP.text = targetAbility.HP + "/" + targetAbility.MaxHP;
        LabelProgressBarAdvanceMP.text = targetAbility.MP + "/" + targetAbility.MaxMP;
        ProgressBarAdvanceHP.value = (float)targetAbility.HP / (float)targetAbility.MaxHP;
        ProgressBarAdvanceMP.value = (float)targetAbility.MP / (float)targetAbility.MaxMP;
        LabelAdvanceATKValue.text = Mathf.Round(targetAbility.ATK).ToString();
        LabelAdvanceHealValue.text = Mathf.Round(targetAbility.Heal).ToString();
        LabelAdvanceHitValue.text = Mathf.Round(targetAbility.Hit).ToString();
        LabelAdvanceAVEValue.text = Mathf.Round(targetAbility.AVE).ToString(); ;
        // The table string for 5057 is used as a format pattern, with RestoreMP as its argument.
        LabelMPReg.text = string.Format(GameDataDB.GetString(5057), targetAbility.RestoreMP); 

        // These show the army ability row's own growth values, not the unit's computed stats shown
        // above.
        hp_A.text = abDBF.HP.ToString();
        atk_A.text = abDBF.ATK.ToString();
        heal_A.text = abDBF.Heal.ToString();
        hit_A.text = abDBF.Hit.ToString();
        ave_A.text = abDBF.AVE.ToString();
        // Only Walk, Hover and Fly get a text. Any other action type leaves moveWay empty, as
        // ClearUnitAdvance set it.
        switch (abDBF.ActionType)
        {
            case UnitActionType.Walk: moveWay.text = GameDataDB.GetString(5080); break;
            case UnitActionType.Hover: moveWay.text = GameDataDB.GetString(5081); break;
            case UnitActionType.Fly: moveWay.text = GameDataDB.GetString(5082); break;
        }

        moveValue.text = targetAbility.MaxAP.ToString();
        lLight.text = targetAbility.Light.ToString();
        lDark.text = targetAbility.Dark.ToString();
        lEarth.text = targetAbility.Earth.ToString();
        lWater.text = targetAbility.Water.ToString();
        lFire.text = targetAbility.Fire.ToString();
        lWind.text = targetAbility.Wind.ToString();

        // Each growth value is turned into a 0–1 fraction of its axis: HP is divided by 20 and the
        // others by 6. For example, HP 10 gives 0.5, and Heal 9 gives 1.5, which is clamped to 1.
        // The order HP, Heal, Hit, AVE, ATK matches PentagonPoints[0] to [4].
        float[] pPoints = new float[] { 
            Mathf.Clamp(abDBF.HP / 20f,0f,1f),
            Mathf.Clamp(abDBF.Heal / 6f,0f,1f),
            Mathf.Clamp(abDBF.Hit / 6f,0f,1f),
            Mathf.Clamp(abDBF.AVE / 6f,0f,1f),
            Mathf.Clamp(abDBF.ATK / 6f,0f,1f)
        };

        SetPentagon(pPoints);

        // Every icon is hidden and the map cleared first, so icons from an earlier unit don't stay
        // visible or keep answering hovers.
        foreach (var it in skillIcon)
        {
            it.gameObject.SetActive(false);
        }
        skillInfo.Clear();

        // Icon i shows SkillList entry i. A null entry leaves its icon hidden rather than moving
        // later skills forward, so gaps stay where they are.
        for (int i = 0; i < targetAbility.SkillList.Count;i++ )
        {
            if (targetAbility.SkillList[i] != null)
            {
                skillIcon[i].gameObject.SetActive(true);
                skillInfo.Add(skillIcon[i].GetComponent<UIEventTrigger>(), targetAbility.SkillList[i]);
                Utility.ChangeAtlasSprite(skillIcon[i], targetAbility.SkillList[i].getAtlasName(), targetAbility.SkillList[i].SkillIcon);
                Utility.ChangeAtlasSprite(skillAttrIcon[i], targetAbility.SkillList[i].getAtlasName(), targetAbility.SkillList[i].getElementSprite());
            }
        }
    }

    /// <summary>
    /// 單位全螢幕大圖
    /// </summary>
    private void setUnitFull()
    {
        Debug.Log("setUnitFull ");
        // The portrait comes from the bust sprite of the role's image row.
        RoleImageDBF rDBF = targetAbility.Role.getRoleImage();
        Utility.ChangeAtlasSprite(SpritePortrait, rDBF.AtlasBust, rDBF.SpriteBust);

        LabelTitle.text = GameDataDB.GetString(5006);
    }

    private void SetPentagon(float[] percent)
    {
        // Builds a flat, fan-shaped mesh. Vertex 0 is the centre, and vertices 1–5 are the five
        // corner transforms scaled toward the centre by the matching fraction in percent, which
        // must have at least five entries.
        if (null == PentagonMeshFilter)
        {
            PentagonMeshFilter = Pentagon.gameObject.AddComponent<MeshFilter>();
        }

        // The mesh is cleared before new vertices are assigned, so Unity never pairs the old
        // triangle indices with a vertex array of a different size.
        PentagonMeshFilter.mesh.Clear();

        Mesh aMesh = PentagonMeshFilter.mesh;
        aMesh.Clear();

        Vector3[] gVertices = new Vector3[6];

        // All vertices sit at z = -0.1 in the Pentagon object's local space.
        gVertices[0] = new Vector3(0.0f, 0.0f, -0.1f);
        gVertices[1] = new Vector3(PentagonPoints[0].localPosition.x, PentagonPoints[0].localPosition.y, -0.1f);
        gVertices[2] = new Vector3(PentagonPoints[1].localPosition.x, PentagonPoints[1].localPosition.y, -0.1f);
        gVertices[3] = new Vector3(PentagonPoints[2].localPosition.x, PentagonPoints[2].localPosition.y, -0.1f);
        gVertices[4] = new Vector3(PentagonPoints[3].localPosition.x, PentagonPoints[3].localPosition.y, -0.1f);
        gVertices[5] = new Vector3(PentagonPoints[4].localPosition.x, PentagonPoints[4].localPosition.y, -0.1f);

        // Scaling toward the origin works because the corner transforms' local positions are
        // measured from the centre vertex. For example, a corner at (0, 100) with fraction 0.5
        // moves to (0, 50), and a fraction of 0 puts it on the centre.
        for (int i2 = 1; i2 < 6; i2++)
            gVertices[i2] = new Vector3(gVertices[i2].x * (percent[i2-1]), gVertices[i2].y * (percent[i2-1]), gVertices[i2].z);

        List<Vector3> TestVertices = new List<Vector3>();
        for (int i = 0; i < 6; i++)
        {
            TestVertices.Add(gVertices[i]);
        }
        aMesh.vertices = TestVertices.ToArray();

        List<int> gTriangles = new List<int>();

        // Five triangles, each made of the centre and two neighbouring corners, cover the shape.
        // The last one closes the loop from corner 5 back to corner 1.
        gTriangles.Add(0);
        gTriangles.Add(2);
        gTriangles.Add(1);

        gTriangles.Add(0);
        gTriangles.Add(3);
        gTriangles.Add(2);

        gTriangles.Add(0);
        gTriangles.Add(4);
        gTriangles.Add(3);

        gTriangles.Add(0);
        gTriangles.Add(5);
        gTriangles.Add(4);

        gTriangles.Add(0);
        gTriangles.Add(1);
        gTriangles.Add(5);

        aMesh.triangles = gTriangles.ToArray();

        Vector2[] gUV = new Vector2[6];

        // The UVs place the centre in the middle of the texture and the corners at texture edges.
        // They are fixed and do not scale with the fractions.
        gUV[0] = new Vector2(0.5f, 0.5f);
        gUV[1] = new Vector2(0.5f, 0.0f);
        gUV[2] = new Vector2(0.0f, 0.0f);
        gUV[3] = new Vector2(0.0f, 1.0f);
        gUV[4] = new Vector2(1.0f, 1.0f);
        gUV[5] = new Vector2(1.0f, 0.0f);

        aMesh.uv = gUV;

        Color[] gColor = new Color[6];

        // Every vertex gets the same white colour at 0.9 alpha.
        gColor[0] = new Color(1.0f, 1.0f, 1.0f, 0.9f);
        gColor[1] = new Color(1.0f, 1.0f, 1.0f, 0.9f);
        gColor[2] = new Color(1.0f, 1.0f, 1.0f, 0.9f);
        gColor[3] = new Color(1.0f, 1.0f, 1.0f, 0.9f);
        gColor[4] = new Color(1.0f, 1.0f, 1.0f, 0.9f);
        gColor[5] = new Color(1.0f, 1.0f, 1.0f, 0.9f);

        aMesh.colors = gColor;

        // Bounds are recalculated so that culling uses the new, possibly smaller extent of the
        // shape.
        aMesh.RecalculateBounds();
        aMesh.RecalculateNormals();

        if (PentagonMeshRenderer == null)
        {
            PentagonMeshRenderer = Pentagon.gameObject.GetComponent<MeshRenderer>();
        }

        // Applies the "Pentagon" material from ResourceManager every time the mesh is rebuilt.
        PentagonMeshRenderer.material = ResourceManager.Instance.GetMaterial("Pentagon", true);
        // Turning the object off and on again makes it pass through Unity's disable and enable
        // steps after the mesh has changed.
        Pentagon.gameObject.SetActive(false);
        Pentagon.gameObject.SetActive(true);
    }
    #endregion

    #region 事件處理
    /// <summary>
    /// 關閉視窗
    /// </summary>
    private void OnClickButtonClose()
    {
        if (OnClickButtonCloseDelegate != null)
        {
            OnClickButtonCloseDelegate();
        }
    }
    #endregion
    /// <summary>
    /// Resets the advance panel to a blank state: HP and MP read "0/0", other values are empty, the
    /// stat shape is collapsed, skill sprites are blanked and every tintable label is white.
    /// setUnit calls it before each fill, and CompareTwoArmy relies on the white reset for
    /// unchanged stats.
    /// </summary>
    public void ClearUnitAdvance()
    {
        //base
        LabelProgressBarAdvanceHP.text = "0/0";
        LabelProgressBarAdvanceMP.text = "0/0";
        LabelAdvanceATKValue.text = string.Empty;
        LabelAdvanceHealValue.text = string.Empty;
        LabelAdvanceHitValue.text = string.Empty;
        LabelAdvanceAVEValue.text = string.Empty;

        //advance
        hp_A.text = string.Empty;
        atk_A.text = string.Empty;
        heal_A.text = string.Empty;
        hit_A.text = string.Empty;
        ave_A.text = string.Empty;
        moveWay.text = string.Empty;
        moveValue.text = string.Empty;
        lLight.text = string.Empty;
        lDark.text = string.Empty; ;
        lEarth.text = string.Empty;
        lWater.text = string.Empty;
        lFire.text = string.Empty;
        lWind.text = string.Empty;

        // With all five fractions at 0, every corner falls on the centre, so the stat shape covers
        // no area.
        SetPentagon(new float[] { 0,0,0,0,0 });

        for (int i = 0; i < skillIcon.Length; i++)
        {
            Utility.ChangeAtlasSprite(skillIcon[i], string.Empty, string.Empty);
            Utility.ChangeAtlasSprite(skillAttrIcon[i], string.Empty, string.Empty);
        }

        // Only labels that CompareTwoArmy can tint are reset here; moveWay is never tinted, so it
        // is not included.
        LabelProgressBarAdvanceHP.color = Color.white;
        LabelProgressBarAdvanceMP.color = Color.white;
        LabelAdvanceATKValue.color = Color.white;
        LabelAdvanceHealValue.color = Color.white;
        LabelAdvanceHitValue.color = Color.white;
        LabelAdvanceAVEValue.color = Color.white;
        hp_A.color = Color.white;
        atk_A.color = Color.white;
        heal_A.color = Color.white;
        hit_A.color = Color.white;
        ave_A.color = Color.white;
        moveValue.color = Color.white;
        lLight.color = Color.white;
        lDark.color = Color.white;
        lEarth.color = Color.white;
        lWater.color = Color.white;
        lFire.color = Color.white;
        lWind.color = Color.white;

    }

    /// <summary>
    /// Shows newAbility through setUnit and then tints each compared value red if it went down from
    /// oldAbility or green if it went up; equal values stay white from the reset. Only the
    /// advance-panel labels are tinted, whichever type is passed.
    /// </summary>
    public void CompareTwoArmy(RoleAbility oldAbility, RoleAbility newAbility, UITYPE type)
    {
        setUnit(newAbility, type);

        //base
        if (oldAbility.MaxHP > newAbility.MaxHP)
        {
            LabelProgressBarAdvanceHP.color = Color.red;
        }
        if (oldAbility.MaxHP < newAbility.MaxHP)
        {
            LabelProgressBarAdvanceHP.color = Color.green;
        }
        if (oldAbility.MaxMP > newAbility.MaxMP)
        {
            LabelProgressBarAdvanceMP.color = Color.red;
        }
        if (oldAbility.MaxMP < newAbility.MaxMP)
        {
            LabelProgressBarAdvanceMP.color = Color.green;
        }
        if (oldAbility.ATK > newAbility.ATK)
        {
            LabelAdvanceATKValue.color = Color.red;
        }
        if (oldAbility.ATK < newAbility.ATK)
        {
            LabelAdvanceATKValue.color = Color.green;
        }
        if (oldAbility.Heal > newAbility.Heal)
        {
            LabelAdvanceHealValue.color = Color.red;
        }
        if (oldAbility.Heal < newAbility.Heal)
        {
            LabelAdvanceHealValue.color = Color.green;
        }
        if (oldAbility.Hit > newAbility.Hit)
        {
            LabelAdvanceHitValue.color = Color.red;
        }
        if (oldAbility.Hit < newAbility.Hit)
        {
            LabelAdvanceHitValue.color = Color.green;
        }
        if (oldAbility.AVE > newAbility.AVE)
        {
            LabelAdvanceAVEValue.color = Color.red;
        }
        if (oldAbility.AVE < newAbility.AVE)
        {
            LabelAdvanceAVEValue.color = Color.green;
        }

        //advance
        ArmyAbilityDBF aOldAbility = oldAbility.Role.getArmyAbility();
        ArmyAbilityDBF aNewAbility = newAbility.Role.getArmyAbility();

        if (aOldAbility.HP > aNewAbility.HP)
        {
            hp_A.color = Color.red;
        }
        if (aOldAbility.HP < aNewAbility.HP)
        {
            hp_A.color = Color.green;
        }
        if (aOldAbility.ATK > aNewAbility.ATK)
        {
            atk_A.color = Color.red;
        }
        if (aOldAbility.ATK < aNewAbility.ATK)
        {
            atk_A.color = Color.green;
        }
        if (aOldAbility.Heal > aNewAbility.Heal)
        {
            heal_A.color = Color.red;
        }
        if (aOldAbility.Heal < aNewAbility.Heal)
        {
            heal_A.color = Color.green;
        }
        if (aOldAbility.Hit > aNewAbility.Hit)
        {
            hit_A.color = Color.red;
        }
        if (aOldAbility.Hit < aNewAbility.Hit)
        {
            hit_A.color = Color.green;
        }
        if (aOldAbility.AVE > aNewAbility.AVE)
        {
            ave_A.color = Color.red;
        }
        if (aOldAbility.AVE < aNewAbility.AVE)
        {
            ave_A.color = Color.green;
        }
        // The move value compares MaxAP, the number that setUnitAdvance shows in moveValue.
        if (oldAbility.MaxAP > newAbility.MaxAP)
        {
            moveValue.color = Color.red;
        }
        if (oldAbility.MaxAP < newAbility.MaxAP)
        {
            moveValue.color = Color.green;
        }
        if (oldAbility.Light > newAbility.Light)
        {
            lLight.color = Color.red;
        }
        if (oldAbility.Light < newAbility.Light)
        {
            lLight.color = Color.green;
        }
        if (oldAbility.Dark > newAbility.Dark)
        {
            lDark.color = Color.red;
        }
        if (oldAbility.Dark < newAbility.Dark)
        {
            lDark.color = Color.green;
        }
        if (oldAbility.Earth > newAbility.Earth)
        {
            lEarth.color = Color.red;
        }
        if (oldAbility.Earth < newAbility.Earth)
        {
            lEarth.color = Color.green;
        }
        if (oldAbility.Water > newAbility.Water)
        {
            lWater.color = Color.red;
        }
        if (oldAbility.Water < newAbility.Water)
        {
            lWater.color = Color.green;
        }
        if (oldAbility.Fire > newAbility.Fire)
        {
            lFire.color = Color.red;
        }
        if (oldAbility.Fire < newAbility.Fire)
        {
            lFire.color = Color.green;
        }
        if (oldAbility.Wind > newAbility.Wind)
        {
            lWind.color = Color.red;
        }
        if (oldAbility.Wind < newAbility.Wind)
        {
            lWind.color = Color.green;
        }
    }
    /// <summary>
    /// Builds two abilities for the same role and level, one with its current army and one with
    /// newArmyID, then compares them in the ADVANCE layout. This previews what changing the army
    /// would do without changing roledata.
    /// </summary>
    public void CompareTwoArmy(RoleData roledata, int newArmyID)
    {
        RoleAbility oldAbility = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(roledata.roleGUID, roledata.armyGUID, roledata.Lv);
        RoleAbility newAbility = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(roledata.roleGUID, newArmyID, roledata.Lv);

        CompareTwoArmy(oldAbility, newAbility, UIUnitInfo.UITYPE.ADVANCE);
    }

	//回傳GUI名字
	public static string GetUIName()
	{
		return GUI_SMARTOBJECT_NAME;
	}

    #region 角色上半身頭像畫面攝影
    public void InitialPentagonCamera()
    {
        if (null == objCamera)
        {
            // Creates the camera object only once and parents it under this window, so it is
            // destroyed along with the window.
            objCamera = new GameObject("UnitInfoCamera", new System.Type[] { typeof(Camera) });
            objCamera.transform.parent = this.gameObject.transform;
        }

        // Looks up the camera that renders the UI layer; the new camera copies its position, clip
        // planes and rect.
        Camera uiCamera = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());

        pentagonCamera = objCamera.GetComponent<Camera>();
        // The camera renders only the ChangeJob layer. With depth 6 and a clear of depth only, it
        // draws on top of lower-depth cameras without erasing what they drew.
        pentagonCamera.cullingMask = 1 << LayerManager.GetLayerChangeJob();
        pentagonCamera.depth = 6;
        pentagonCamera.transform.position = uiCamera.transform.position;
        pentagonCamera.clearFlags = CameraClearFlags.Depth;
        pentagonCamera.orthographic = true;
        // avatarSize is the orthographic half-height, so larger values show more of the scene at a
        // smaller scale.
        pentagonCamera.orthographicSize = avatarSize;
        pentagonCamera.nearClipPlane = uiCamera.nearClipPlane;
        pentagonCamera.farClipPlane = uiCamera.farClipPlane;  
        pentagonCamera.rect = uiCamera.rect;

        // A UIViewport is added if the camera has none, and is pointed at the two corner sprites.
        // This limits the camera's output to the screen rectangle between them, measured through
        // the UI camera.
        var vport = pentagonCamera.gameObject.GetComponent<UIViewport>();
        if (vport == null)
            vport = pentagonCamera.gameObject.AddComponent<UIViewport>();

        vport.topLeft = SpriteLeftTop_Info.transform;
        vport.bottomRight = SpriteRightBottom_Info.transform;
        vport.sourceCamera = uiCamera;
        vport.fullSize = 1f;
    }
    #endregion
}
