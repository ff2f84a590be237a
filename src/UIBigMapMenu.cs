/*
 * Big map menu panel. Initialize fills the title, guide and army labels from string table entries,
 * and SetZoneMap shows a zone name looked up by its string ID.
 */
using UnityEngine;
using UnityEngine.UI;

class UIBigMapMenu : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIBigMapMenu";

    public UIButton buttonOptions;
    public UIButton buttonReturn;
    public UIButton buttonArmy;
    public UIButton buttonGuide;
    public UILabel LabelGuide;
    public UILabel LabelArmy;
    public UILabel LabelZoneName;
    UIBigMapMenu()
        : base(GUI_SMARTOBJECT_NAME)
    {

    }

    public override void Initialize()
    {
        base.Initialize();

        LabelTitle.text =   GameDataDB.GetString(5505);
        LabelGuide.text = GameDataDB.GetString(5506);
        LabelArmy.text = GameDataDB.GetString(5507);
    }

    public void SetZoneMap(int stringID)
    {
        LabelZoneName.text = GameDataDB.GetString(stringID);
    }
}
