/*
 * Title menu. Initialize fills each assigned button label from the string table and sets the
 * version text, the language-specific logo and health advice, and the retail info; labels left
 * unassigned are skipped. GetLastSaveFile builds the path of the save slot chosen by the save
 * system and returns it only if that file exists.
 */
using UnityEngine;
using System.IO;

// NGUI GUI
class UIMain : NGUIChildGUI {
    /// <summary>
    /// String table IDs for the menu labels.
    /// </summary>
    const int StaffstringID = 2001;
    const int NewGamestringID = 2002;
    const int LoadGamestringID = 2003;
    const int OptionstringID = 2004;
    const int QuitGamestringID = 2005;
	const int HealthAdvicestringID = 2023;
	
	private const string GUI_SMARTOBJECT_NAME = "UIMain";

    public UIButton buttonStaff;
    public UIButton buttonNewGame;
    public UIButton buttonLoadGame;
    public UIButton buttonOption;
    public UIButton buttonQuitGame;

    public UILabel labelStaff;
    public UILabel labelNewGame;
    public UILabel labelLoadGame;
    public UILabel labelOption;
    public UILabel labelQuitGame;

    public UISprite spriteLogo;

    public UILabel labelHealthAdvice;
    public UILabel labelVersion;
    public UILabel labelRetailInfo;
	
	// dont touch this.
	private UIMain() : base(GUI_SMARTOBJECT_NAME) {}
	
	// Use this for initialization
	public override void Initialize() {
        base.Initialize();
		
		if( null != this.labelStaff ) this.labelStaff.text = GameDataDB.GetString( StaffstringID );
		if( null != this.labelNewGame ) this.labelNewGame.text = GameDataDB.GetString( NewGamestringID );
		if( null != this.labelLoadGame ) this.labelLoadGame.text = GameDataDB.GetString( LoadGamestringID );
		if( null != this.labelOption ) this.labelOption.text = GameDataDB.GetString( OptionstringID );
		if( null != this.labelQuitGame ) this.labelQuitGame.text = GameDataDB.GetString( QuitGamestringID );
		
        if (null != labelVersion)
        {
            // A numeric version of 1.5 is shown as "Ver 1.50".
            labelVersion.text = string.Format("Ver {0:0.00}", GameDefine.GAME_UPDATE_VERSION);
        }
		
		// Only Simplified Chinese shows the health advice and Traditional Chinese clears it; other
		// languages leave the logo and advice unchanged.
		if (EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese){
			
			spriteLogo.spriteName = "LOGO(GBK)";
			if(null != this.labelHealthAdvice ) 
				this.labelHealthAdvice.text = GameDataDB.GetString( HealthAdvicestringID );
		}
		else if (EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.TraditionalChinese){
			
			spriteLogo.spriteName = "LOGO";
			if(null != this.labelHealthAdvice ) 
                this.labelHealthAdvice.text = string.Empty;
		}

        if(null != labelRetailInfo)
        {
            this.labelRetailInfo.text = EOA4Application.instance.m_RetailInfo;
        }
	}
	
	public string GetLastSaveFile()
	{
		int slot = EOA4Application.instance.m_SaveloadSystem.GetSaveNewSlot();
		// 查詢是否有存檔
		string fullPath = EOA4Application.instance.m_SaveloadSystem.m_GameSavePath + string.Format("S{0:00}", slot) + ".SAV";
		if (File.Exists(fullPath) == false)
		{
			return null;
		}
		return fullPath;
	}
}
