/*
 * Plays SequenceCut1, SequenceCut2 and SequenceCut2_2 one after another, waiting for each to
 * finish. It then calls SetRoleGUID with 26 and 25 before signalling that the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage201_S : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2_2"));
		EventCommand.SetRoleGUID (26, 25);
		EventCommand.StartEventDone ();
	}
}
