/*
 * Keeps one cloned map icon per node for each of four quest categories, building clones lazily
 * from template widgets and toggling their visibility. ShowQuestIcon picks the dictionary and
 * template by mission type, creates a clone the first time a node is seen, then activates it.
 * HideIcon deactivates every clone without removing any. Initialize sets language-specific sprites
 * and fills AllLoopZoneList, whose order decides the loop label text.
 */
using UnityEngine;
using System.Collections.Generic;

internal class UIQuestIcon : NGUIChildGUI {

	/// <summary>
	/// UI 實例名稱
	/// </summary>
	private const string	GUI_SMARTOBJECT_NAME		= "UIQuestIcon";

	/// <summary>
	/// Keyed by node ID. Entries are added by ShowQuestIcon and never removed, so a node's clone is
	/// reused on every later call.
	/// </summary>
	public Dictionary<int, GameObject> EventList;
	public Dictionary<int, GameObject> MainQuestList;
	public Dictionary<int, GameObject> SubQuestList;
	public Dictionary<int, GameObject> LoopQuestList;

	public List<int> AllLoopZoneList;
	public UISprite Event;
	public UISprite MainQuest;
	public UILabel LabelMainQuest;
	public UISprite SubQuest;
	public UILabel LabelSubQuest;
	public UILabel LabelLoopQuest;


	private UIQuestIcon() : base( "UIQuestIcon" ) {
		EventList 		= new Dictionary<int, GameObject>();
		MainQuestList	 = new Dictionary<int, GameObject>();
		SubQuestList 	= new Dictionary<int, GameObject>();
		LoopQuestList 	= new Dictionary<int, GameObject>();
		AllLoopZoneList  = new List<int>();
	}

	public override void Initialize()
	{
		base.Initialize();
		// Other languages keep the sprite names already set on the prefab.
		if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
		{
			Event.spriteName = "Event(GBK)";
			MainQuest.spriteName = "Quest(GBK)";
		}
		else if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.TraditionalChinese)
		{
			Event.spriteName = "Event";
			MainQuest.spriteName = "Quest";
		}

		// Order matters, because SetLoopZoneLevelLabel uses an entry's position as the string
		// offset.
		AllLoopZoneList.Add(2);
		AllLoopZoneList.Add(5);
		AllLoopZoneList.Add(8);
		AllLoopZoneList.Add(9);
		AllLoopZoneList.Add(13);
		AllLoopZoneList.Add(14);
		AllLoopZoneList.Add(17);
		AllLoopZoneList.Add(19);
		AllLoopZoneList.Add(21);
        AllLoopZoneList.Add(18);
	}
	
	public override void Show()
	{
		base.Show();
	}

	public void ShowEvent(int NodeID)
	{

	}

	public void ShowQuestIcon(QuestDBF.MissionType missionType, int NodeID)
	{
		Dictionary<int, GameObject> QuestList = null;
		GameObject QuestObject = null;
		switch(missionType)
		{
			// Main story and chapter-change missions share MainQuestList and the MainQuest
			// template.
			case QuestDBF.MissionType.TYPE_MAIN_STORY:
			case QuestDBF.MissionType.TYPE_ChangeChapter_STORY:
				QuestList = MainQuestList;
				QuestObject = MainQuest.gameObject;
				LabelMainQuest.text = GameDataDB.GetString(991);
				break;
			case QuestDBF.MissionType.TYPE_SUB_STORY:
				QuestList = SubQuestList;
				// A node already keyed in MainQuestList gets no sub quest icon. Any existing sub
				// clone there is hidden and the method returns.
				if(IsNodeAsSameAsMain(NodeID))
				{
					if (QuestList.ContainsKey(NodeID))
					{
						QuestList[NodeID].SetActive(false);
					}
					return;
				}
				QuestObject = SubQuest.gameObject;
				LabelSubQuest.text = GameDataDB.GetString(992);
				break;
			case QuestDBF.MissionType.TYPE_LOOP:
				QuestList = LoopQuestList;
				QuestObject = LabelLoopQuest.gameObject;
				SetLoopZoneLevelLabel(NodeID);
				break;
			default:
				break;
		}	

		if (!QuestList.ContainsKey(NodeID))
		{
			// The clone is created under the same parent as its template.
			GameObject QuestClone = NGUITools.AddChild(QuestObject.transform.parent.gameObject, QuestObject);
			QuestList.Add(NodeID, QuestClone);
		}

		QuestList[NodeID].SetActive(true);
	}

	void SetLoopZoneLevelLabel(int NodeID)
	{
		for(int i = 0, iMax= AllLoopZoneList.Count; i< iMax; ++i )
		{	
			// NodeID 8 sits at position 2, so the label gets string 983. A node that is not in the
			// list leaves the label text as it was.
			if(AllLoopZoneList[i] == NodeID)
			{
				LabelLoopQuest.text = GameDataDB.GetString(981 + i);
				break;
			}
		}
	}

	public void HideIcon()
	{
		foreach(GameObject g in EventList.Values)
		{
			g.SetActive(false);
		}
		foreach(GameObject g in MainQuestList.Values)
		{
			g.SetActive(false);
		}
		foreach(GameObject g in SubQuestList.Values)
		{
			g.SetActive(false);
		}
		foreach(GameObject g in LoopQuestList.Values)
		{
			g.SetActive(false);
		}
	}

	private bool IsNodeAsSameAsMain(int nodeID)
	{
		// Checks for a key only, and HideIcon never removes keys, so a node counts as main once a
		// main icon was ever created for it.
		foreach(int i in MainQuestList.Keys)
		{
			if (nodeID == i)
			{
				return true;
			}
		}
		return false;
	}
}
