/*
 * Shows a zone icon by assigning a renderer material fetched by name from ResourceManager through
 * SetZoneIcon.
 */
using UnityEngine;

public class UINewZone : NGUIChildGUI 
{
	/// <summary>
	/// UI 實例名稱
	/// </summary>
	private const string	GUI_SMARTOBJECT_NAME		= "UINewZone";

	/// <summary>
	/// 場景捲軸
	/// </summary>
	public SkinnedMeshRenderer		zoneIcon;

	private UINewZone() : base( "UINewZone" ) {}

	public void SetZoneIcon(string IconName)
	{
		zoneIcon.material = ResourceManager.Instance.GetMaterial(IconName, true);
	}
}
