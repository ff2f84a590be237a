/*
 * Fills a tooltip from a skill row and keeps it beside the mouse cursor while shown. SetSkillTip
 * writes the skill's name, MP cost, element name, note and both icons. Show turns on cursor
 * following in Update, and Hide turns it off.
 */
using UnityEngine;

public class UISkillTip : NGUIChildGUI {
	#region Variable
	private const string GUI_SMARTOBJECT_NAME = "UISkillTip";
	private bool followMouse = false;

	public UILabel mpTitle;
	public UILabel mp;
	public UILabel note;
	public UILabel propertyTitle;
	public UILabel property;
	public UILabel skillName;
	public UISprite skillIcon;
	public UISprite propertyIcon;
	public UISprite Background;
	public int deltaX;
	public int deltaY ;

	#endregion

	#region Property - Get / Set 屬性存取
	#endregion

	#region Unity Fun - Unity 內建程式
	#endregion

	#region UISkillTip Fun - 類別相關程式
	private UISkillTip() : base(GUI_SMARTOBJECT_NAME) { }

	public static string GetUIName() { return GUI_SMARTOBJECT_NAME; }

	public void SetSkillTip(int GUID) {
		SkillDBF dbf = GameDataDB.SkillDB.GetData(GUID);
		// An unknown GUID logs an error and leaves the previous tooltip text as it was.
		if(dbf == null)
		{
			Debug.LogError("skilldbf錯誤 GUID = " + GUID.ToString());
			return;
		}

		skillName.text = GameDataDB.GetString(dbf.SkillName);
		mpTitle.text = "MP";
		mp.text = dbf.cost.ToString();

		propertyTitle.text = GameDataDB.GetString(5090);//屬性:
		// Elements other than the six listed leave the property text unchanged.
		switch(dbf.Element)
		{
			case ElementType.Light:
				property.text = GameDataDB.GetString(5051); //光
				break;
			case ElementType.Dark:
				property.text = GameDataDB.GetString(5052); //闇
				break;
			case ElementType.Earth:
				property.text = GameDataDB.GetString(5053); //土
				break;
			case ElementType.Water:
				property.text = GameDataDB.GetString(5054); //水
				break;
			case ElementType.Fire:
				property.text = GameDataDB.GetString(5055); //火
				break;
			case ElementType.Wind:
				property.text = GameDataDB.GetString(5056); //風
				break;
		} 
		
		note.text = GameDataDB.GetString(dbf.DynNoteID);

		Utility.ChangeAtlasSprite(skillIcon, dbf.getAtlasName(), dbf.SkillIcon);
        Utility.ChangeAtlasSprite(propertyIcon, dbf.getAtlasName(), dbf.getElementSprite());
	} 

	public override void Show()
	{	
		base.Show();
		followMouse = true;
	}

	void Update()
	{
		if(followMouse)
		{
			Vector2 size = GameMouseCursor.instance.GetCursorSize();
			size /=2.0f;
			// The offsets are half the cursor size plus half the background size, placing the
			// tooltip's centre up and to the right of the pointer. For example, a 32x32 cursor and
			// a 200x100 background at mouse (500,300) give (616,366).
			float nx = Input.mousePosition.x + size.x + Background.width/2.0f;
			float ny = Input.mousePosition.y + size.y + Background.height / 2.0f;
			// The screen point is converted to world space with the camera that renders the UI
			// layer.
			Camera cam = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());
			Background.transform.position = cam.ScreenToWorldPoint(new Vector3(nx,ny,0.0f));
		}
	}
	public override void Hide(){
		base.Hide();
		followMouse = false;
	}
	#endregion
}
