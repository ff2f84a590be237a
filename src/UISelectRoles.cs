/*
 * Fills the role selection screen's sortie, roster, stage map and tip labels from the string table
 * in Initialize. OpenUI and CloseUI only call the base Show and Hide and keep no state of their
 * own.
 */
using UnityEngine;

public class UISelectRoles : NGUIChildGUI {
    #region Variable

    private const string GUI_SMARTOBJECT_NAME = "UISelectRoles";
    public UIButton stageMap;
    public UIButton startBattle;
    public UIButton roleList;
    public UILabel stringSB;//出擊
    public UILabel stringRL;

    public UILabel stringSM;

    public UILabel stringTip;
    #endregion

    #region Property - Get / Set 屬性存取
    #endregion

    #region Unity Fun - Unity 內建程式

    #endregion

    #region UISelectRoles Fun - 類別相關程式
    private UISelectRoles() : base(GUI_SMARTOBJECT_NAME) { }

    public override void Initialize() {
        base.Initialize();

        stringSB.text = GameDataDB.GetString(5000); //出擊
        stringRL.text = GameDataDB.GetString(5001); // 名冊
        stringSM.text = GameDataDB.GetString(5501);
        stringTip.text = GameDataDB.GetString(27); //  Battle 提示
    }

    /// <summary>
    /// 開啓選擇角色的介面
    /// </summary>
    public void OpenUI() {
        Show();
    }

    /// <summary>
    /// 關閉選擇角色的介面
    /// </summary>
    public void CloseUI() {
        Hide();
    }
    #endregion
}
