/// <summary>
/// Named NGUI child window that rebuilds its sprite animation's frame list on every Show, if an
/// animation is assigned.
/// </summary>
public class UIAILoading : NGUIChildGUI
{
	#region Unique GUI settings
	
	private const string GUI_SMARTOBJECT_NAME = "UIAILoading";
	public  UISpriteAnimation AnimSprite ;
	private UIAILoading():base(GUI_SMARTOBJECT_NAME){}

	#endregion

	public override void Show()
	{
		base.Show () ;

		if( null != AnimSprite )
		{
			AnimSprite.RebuildSpriteList();	
		}
	}
}
