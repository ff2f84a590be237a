/// <summary>
/// Holds references to the system menu's buttons, their layout grid and their labels, assigned from
/// the scene, and adds no behavior beyond the base GUI class.
/// </summary>
class UISystemOption : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UISystemOption";
    public UIGrid buttonGrid;
    public UIButton buttonSysSetting;
    public UIButton buttonSysSave;
    public UIButton buttonSysLoad;
    public UIButton buttonHelp;

    public UIButton buttonSysBackToMenu;
    public UIButton buttonSysLeaveGame;
    public UIButton buttonSysReturn;

    public UIButton buttonSysGotoBigMap;

    public UILabel LabelSysSetting;
    public UILabel LabelSysSave;
    public UILabel LabelSysLoad;
    public UILabel LabelHelp;
    
    public UILabel LabelSysBackToMenu;
    public UILabel LabelSysLeaveGame;
    public UILabel LabelSysReturn;

    public UILabel LabelSysGotoBigMap;

    #region 

    /// <summary>
    /// Private, so no code outside this class can create one with new; the GUI name is handed to
    /// the base constructor.
    /// </summary>
    private UISystemOption()
        : 
        base("UISystemOption")
    {
    }
    #endregion 
}
