/*
 * Sets up the rank level-up popup. Initialize localizes its labels and picks title sprites for the
 * two Chinese variants, and SetStar selects the star sprite by rank.
 */
using UnityEngine;

public class UIRankLevelUp : NGUIChildGUI 
{
	/// <summary>
	/// UI 實例名稱
	/// </summary>
	private const string	GUI_SMARTOBJECT_NAME		= "UIRankLevelUp";
	
	public UILabel			Unlock;
	public UISprite			Star;
	public UISprite			Tile;
	public UISprite			Tile_L;
	public UIButton			CloseRankLevelUp;
	public UILabel			CloseLabel;
	
	private UIRankLevelUp() : base( "UIRankLevelUp" ) {}

	public override void Show()
	{
		base.Show();
	}

	public override void Initialize()
	{
		base.Initialize();
		//把文字給本地化
		Unlock.text = GameDataDB.GetString(5536);
		CloseLabel.text = GameDataDB.GetString(5537);
		// Languages other than these two keep the prefab's title sprites.
		if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
		{
			Tile.spriteName = "RankLevelUpTitle(GBK)";
			Tile_L.spriteName = "RankLevelUpTitle(GBK)(L)";
		}
		else if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.TraditionalChinese)
		{
			Tile.spriteName = "RankLevelUpTitle";
			Tile_L.spriteName = "RankLevelUpTitle(L)";
		}
	}

	public void SetStar(int troop)
	{
		// Builds the sprite name from the number; for example, troop 3 gives RankStar_3.
		Star.spriteName = string.Format( "RankStar_{0}", troop);
	}
}
