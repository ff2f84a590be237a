/*
 * Loading screen with a progress slider and a logo. For Simplified or Traditional Chinese,
 * Initialize swaps the logo to a language-specific sprite from Atlas_Main01; for any other
 * language the prefab's logo is kept.
 */
using UnityEngine;

public class UILoading : NGUIChildGUI
{
	
	private const string GUI_SMARTOBJECT_NAME = "UILoading";
	
	public UISlider progressbar;
	public UISprite logo;

	// dont touch this.
	private UILoading() : base (GUI_SMARTOBJECT_NAME) {}

	// Use this for initialization
	public override void Initialize () {
        base.Initialize();
		
		if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese){
			UIAtlas atlas = ResourceManager.Instance.GetAtlas("Atlas_Main01",true);
			logo.atlas = atlas;
			logo.spriteName = "LOGO(GBK)";
		}
		else if (EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.TraditionalChinese){
			UIAtlas atlas = ResourceManager.Instance.GetAtlas("Atlas_Main01",true);
			logo.atlas = atlas;
			logo.spriteName = "LOGO";
		}
	}

}
