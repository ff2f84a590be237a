/*
 * Empty NGUI child screen registered under its own GUI name.
 */
using UnityEngine;
public class UIFinishQuestDrama : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIFinishQuestDrama";

	private UIFinishQuestDrama() : base("UIFinishQuestDrama")
    {
    }
}
