/*
 * Empty NGUI child screen registered under its own GUI name.
 */
using UnityEngine;
public class UIFinishQuestPromotion : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIFinishQuestPromotion";

	private UIFinishQuestPromotion() : base("UIFinishQuestPromotion")
    {
    }
}
