/*
 * Plays SequenceCut1_A when role 12 is in the role list and SequenceCut1_B otherwise. In either
 * case it then signals that the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage301_S : EventObject
{
	public override IEnumerator Script()
	{
		
		if(EventCommand.IsInRoleList(12))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1_A"));
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1_B"));
		}
		EventCommand.StartEventDone ();
	}
}
