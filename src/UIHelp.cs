/*
 * Builds a scrollable list of help entries. CreateToggles clones CloneToggle into Grid once per
 * help GUID, stores the GUID on the button, attaches the caller's click handler and fills in a
 * name and a portrait. The portrait comes from the role that speaks in the entry's linked story
 * record. Show waits one frame before refreshing the scroll view position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIHelp : NGUIChildGUI {
	
	private const string GUI_SMARTOBJECT_NAME = "UIHelp";
	
	public UIScrollView ScrollView;
	public UIScrollBar ScrollBar;
	public UIGrid Grid;
	public GameObject CloneToggle;		// 本體，是別的 Toggle 的 clone 來源 
	private bool refresh = true;		// 是否要重整資料 
	public List<UIButton> ButtonList;
	
	// dont touch this.
	private UIHelp() : base(GUI_SMARTOBJECT_NAME) {}
	
	private UILabel getNameLabel( GameObject m_main ){
		Transform LabelName = m_main.transform.FindChild("Label(Name)");
		return LabelName.GetComponent<UILabel>();
	}
		
	private UISprite getIcon( GameObject m_main ){
		Transform Icon = m_main.transform.FindChild("Sprite(Picture)");
		return Icon.GetComponent<UISprite>();
	}
	
	public void CreateToggles( List<int> GUIDs, UIEventListener.VoidDelegate onClick ){
		
		// ButtonList is refilled in the order of GUIDs.
		ButtonList.Clear();
		for (int i = 0; i < GUIDs.Count; i++) {
			GameObject gameobj = NGUITools.AddChild(Grid.gameObject,CloneToggle);
			// NGUITools parents the clone; Grid.AddChild also registers it for grid layout.
			Grid.AddChild(gameobj.transform);
			UIButton button = gameobj.GetComponent<UIButton>();
			// The help GUID is stored in userData, so a click handler can tell which entry was
			// pressed.
			button.userData = GUIDs[i];
			button.gameObject.SetActive(true);
			UIEventListener.Get(button.gameObject).onClick += onClick;		// 設定點擊事件
			ButtonList.Add(button);
			
			SetToggleData(gameobj,GUIDs[i]);
		}
		
		// Lets the scroll view recompute its content bounds after the new children are added.
		ScrollView.InvalidateBounds();
	}
	
	// 設定每個 {Toggle} 內的資料，應該要從 csv 檔內手動輸入比較好。
	private void SetToggleData( GameObject go ,int GUID ){
		
		UILabel label = getNameLabel(go);
		UISprite Pic = getIcon(go);
		HelpDBF dbf = GameDataDB.HelpDB.GetData(GUID);
		// An unknown GUID leaves the clone's default label and picture.
		if( dbf == null )
			return;
		label.text = GameDataDB.GetString( dbf.HelpNameID );
		// 利用故事的人物圖片
		StoryDefine.StoryDBF storydbf = GameDataDB.StoryDB.GetData( dbf.StoryID );
		// If TalkRole matches none of the three cases, this default RoleDBF supplies the RoleImage
		// ID.
		RoleDBF roledbf = new RoleDBF();
		
		switch(storydbf.TalkRole){
			
		case (int)StoryDefine.StoryDBF.TALK_ROLE.LEFT:
			roledbf = GameDataDB.RoleDB.GetData( storydbf.LeftRole );
			break;
		case (int)StoryDefine.StoryDBF.TALK_ROLE.MIDDLE:
			roledbf = GameDataDB.RoleDB.GetData( storydbf.MiddleRole );
			break;
		case (int)StoryDefine.StoryDBF.TALK_ROLE.RIGHT:
			roledbf = GameDataDB.RoleDB.GetData( storydbf.RightRole );
			break;
		}

		RoleImageDBF roleImageDBF = GameDataDB.RoleImageDB.GetData( roledbf.RoleImage );
		Utility.ChangeAtlasSprite(Pic,roleImageDBF.AtlasHead,roleImageDBF.SpriteHead2);
	}

	public override void Show()
	{
		base.Show();            //要先設定 text 和 scalestyle 這樣才可以正確的取得 gameObject.collider.bounds
		
		// 延遲一個 framce 再觸發
		StartCoroutine(DelayRefreshScrollView());
	}
	
	private IEnumerator DelayRefreshScrollView(){
		
		// Waiting one frame lets the shown widgets settle before the scroll view is updated.
		yield return null;
		// 強制更新 ScrollBar 
		ScrollView.UpdatePosition();
	}

}
