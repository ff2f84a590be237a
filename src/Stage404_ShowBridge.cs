/*
 * Switches the S_017 bridge to its broken look by disabling the renderers under the intact bridge
 * and enabling those under the broken one. This is the opposite of the setup done in Stage404_S.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage404_ShowBridge : EventObject
{
	public override IEnumerator Script()
	{
		bridgebroken();
		// After the renderer swap, the script yields once so it finishes one frame later.
		yield return null;
	}
	
	void bridgebroken()
	{
		GameObject bridge1 = GameObject.Find ("S_017/bridge");
		if (null != bridge1)
		{
			Renderer[] renderers = bridge1.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
		
		GameObject bridge2 = GameObject.Find ("S_017/bridge_broken");
		if (null != bridge2)
		{
			Renderer[] renderers = bridge2.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = true;
			}
		}
	}
}
