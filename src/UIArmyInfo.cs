/*
 * Army information window for a role. The inspector assigns its buttons, labels, sprites, slider
 * and avatar root. SetUILabel fills the fixed captions from the game string table and clears the
 * money and rank-name labels. SetHelfLengthPhoto looks up the role and then its image record to
 * swap the bust sprite's atlas and sprite. CheckPetButton shows the pet button only when the game
 * data system reports that a pet exists.
 */
using UnityEngine;
using EOProto.CS.MainServer;

public class UIArmyInfo : NGUIChildGUI
{
	public  UIButton ButtonSelectRole;

	public  UIButton ButtonSelectPet;
	
	public  UIButton ButtonSelectLeader;
	// labels
	public  UILabel  LabelUITitle ;
	public  UILabel  LabelButtonClose ;
	public  UILabel  LabelButtonSelectRole ;
	public  UILabel LabelButtonSelectPet;
	public  UILabel  LabelMoney ;
	public  UILabel  LabelRankTitle ;
	public  UILabel  LabelRankName ;
	public  UILabel  LabelButtonSelectLeader ;
	
	// sprites
	public  UISprite  SpriteRankValue ;
	public  UISprite  SpriteLeftTop ;
	public  UISprite  SpriteRightBottom ;
	
	// sliders
	
	public  UISlider SliderFeat ;
	public  UILabel  LabelSliderFeat ;
	
	public UISprite SpriteRotatinArea;
	
	// Avatar photo
	
	public UISprite SpriteBust;
	
	public UIWidget AvatarRoot;

	public int avatarSize = 2;

	public int viewPortSize = 3;

	public Vector3 avatarLocal = new Vector3( 50f , 0f , 0f );

	public Vector3 avatatCameraLocal = new Vector3( 50f , 1.5f , 2f );

	public int rotateSpeed = 4;

#region Unique GUI settings
	
	private const string GUI_SMARTOBJECT_NAME = "UIArmyInfo";
	
	private UIArmyInfo() : base(GUI_SMARTOBJECT_NAME){}

#endregion
	
	void Start () 
	{
	}

	/// <summary>
	/// Returns the name passed to the base constructor, so other code can refer to this window by
	/// that name.
	/// </summary>
	public static string GetUIName()
	{
		return GUI_SMARTOBJECT_NAME;
	}

	public void SetUILabel()
	{
		LabelTitle.text = 			GameDataDB.GetString( 6159 );
		LabelRankTitle.text =  		GameDataDB.GetString( 6160 );
		LabelButtonSelectRole.text =  GameDataDB.GetString( 6161 );
		LabelButtonSelectLeader.text =GameDataDB.GetString( 6162 );
		LabelButtonSelectPet.text =   GameDataDB.GetString( 6168 );
		
		
		LabelMoney.text = 				string.Empty;
		LabelRankName.text = 			string.Empty;
	}

	/// <summary>
	/// 設定半身像圖片
	/// </summary>
	/// <param name="roleGUID"></param>
	public void SetHelfLengthPhoto( int roleGUID )
	{
		// The role record gives an image ID, and the image record gives the bust atlas and sprite.
		// If either lookup returns null, the current portrait stays unchanged.
		RoleDBF roledbf = GameDataDB.RoleDB.GetData(roleGUID);
		if( null == roledbf ) return ;
		RoleImageDBF roleImg = GameDataDB.RoleImageDB.GetData( roledbf.RoleImage ) ;
		if( null == roleImg ) return ;
		Utility.ChangeAtlasSprite( SpriteBust , roleImg.AtlasBust , roleImg.SpriteBust ) ;
	}
	
	public void CheckPetButton(RoleData roledata)
	{
		RoleDBF roledbf = roledata.getRole();
		// Visibility depends only on whether the game data system reports a pet.
		if(EOA4Application.instance.m_GameDataSystem.HavePet())
		{
			ButtonSelectPet.gameObject.SetActive(true);
			
		}else
		{
			ButtonSelectPet.gameObject.SetActive(false);
		}
	}
}
