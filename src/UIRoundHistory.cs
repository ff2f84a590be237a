/*
 * Lists past rounds as clickable rows, newest first, and raises RestoreRound for the one picked.
 * SetRoundRecord destroys the old rows and starts DelayRefresh. DelayRefresh waits a frame, sizes
 * the scroll view's clip region to the row count, clones Item once per round and highlights the
 * row for the current round. onClick passes the clicked round to subscribers and moves the
 * highlight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRoundHistory : NGUIChildGUI
{
	#region Variable
	private const int RoundNo = 2013;
	private const int TipID = 2014;
	private const int TitleID = 2015;
	/// <summary>
	/// Once the round count reaches this many rows, the clip stops growing and the list scrolls.
	/// </summary>
	private const int MaxRow = 12; 

	private const string GUI_SMARTOBJECT_NAME = "UIRoundHistory";	
	public UISprite RoundRecordSprite;
	public UIScrollView RoundRecordScrollView;
	public UIGrid Content;
	public Transform Item;
	public UILabel Tip;
	public UILabel Title;

	public delegate void TriggerRoundID(int round);
	public event TriggerRoundID RestoreRound;

	#endregion

	#region Property - Get / Set 屬性存取
	#endregion

	#region Unity Fun - Unity 內建程式
	#endregion

	#region UIRoundHistory Fun - 類別相關程式
	private UIRoundHistory() : base(GUI_SMARTOBJECT_NAME) { }

	public override void Initialize()
	{
		base.Initialize();

		Tip.text = GameDataDB.GetString(TipID);
		Title.text = GameDataDB.GetString(TitleID);
	}

	public static string GetUIName() { return GUI_SMARTOBJECT_NAME; }

	public void SetRoundRecord(int count, int roundID)
	{
		foreach(Transform trans in Content.transform)
		{ 
			// Destroy takes effect at the end of the frame, which is why DelayRefresh waits one
			// frame before adding rows.
			GameObject.Destroy(trans.gameObject);
			Content.RemoveChild(trans);
		}

		StartCoroutine(DelayRefresh(count,roundID));
	}

	private IEnumerator DelayRefresh(int count, int roundID)
	{
		yield return null;

		Content.sorting = UIGrid.Sorting.Vertical;
		string format = GameDataDB.GetString(RoundNo);

		int ScrollViewHeight = 0;
		// For example, a cellHeight of 40 with 5 rounds gives 210 (40*5+10). With 20 rounds it is
		// capped at 480 (40*12).
		if (MaxRow > count)
		{
			ScrollViewHeight = (int)Content.cellHeight * count + 10;
		}
		else
		{
			ScrollViewHeight = (int)Content.cellHeight * MaxRow;
		}

		UIPanel clipPanel = RoundRecordScrollView.GetComponent<UIPanel>();
		Vector4 rect = clipPanel.baseClipRegion;
		rect.w = ScrollViewHeight;
		clipPanel.baseClipRegion = rect;

		for (int i = 0; i < count; i++)
		{
			GameObject item = NGUITools.AddChild(Content.gameObject, Item.gameObject); //Create ItemSlot
			item.SetActive(true);
			item.transform.localPosition = new Vector3(0.0f, (float)i, 0.0f);
			Content.AddChild(item.transform);

			// Row i is named and labelled with count - i, so with a count of 3 the rows read 3, 2,
			// 1 from top to bottom. onClick parses this name.
			item.name = (count - i).ToString();
			UILabel label = item.GetComponentInChildren<UILabel>();
			label.text = string.Format(format,(count - i).ToString());

			EventDelegate.Add(item.GetComponentInChildren<UIButton>().onClick, onClick);

			// Only the row whose number equals roundID is highlighted.
			if (roundID == count - i)
			{
				SetSelectedItem(item.transform, true);
			}
			else
			{
				SetSelectedItem(item.transform, false);
			}
			
		} 

		yield return null;
		RoundRecordScrollView.UpdatePosition();
	}

	private void onClick()
	{
		// With no subscriber, clicks neither restore a round nor move the highlight.
		if (RestoreRound != null)
		{
			// The event gets the row number minus one, so clicking row "3" passes 2. roundID in
			// SetRoundRecord is compared against the unshifted number.
			RestoreRound(int.Parse(UIButton.current.name) - 1 );

			for (int i = 0; i < Content.transform.childCount; i++)
			{
				Transform child = Content.transform.GetChild(i);
				if(UIButton.current.name == child.name)
				{
					SetSelectedItem(child, true);
				}
				else
				{
					SetSelectedItem(child, false);
				}
			}
		}
	}

	private void SetSelectedItem(Transform t,bool selected)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			// Only a direct child named exactly "Selected" is affected, by enabling or disabling
			// its sprite.
			if (child.name == "Selected")
			{
				child.GetComponent<UISprite>().enabled = selected;
			}
		}
	}

	private void OnScroll(float delta)
	{
	}

	#endregion
}
