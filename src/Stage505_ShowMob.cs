/*
 * Enables every renderer under S_023_scene/BOSS new and then ends at once through yield break, so
 * the script finishes without waiting a frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage505_ShowMob : EventObject
{
	public override IEnumerator Script()
	{
		showSeaMob();
		yield break;
	}
	
	void showSeaMob()
	{
		GameObject SeaMob = GameObject.Find ("S_023_scene/BOSS new");
		if (null != SeaMob)
		{
			Renderer[] renderers = SeaMob.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = true;
			}
		}
	}
}
