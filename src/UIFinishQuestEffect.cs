/*
 * Empty NGUI child screen registered under its own GUI name.
 */
using UnityEngine;
public class UIFinishQuestEffect : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIFinishQuestEffect";

	private UIFinishQuestEffect() : base("UIFinishQuestEffect")
    {
    }
}
