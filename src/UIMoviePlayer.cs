using UnityEngine;

public class UIMoviePlayer : NGUIChildGUI 
{
	/// <summary>
	/// UI 實例名稱
	/// </summary>
	private const string	GUI_SMARTOBJECT_NAME		= "UIMoviePlayer";

	/// <summary>
	/// 現實螢幕
	/// </summary>
	public UITexture		MovieScreen;
	
	private UIMoviePlayer() : base( "UIMoviePlayer" ) {}
}
