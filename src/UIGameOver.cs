/*
 * Game-over menu that fills its three button labels from the localised string table when it is
 * initialised.
 */
using UnityEngine;
public class UIGameOver : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGameOver";

	public UIButton buttonRestart;

	public UIButton buttonMainMenu;

	public UIButton buttonLoadSave;

	public UILabel labelRestart;

	public UILabel labelMainMenu;

	public UILabel labelLoadSave;

	public UISprite spriteTitle;

	private UIGameOver() : base("UIGameOver")
    {
    }

    public override void Initialize()
    {
        base.Initialize();

        labelRestart.text = GameDataDB.GetString(5525);
        labelMainMenu.text = GameDataDB.GetString(5526);
        labelLoadSave.text = GameDataDB.GetString(6003);
        // Only Simplified Chinese switches the title to a sprite with the "(GBK)" suffix, so the
        // atlas must hold that variant. Every other language keeps the sprite name set on the
        // widget.
        if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
        {
            spriteTitle.spriteName = spriteTitle.spriteName + "(GBK)";
        }
        else if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.TraditionalChinese)
        {
        }
    }
}
