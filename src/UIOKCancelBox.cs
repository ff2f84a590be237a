using UnityEngine;

/// <summary>
/// OKCancel提示視窗
/// </summary>
public class UIOKCancelBox : NGUIChildGUI 
{
	/// <summary>
	/// UI 實例名稱
	/// </summary>
	private const string	GUI_SMARTOBJECT_NAME		= "UIOKCancelBox";

	/// <summary>
	/// 提示Panel
	/// </summary>
	public UILabel		LabelMessage;
	public UIButton		ButtonOK;
	public UIButton		ButtonCancel;
	public UILabel		LabelButtonOK;
	public UILabel		LabelButtonCancel;

	private UIOKCancelBox() : base( "UIOKCancelBox" ) {}
}
