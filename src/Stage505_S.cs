/*
 * Hides the renderers under S_023_scene/BOSS new while SequenceCut1 plays and turns them back on
 * afterwards. It then adds 3 and 11 to the ignore list and signals that the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage505_S : EventObject
{
	public override IEnumerator Script()
	{
		hideSeaMob();
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		showSeaMob();
		EventCommand.AddIgnoreList (3);
		EventCommand.AddIgnoreList (11);
		EventCommand.StartEventDone ();
	}
	/// <summary>
	/// Looks the object up again on each call. If Find returns null, the helper does nothing and
	/// the renderers stay as they were.
	/// </summary>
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
	void hideSeaMob()
	{
		GameObject SeaMob = GameObject.Find ("S_023_scene/BOSS new");
		if (null != SeaMob)
		{
			Renderer[] renderers = SeaMob.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
	}
}
