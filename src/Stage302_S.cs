/*
 * Hides the renderers under S_011_scene/__crazy_pot, plays SequenceCut1, then turns them back on
 * and signals that the start event is done. The object is therefore undrawn only while the
 * cutscene runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage302_S : EventObject
{
	public override IEnumerator Script()
	{
		hidePot();
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		showPot();
		EventCommand.StartEventDone ();
	}
	
	/// <summary>
	/// Each helper looks the object up again on every call and does nothing when Find returns null,
	/// for example when the object is missing or inactive.
	/// </summary>
	void showPot()
	{
		GameObject pot = GameObject.Find ("S_011_scene/__crazy_pot");
		if (null != pot)
		{
			Renderer[] renderers = pot.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = true;
			}
		}
	}
	
	void hidePot()
	{
		GameObject pot = GameObject.Find ("S_011_scene/__crazy_pot");
		if (null != pot)
		{
			Renderer[] renderers = pot.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
	}
}
