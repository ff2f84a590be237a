/*
 * Pages a hero roster into eight fixed slots of portrait buttons, leader marks, selection marks,
 * level labels and job icons. GetMemberData builds the shared resultList from role data.
 * RefreshMemberList, CheckNextPageAndSetButton and SetArmyTypeIcon then draw the page given by
 * pageIndex, which must be set first. Each slot method maps slot i to resultList[pageIndex * 8 +
 * i]. SetSelectButton and SetSelectMark place the single selection mark, and because
 * RefreshMemberList clears every selection mark, selection has to be reapplied after each refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UIMemberList : NGUIChildGUI
{
	/// <summary>
	/// UI 實例名稱
	/// </summary>
	private const string	GUI_SMARTOBJECT_NAME		= "UIMemberList";
	/// <summary>
	/// 角色頭圖 Button
	/// </summary>
	public UISprite[]		SpriteButtonBGs;
	/// <summary>
	/// 角色頭圖 Button Anchor
	/// </summary>
	public UIButton[]		ButtonMembers;
	/// <summary>
	/// 隊長標記 Sprite
	/// </summary>
	public UISprite[]		SpriteLeaderMarks;
	/// <summary>
	/// 選中標記 Sprite
	/// </summary>
	public UISprite[]		SpriteSelectMarks;
	/// <summary>
	/// 左箭頭 Button
	/// </summary>
	public UIButton			ButtonLeftArrow;
	/// <summary>
	/// 右箭頭 Button
	/// </summary>
	public UIButton			ButtonRightArrow;
	/// <summary>
	/// 左箭頭 Label
	/// </summary>
	public UILabel			LabelButtonLeftArrow;
	/// <summary>
	/// 右箭頭 Label
	/// </summary>
	public UILabel			LabelButtonRightArrow;
	/// <summary>
	/// 角色等級 Label
	/// </summary>
	public List<UILabel>	LabelRoleLvs;
	/// <summary>
	/// 職業類型 Sprite
	/// </summary>
	public List<UISprite>	SpriteJobPics;

	/// <summary>
	/// 一頁最大顯示人數
	/// </summary>
	public int				oneMemberPage
	{
		// Fixed at 8. Each per-slot array and list above is indexed by slot 0 to 7, so each needs
		// at least eight entries.
		get	{
			return 8;
		}
	}
	/// <summary>
	/// 目前頁面
	/// </summary>
	private int				m_pageIndex			= -1;
	/// <summary>
	/// 選中面圖
	/// </summary>
	private int				m_selectIndex;

	/// <summary>
	/// 查詢到的角色列表 (需抓技能表,所以需再記抓到的SQL資料)
	/// </summary>
	private List<RoleIcon>	resultList			= new List<RoleIcon>();

	private UIMemberList () : base( "UIMemberList" ) {}
	public UIMemberList ( string str ) : base( str ) {}
	/// <summary>
	/// Current page, which starts at -1 until set. The page methods use pageIndex * 8 as the first
	/// resultList index, so it should be 0 or more before they run.
	/// </summary>
	public int pageIndex
	{
		get	{
			return m_pageIndex;
		} set {
			m_pageIndex = value;
		}
	}

	/// <summary>
	/// Absolute index into resultList rather than a slot. SetSelectMark and SetSelectButton take it
	/// modulo 8 to find the slot.
	/// </summary>
	public int SelectBtnIndex
	{
		get	{
			return m_selectIndex;
		} set {
			m_selectIndex = value;
		}
	}

	private void Start()
	{
		for( int i = 0; i < oneMemberPage; i++ )
		{
			// Tags each portrait button with its slot number, so a click can be mapped back to
			// resultList through the current page.
			ButtonMembers[i].userData	= i;
		}
	}	
	
	/// <summary>
	/// 取得UI名稱
	/// </summary>
	/// <returns>UI名稱</returns>
	public static string GetUIName()
	{
		return GUI_SMARTOBJECT_NAME;
	}
	/// <summary>
	/// 取得成員資料
	/// </summary>
	/// <param name="roleList">角色列表</param>
	/// <returns>成員資料</returns>
	public List<RoleIcon> GetMemberData( Dictionary<int, RoleData> roleList )
	{
		// The list is cleared before the empty check, so an empty roleList leaves resultList empty
		// and returns null instead of the list.
		resultList.Clear();
		if( roleList.Count <= 0 )
		{
			Debug.LogError("roleList null error ");
			return null;
		}

		// Only Hero entries become icons. Entries lacking a RoleDBF or RoleImageDBF row are logged
		// and skipped, so resultList can be shorter than the hero count.
		foreach( RoleData RD in roleList.Values )
		{
			if( RD.Type != UnitType.Hero )
			{
				Debug.Log(string.Format("{0} is {1}", RD.roleGUID, RD.Type.ToString()));
				continue;
			}

			RoleDBF roleData		= GameDataDB.RoleDB.GetData( RD.roleGUID );
			if( roleData == null )
			{
				Debug.LogError("RefreshMemberList Get RoleDBF error ");
				continue;
			}

			RoleImageDBF iconData	= GameDataDB.RoleImageDB.GetData( roleData.RoleImage );
			if( iconData == null )
			{
				Debug.LogError("RefreshMemberList Get RoleImageDBF error ");
				continue;
			}

			RoleIcon icon			= new RoleIcon();

			icon.roledata			= RD;
			icon.AtlasHeadName		= iconData.AtlasHead;
			icon.SpriteHeadName		= iconData.SpriteHead2;
			resultList.Add( icon );
		}

		// Returns the field itself, so a later call to this method clears and refills the list the
		// caller already holds.
		return resultList;
	}

	/// <summary>
	/// 清除上次被選中的Mark
	/// </summary>
	public void RefreshSelectMark()
	{
		for( int i = 0; i < oneMemberPage; i++ )
		{
			SpriteSelectMarks[i].gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 把说有等级ui隐掉
	/// </summary>
	public void ClearLabelRoleLvs()
	{
		// Empties the text of every level label, including slots past the end of the page's data.
		for(int i=0;i<LabelRoleLvs.Count;i++)
		{
			LabelRoleLvs[i].text = string.Empty;
		}
	}

	/// <summary>
	/// 设置等级ui
	/// </summary>
	public void SetLabelRoleLv(int index,int lv)
	{
		LabelRoleLvs[index].text = lv.ToString();
	}

	/// <summary>
	/// 设置兵种小图
	/// </summary>
	/// <param name="index">ui的index</param>
	/// <param name="armyType">兵种type</param>
	/// <returns></returns>
	public bool SetJobPicSmallByType(int index,int armyType)
	{
		// The army type row's SmallIcon must be positive; otherwise the sprite is left as it was
		// and false is returned.
		int iconGUID = GameDataDB.ArmyTypeDB.GetData(armyType).SmallIcon;
		if(iconGUID <=0)
		{
			Debug.LogError(string.Format("SetJobPicSmall error index {0} armyType {1}",index,armyType));
			return false;
		}

		return SetJobPicSmallByIconID(iconGUID,SpriteJobPics[index]);
	}

	/// <summary>
	/// 通过兵种的IconGUID设置icon图片
	/// </summary>
	/// <param name="iconGUID">兵种的图片guid</param>
	/// <param name="sprite">兵种的图片</param>
	/// <returns></returns>
	public bool SetJobPicSmallByIconID(int iconGUID,UISprite sprite)
	{
		// A missing texture row leaves the sprite unchanged and returns false.
		TextureManagerDBF textureDBF = GameDataDB.TextureManagerDB.GetData( iconGUID );
		if(textureDBF == null)
		{
			Debug.LogError(string.Format("SetJobPicSmall error textureDBF == null"));
			return false;
		}
		Utility.ChangeAtlasSprite(sprite,textureDBF.AtlasName,textureDBF.TextureName);

		return true;
	}

	/// <summary>
	/// 刷新目前页数成员
	/// </summary>
	public void RefreshMemberList()
	{
		// With pageIndex 1 and 10 entries, slots 0 and 1 show entries 8 and 9. Slots 2 to 7 get
		// empty portraits, no leader mark and empty level text.
		int pageStart = pageIndex * oneMemberPage;

		ClearLabelRoleLvs();
		//底圖判斷
		for( int i = 0; i < oneMemberPage; i++ ) 
		{
			//依輸入狀況分別顯示
			if( resultList.Count <= pageStart + i )
			{
				Utility.ChangeAtlasSprite(SpriteButtonBGs[i],string.Empty,string.Empty);
				SpriteLeaderMarks[i].gameObject.SetActive( false );
				continue;
			}
			Utility.ChangeAtlasSprite(SpriteButtonBGs[i],resultList[pageStart+i].AtlasHeadName,resultList[pageStart+i].SpriteHeadName);

			// A slot's leader mark is shown only when its role GUID equals the game data system's
			// leaderID.
			if( resultList[pageStart+i].roledata.roleGUID == EOA4Application.instance.m_GameDataSystem.leaderID )
			{
				SpriteLeaderMarks[i].gameObject.SetActive( true );
			}
			else
			{
				SpriteLeaderMarks[i].gameObject.SetActive( false );
			}

			SetLabelRoleLv(i,resultList[pageStart+i].roledata.Lv);
		}

		// Clears all selection marks last, so selection has to be redrawn with SetSelectMark or
		// SetSelectButton after a refresh.
		RefreshSelectMark();
	}

	/// <summary>
	/// 依據總計顯示人數判斷下一頁與上一頁的Enable
	/// </summary>
	public void CheckNextPageAndSetButton()
	{
		// The right arrow is enabled only when entries exist past this page. With 16 entries, page
		// 0 puts the next page start at 8 and enables it, while page 1 puts it at 16 and disables
		// it. The left arrow is enabled on any page after the first.
		int nextPageStart			= ( pageIndex + 1 )* oneMemberPage;

		if( resultList.Count <= nextPageStart )
		{
			ButtonRightArrow.isEnabled	= false;
		}
		else 
		{
			ButtonRightArrow.isEnabled	= true;
		}


		if( pageIndex > 0 )
			ButtonLeftArrow.isEnabled	= true;
		else
			ButtonLeftArrow.isEnabled	= false;
	}

	/// <summary>
	/// 取得選擇標籤
	/// </summary>
	/// <param name="val">初始值</param>
	/// <returns>選擇標籤</returns>
	public bool SetSelectButton( int val )
	{
		// Turns slot val into an absolute index; for example, page 2, slot 3 gives 19.
		// SelectBtnIndex is stored even when that index is past the list end and false is
		// returned, in which case the marks are left unchanged.
		SelectBtnIndex		= pageIndex * oneMemberPage;
		SelectBtnIndex		+= val;

		if( resultList.Count <= SelectBtnIndex )
		{
			return false;
		}

		RefreshSelectMark();
		SpriteSelectMarks[SelectBtnIndex % oneMemberPage].gameObject.SetActive( true );

		return true;
	}

	public List<RoleIcon> GetResultList()
	{
		return resultList;
	}

	/// <summary>
	/// Takes an absolute resultList index, not a slot.
	/// </summary>
	public RoleIcon GetRoleIcon(int index)
	{
		return resultList[index];
	}

	public void SetArmyTypeIcon()
	{
		// Loops over the job icon list's own length. Slots past the data end get an empty sprite,
		// and the rest take their small icon from the role's army type.
		for( int idx = 0; idx < SpriteJobPics.Count; idx++ )
		{
			if(idx + pageIndex*oneMemberPage >= resultList.Count)
			{
				Utility.ChangeAtlasSprite(SpriteJobPics[idx],string.Empty,string.Empty);
				continue;
			}

			int iconGUID = resultList[idx + pageIndex*oneMemberPage].roledata.getArmyType().SmallIcon;
			SetJobPicSmallByIconID(iconGUID,SpriteJobPics[idx]);
		}
	}

	public void SetSelectMark()
	{
		// Shows the mark for the stored selection without clearing other marks or checking the
		// list length.
		SpriteSelectMarks[SelectBtnIndex % oneMemberPage].gameObject.SetActive( true );
	}
}
