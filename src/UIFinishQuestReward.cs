/*
 * Empty NGUI child screen registered under its own GUI name.
 */
using UnityEngine;
public class UIFinishQuestReward : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIFinishQuestReward";

	private UIFinishQuestReward() : base("UIFinishQuestReward")
    {
    }
}
