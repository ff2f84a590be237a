/*
 * Codex overview panel that, on initialisation, fills its three section titles from the localised
 * string table.
 */
using UnityEngine;
public class UIGuideAllInfo : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGuideAllInfo";

    public UILabel PartyNote;

    public UILabel SkillNote;

    public UILabel PetNote;

    public UILabel PartyNoteTitle;

    public UILabel SkillNoteTitle;

    public UILabel PetNoteTitle;

    private UIGuideAllInfo() : base("UIGuideAllInfo")
    {
    }

    public override void Initialize()
    {
        base.Initialize();

        PartyNoteTitle.text = GameDataDB.GetString(5522);
        SkillNoteTitle.text = GameDataDB.GetString(5523);
        PetNoteTitle.text = GameDataDB.GetString(5524);
    }

    public void SetPartyInfo()
    {

    }

    public void SetSkillInfo()
    {

    }

        
    public void SetPetInfo()
    {

    }
}
