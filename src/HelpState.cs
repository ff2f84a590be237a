/*
 * Lists a button for each unlocked tutorial and plays that tutorial's story when it is clicked.
 * Both the panel's close event and its close button pop the state. Handlers are detached on
 * suspend and end.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework;

public class HelpState : EOA4ScenesState{
	private UIHelp teach;
	
	public HelpState(string name, string sceneName, GameApplication gameApplication)
		:base(name, sceneName, gameApplication){}
	
	public override void begin(){
		Debug.Log("HelpState begin");
		
		base.begin();
		
		teach = gameApplication.guiManager.AddGUI<UIHelp>(typeof(UIHelp).Name, 0, true);
			
		gameApplication.guiManager.Initialize();
		
		connect();
		
		// The title text comes from string 5997.
		teach.LabelTitle.text = GameDataDB.GetString(5997);
		
		CreateTeachDataList();
		
		teach.ShowNow();
	}
	
	public override void end(){
		Debug.Log("HelpState End");
		
		teach.Hide();
		
		disconnect();
		gameApplication.guiManager.DeleteGUI(typeof(UIHelp).Name);
	}
	
	/// <summary>
	/// Hides the panel and detaches its handlers while another state is on top; resume reverses
	/// both.
	/// </summary>
	public override void suspend(){
		disconnect();
		teach.Hide();
	}
	
	public override void resume(){
		connect();
		teach.Show();
	}
	
	void connect(){
		teach.onCloseButtonClick += OnClickButtonClose;
		UIEventListener.Get(teach.ButtonClose.gameObject).onClick += OnClose;
		
		foreach(UIButton btn in teach.ButtonList)
		{
			UIEventListener.Get(btn.gameObject).onClick += OnClick;
		}
	}
	
	void disconnect(){
		teach.onCloseButtonClick -= OnClickButtonClose;
		UIEventListener.Get(teach.ButtonClose.gameObject).onClick -= OnClose;
		
		foreach(UIButton btn in teach.ButtonList)
		{
			UIEventListener.Get(btn.gameObject).onClick -= OnClick;
		}
	}
	
	public void OnClickButtonClose(){
		Debug.Log("OnClickButtonClose ");
		gameApplication.PopState();
	}
	
	public void OnClose(GameObject go){
		Debug.Log("OnClose ");
		gameApplication.PopState();
	}
	
	void OnClick(GameObject go){
		Debug.Log("OnClick");
		UIButton Btn = go.GetComponent<UIButton>();
		// The button's userData is read as the help row ID whose story is then played.
		HelpDBF heapData = GameDataDB.HelpDB.GetData((int)Btn.userData);
		Debug.Log(heapData.StoryID);
		EventCommand.StoryUI(heapData.StoryID, false);
	}
	
	public void CreateTeachDataList(){
		List<int> valList = new List<int>();
		//	这里32 在程序里面被写死，如果有需求增加教程，请修改这个值
		int maxHelpID = 32;
		//	HelpData 的count 是递增的，如果需要修改，这里需要修改32 成GameDataDB.HelpDB.GetCount()
		for(int i = 0; i < maxHelpID; i ++)
		{
			// Flag index i maps to help ID i + 1: with flag 0 set ID 1 is listed, and with flag 31
			// set ID 32 is listed.
			if (gameApplication.m_HelpSystem.TeachFlags.Get(i)) valList.Add(i + 1);
		}
		
		// With no flags set, no toggles are created.
		if(valList.Count != 0)
		{
			teach.CreateToggles(valList, OnClick);
		}
	}
}
