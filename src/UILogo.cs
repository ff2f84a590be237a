/*
 * Logo panel with no behavior of its own beyond passing its name to the base class.
 */
using UnityEngine;

public class UILogo : NGUIChildGUI {
	
	private const string GUI_SMARTOBJECT_NAME = "UILogo";
	
	// dont touch this.
	private UILogo() : base (GUI_SMARTOBJECT_NAME) {}
}
