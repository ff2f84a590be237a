/*
 * Binds one role's result panel and animates its experience gain. SetGameObject finds the panel's
 * child widgets by name, SetBeforData fills them from a StageBonusData.RoleState and stores the
 * starting experience and the prize, and BeginEffect then animates the label, bar and bonus text
 * from those stored values. The calls must come in that order, because BeginEffect reads the saved
 * fields and the widgets set up earlier. Experience is shown out of a fixed 100: the bar value is
 * the experience divided by 100, and the label reads "exp/100".
 */
using UnityEngine;

public class UIEvaluationRoleInfo
{
    public UIPanel m_main;              //主介面
    public UISprite m_rolePic;          //角色圖形
    public UISprite m_roleOccupation;   //角色職業
    public UILabel m_roleName;          //角色名稱
    public UILabel m_roleLv;            //角色等級 
    public UILabel m_plusExp;           //增加經驗
    public UISprite m_levelUp;          //升等效果Icon
    public UISlider m_expBar;           //經驗值條
    public UILabel m_exp;               //經驗值數字

    /// <summary>
    /// A value of 0 means no role is bound. It is reset in SetGameObject and at the start of
    /// SetBeforData, and set only after a full load.
    /// </summary>
    private int m_GUID;                 //角色GUID
    /// <summary>
    /// Starting experience; both counters in BeginEffect begin from this value.
    /// </summary>
    private float m_saveBeforeExp;      //進入經驗
    private float m_saveAfterExp;       //解除經驗
    /// <summary>
    /// Prize experience. BeginEffect adds it to m_saveBeforeExp to get the target, and animates
    /// only when it is above zero.
    /// </summary>
    private float m_savePlusExp;

    #region Constructor

    /// <summary>
    /// 建構子
    /// </summary>
    public UIEvaluationRoleInfo()
    {

    }

    #endregion

    #region Fun Set/Get-屬性存取方法

    /// <summary>
    /// 設定 GUID
    /// </summary>
    public int GUID
    {
        get { return m_GUID; }
        // Negative values are clamped, so setting -5 stores 0.
        set { m_GUID = value > 0 ? value : 0; }
    }

    #endregion

    #region Fun-類別相關程式

    /// <summary>
    /// 設定UI物件
    /// </summary>
    /// <param name="main">主介面</param>
    public void SetGameObject(UIPanel main)
    {
        // With a null panel nothing changes and any earlier widget references stay.
        if (main == null) return;

        m_main = main;

        Transform child;
        // The child names must match these strings exactly. FindChild returns null for a missing
        // name, and GetComponent cannot then be called on the result.
        child = m_main.transform.FindChild("Sprite(RolePic)");
        m_rolePic = child.GetComponent<UISprite>();

        child = m_main.transform.FindChild("Sprite(Roleoccupation)");
        m_roleOccupation = child.GetComponent<UISprite>();

        child = m_main.transform.FindChild("Label(RoleName)");
        m_roleName = child.GetComponent<UILabel>();

        child = m_main.transform.FindChild("Label(LV)");
        m_roleLv = child.GetComponent<UILabel>();

        child = m_main.transform.FindChild("Label(PlusEXP)");
        m_plusExp = child.GetComponent<UILabel>();

        child = m_main.transform.FindChild("Sprite(LevelUp)");
        m_levelUp = child.GetComponent<UISprite>();

        child = m_main.transform.FindChild("Progress Bar(EXP)");
        m_expBar = child.GetComponent<UISlider>();

        // This label is searched under the progress bar, not the panel, so it must be a child of
        // that bar.
        child = m_expBar.transform.FindChild("Label(EXP)");
        m_exp = child.GetComponent<UILabel>();

        m_GUID = 0;
    }

    /// <summary>
    /// 設定角色經驗值進度條-前
    /// </summary>
    /// <param name="data">角色資料</param>
    public void SetBeforData(StageBonusData.RoleState data)
    {
        // The panel is hidden and every saved value is reset first. A null data therefore leaves
        // it hidden with GUID 0, and a later BeginEffect does nothing because the prize is 0.
        m_main.gameObject.SetActive(false);
        m_GUID = 0;
        m_saveBeforeExp = 0.0f;
        m_saveAfterExp = 0.0f;
        m_savePlusExp = 0.0f;

        if (data == null)
        {
            return;
        }

        // The role row supplies both the name key and the image key; the army row supplies the
        // occupation icon.
        RoleDBF roleData = GameDataDB.RoleDB.GetData(data.RoleGUID);
        ArmyDBF armyData = GameDataDB.ArmyDB.GetData(data.ArmyGUID);
        RoleImageDBF roleImageData = GameDataDB.RoleImageDB.GetData(roleData.RoleImage);

        string name = GameDataDB.GetString(roleData.RoleName);

        Utility.ChangeAtlasSprite(m_rolePic,
            roleImageData.AtlasHead, roleImageData.SpriteHead2);
        Utility.ChangeAtlasSprite(m_roleOccupation, armyData.ArmyIconID);
        m_roleName.text = name;
        m_roleLv.text = "" + data.BeforeLV;
        // For example, a BeforeExp of 45 gives a bar value of 0.45 and the label "45/100".
        m_expBar.value = (float)data.BeforeExp / 100.0f;
        m_exp.text = "" + data.BeforeExp + "/" + 100;
        m_saveBeforeExp = (float)data.BeforeExp;
        m_saveAfterExp = (float)data.AfterExp;
        // Positive prizes get a leading "+" and others print as they are: 30 becomes "+30", 0
        // becomes "0", -5 becomes "-5". The label stays hidden until BeginEffect.
        m_plusExp.text = data.PrizeExp <= 0 ? "" + data.PrizeExp : "+" + data.PrizeExp;
        m_plusExp.gameObject.SetActive(false);
        m_savePlusExp = (float)data.PrizeExp;
        m_levelUp.gameObject.SetActive(false);
        m_GUID = data.RoleGUID;

        // Shown only after every widget is filled.
        m_main.gameObject.SetActive(true);
    }

    /// <summary>
    /// 設定角色經驗值進度條-後
    /// </summary>
    public void BeginEffect()
    {
        iTween.EaseType easetype = iTween.EaseType.linear;

        // For a zero or negative prize nothing is animated, and the bonus label and level-up icon
        // stay hidden.
        if (m_savePlusExp > 0)
        {
            RunNumberForEXP runNumber = null;

            // New counter components are added on every call. The label counter and the bar
            // counter both run from the starting value to starting plus prize, so 45 with a prize
            // of 30 runs to 75.
            runNumber = m_exp.gameObject.AddComponent<RunNumberForEXP>();
            runNumber.useLabel = true;
            runNumber.fromValue = m_saveBeforeExp;
            runNumber.toValue = m_saveBeforeExp + m_savePlusExp;
            runNumber.easetype = easetype;

            // These update strings follow the "exp/100" layout written by SetBeforData.
            string[] expString = new string[] { "newValue", "/", "" + 100 };
            runNumber.updateStrings = expString;

            runNumber = m_expBar.gameObject.AddComponent<RunNumberForEXP>();
            runNumber.useProgressBar = true;
            runNumber.fromValue = m_saveBeforeExp;
            runNumber.toValue = m_saveBeforeExp + m_savePlusExp;
            runNumber.easetype = easetype;

            // A plain RunNumber counts the bonus text up from 0 to the prize, with a leading "+".
            RunNumber plusNumber = m_plusExp.gameObject.AddComponent<RunNumber>();
            plusNumber.fromValue = 0.0f;
            plusNumber.toValue = m_savePlusExp;
            plusNumber.easetype = easetype;

            string[] strAdd = new string[] { "+", "newValue" };
            plusNumber.updateStrings = strAdd;
            // This is true whenever this branch runs, so the bonus label appears as the counters
            // start.
            m_plusExp.gameObject.SetActive(m_savePlusExp > 0);
        }
    }

    #endregion
}
