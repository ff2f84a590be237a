/*
 * Navigation bar for the codex. It switches between the main list panel, with its role and monster
 * tabs, and the card-detail panel, with its two info tabs and a story tab. Each Show method
 * activates one panel, hides the other and disables the button of the mode being shown, so that
 * button cannot be pressed again while its view is up.
 */
using UnityEngine;
public class UIGuideButton : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGuideButton";

	public UIPanel PanelMain;

	public UIButton ButtonRole;

	public UIButton ButtonMonster;

	public UIPanel PanelCardInfo;

	public UIButton ButtonInfo1;

	public UIButton ButtonInfo2;

	public UIButton ButtonStory;

	public UILabel LabelRole;

	public UILabel LabelMonster;

	public UILabel LabelInfo1;

	public UILabel LabelInfo2;

	public UILabel LabelStory;

	public UISprite SpriteStoryBG;

	private UIGuideButton() : base("UIGuideButton")
    {
    }

    public override void Initialize()
    {
        base.Initialize();

        LabelInfo1.text = GameDataDB.GetString(5516);
        LabelInfo2.text = GameDataDB.GetString(5517);
        LabelStory.text = GameDataDB.GetString(5518);
        LabelRole.text = GameDataDB.GetString(5519);
        LabelMonster.text = GameDataDB.GetString(5520);
        // LabelTitle is not declared here, so it comes from the base class.
        LabelTitle.text = GameDataDB.GetString(5521);
    }

    public void ShowMainRoleGuide()
    {
        PanelMain.gameObject.SetActive(true);
        PanelCardInfo.gameObject.SetActive(false);

        ButtonRole.isEnabled = false;
        ButtonMonster.isEnabled = true;
    }

    public void ShowMainMonsterGuide()
    {
        PanelMain.gameObject.SetActive(true);
        PanelCardInfo.gameObject.SetActive(false);

        ButtonRole.isEnabled = true;
        ButtonMonster.isEnabled = false;
    }

    public void ShowCardInfo1Mode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(true); 

        ButtonInfo1.isEnabled = false;
        ButtonInfo2.isEnabled = true;
        ButtonStory.isEnabled = true;
    }

    public void ShowCardInfo2Mode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(true);

        ButtonInfo1.isEnabled = true;
        ButtonInfo2.isEnabled = false;
        ButtonStory.isEnabled = true;
    }

    public void ShowStoryMode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(true);

        ButtonInfo1.isEnabled = true;
        ButtonInfo2.isEnabled = true;
        ButtonStory.isEnabled = false;
    }

    /// <summary>
    /// Monster detail has no tabs, so both panels are hidden together.
    /// </summary>
    public void ShowMonsterInfoMode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(false);
    }
}
