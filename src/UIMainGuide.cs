/*
 * Paged card view of guide entries. ChangePage picks the Role or Monster dictionary, skips the
 * entries on earlier pages and fills each card with the next entry, hiding cards past the end.
 * Pages are 1-based and follow the dictionary's enumeration order. A card's name shows only once
 * its entry has a guide bit, and its picture shows only with four or more.
 */
using UnityEngine;
using System.Collections.Generic;

// NGUI GUI
public class UIMainGuide : NGUIChildGUI {
	
	private const string GUI_SMARTOBJECT_NAME = "UIMainGuide";

	public UIButton ButtonUpArrow;
	public UIButton ButtonDownArrow;
	
	public UILabel LabelNowCount;
	public UILabel LabelMaxCount;
	
	public List<UIGuideCard> CardList = new List<UIGuideCard>();
	
	private AngelGuideSystem AngelGuideSystem;
	/// <summary>
	/// Set by ChangePage and read by GetGuideData, which therefore returns the dictionary of the
	/// last page shown.
	/// </summary>
	private AngelGuideState.GuideType MainType;
	
	// dont touch this.
	private UIMainGuide() : base(GUI_SMARTOBJECT_NAME) {}
	
	public override void Initialize	() {
        base.Initialize();
		AngelGuideSystem = EOA4Application.instance.m_AngelGuideSystem;			
	}
	
	// 換頁的動作
	public void ChangePage(int page, AngelGuideState.GuideType type)
	{
		Debug.Log ("page :"+page);
		
		LabelNowCount.text = page.ToString();
		MainType = type;
		
		System.Collections.Generic.Dictionary<int,GuideData>.Enumerator Interator = GetGuideData().GetEnumerator();
		
		//page
		for (int i = 0; i < (CardList.Count*(page-1)); i++) {
			Interator.MoveNext();
		}
		
		for (int i = 0; i < CardList.Count; i++) {
			
			// With 14 entries, 6 cards and page 3, cards 0 and 1 show entries 12 and 13, and cards
			// 2 to 5 are hidden.
			if( (i+(CardList.Count*(page-1))) >= GetGuideData().Count )
			{
				CardList[i].gameObject.SetActive(false);
			}
			else
			{
				CardList[i].gameObject.SetActive(true);
				Interator.MoveNext();
				GuideData data = Interator.Current.Value;
				Debug.Log(Interator.Current.Key);
				AngelPictureDBF DBF = GameDataDB.AngelPictureDB.GetData(data.AngelPictureGUID);
				
				// The star count equals the number of guide bits.
				CardList[i].SetStarCount( data.GuideBits.Count );
				CardList[i].userData = data.AngelPictureGUID;
				
				if(data.GuideBits.Count > 0){
					// 替換名字
					CardList[i].SetCardName( GameDataDB.GetString( DBF.PictureName ) );
				}
				else{
					CardList[i].SetCardName("????");
				}
				
				if( IsOpenPicture(data.AngelPictureGUID) )
				{
					TextureManagerDBF texDBF = GameDataDB.TextureManagerDB.GetData(DBF.TexManager);
					// 替換圖片
					CardList[i].SetPicture( texDBF.AtlasName , texDBF.TextureName );
				}
				else
				{
					CardList[i].HidePicture();
				}
			}
		}
	}
	
	public bool IsOpenPicture(int index)
	{
		// The picture unlocks at four or more guide bits; index is an AngelPictureGUID.
		return ( this.AngelGuideSystem.GetGuideData(index).GuideBits.Count >= 4 );
	}
	
	public Dictionary<int, GuideData> GetGuideData ()
	{
		// Any type other than Role falls back to MonsterList.
		if( MainType == AngelGuideState.GuideType.Role)
		{
			return this.AngelGuideSystem.RoleList;
		}
		return this.AngelGuideSystem.MonsterList;
	}
}
