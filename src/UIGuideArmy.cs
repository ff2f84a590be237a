/*
 * Empty NGUI child screen registered under its own GUI name.
 */
using UnityEngine;
public class UIGuideArmy : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGuideArmy";


    private UIGuideArmy() : base("UIGuideArmy")
    {
    }
}
