/*
 * Before any cutscene, shows the intact S_017 bridge and hides the broken one. It then plays
 * SequenceCut1, followed by SequenceCut2_B when role 9 is in the role list or SequenceCut2_A when
 * it is not, and signals that the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage404_S : EventObject
{
	public override IEnumerator Script()
	{
		hidebridge();
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		
		if(EventCommand.IsInRoleList(9))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2_B"));
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2_A"));
		}
		EventCommand.StartEventDone ();
	}
	
	/// <summary>
	/// Enables every renderer under S_017/bridge and disables those under S_017/bridge_broken,
	/// which is the reverse of Stage404_ShowBridge. Each lookup is skipped if Find returns null.
	/// </summary>
	void hidebridge()
	{
		GameObject bridge1 = GameObject.Find ("S_017/bridge");
		if (null != bridge1)
		{
			Renderer[] renderers = bridge1.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = true;
			}
		}
		
		GameObject bridge2 = GameObject.Find ("S_017/bridge_broken");
		if (null != bridge2)
		{
			Renderer[] renderers = bridge2.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
	}
}
