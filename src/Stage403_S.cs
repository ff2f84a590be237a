/*
 * Plays SequenceB_Cut1 when role 9 is in the role list and SequenceA_Cut1 otherwise, then signals
 * that the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage403_S : EventObject
{
	public override IEnumerator Script()
	{
		if(EventCommand.IsInRoleList(9))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceB_Cut1"));
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceA_Cut1"));
		}
		EventCommand.StartEventDone ();
	}
}
