/*
 * Wraps one toggle entry: it binds the background, checkmark, power label, portrait, army picture,
 * name, level and mask children by name, and carries a non-negative GUID.
 */
using UnityEngine;

public class UIToggleObject 
{
	/// <summary>
	/// 主物件
	/// </summary>
	public UIToggle			m_main;
	/// <summary>
	/// 按鈕
	/// </summary>
	public UISprite			m_background;
	/// <summary>
	/// 勾選標記
	/// </summary>
	public UISprite			m_checkmark;
	/// <summary>
	/// 戰力
	/// </summary>
	public UILabel			m_fight;
	/// <summary>
	/// 角色圖片
	/// </summary>
	public UISprite			m_picture;
	/// <summary>
	/// 兵的圖片
	/// </summary>
	public UISprite			m_armyPic;
	/// <summary>
	/// 名稱文字
	/// </summary>
	public UILabel			m_content;
	/// <summary>
	/// 等級文字
	/// </summary>
	public UILabel			m_lv;
	/// <summary>
	/// 遮罩
	/// </summary>
	public GameObject		m_Mask;

	private int				m_GUID;
	
	public UIToggleObject ()
	{}
	
	public int GUID
	{
		get{ return m_GUID;}
		// Values of zero or less are stored as 0; for example, -5 becomes 0.
		set{ m_GUID = value>0 ? value : 0;}
	}

	/// <summary>
	/// 設定物件
	/// </summary>
	public void SetData(UIToggle main)
	{
		// A null toggle returns early, leaving every field and the GUID unchanged.
		if(main == null)
			return;

		m_main					= main;
		
		Transform trans			= m_main.transform.FindChild( "Background" );
		m_background			= trans.GetComponent<UISprite>();

		trans					= m_main.transform.FindChild( "Checkmark" );
		m_checkmark				= trans.GetComponent<UISprite>();

		// The power label is looked up under the checkmark rather than under the toggle root.
		trans					= m_checkmark.transform.FindChild( "Label(Fight)" );
		m_fight					= trans.GetComponent<UILabel>();

		trans					= m_main.transform.FindChild( "Sprite(Picture)" );
		m_picture				= trans.GetComponent<UISprite>();

		trans					= m_main.transform.FindChild( "Sprite(ArmyPic)" );
		m_armyPic				= trans.GetComponent<UISprite>();
		
		trans					= m_main.transform.FindChild( "Label(Name)" );
		m_content				= trans.GetComponent<UILabel>();
		
		trans					= m_main.transform.FindChild( "Label(LV)" );
		m_lv					= trans.GetComponent<UILabel>();

		m_Mask					= m_main.transform.FindChild("Mask").gameObject;
		
		// Binding resets the GUID to 0, so any GUID has to be assigned after SetData.
		GUID					= 0;
	}
}
