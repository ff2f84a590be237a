/*
 * Plays SequenceCut1 and then SequenceCut1_2, waiting for each to finish, before signalling that
 * the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage501_S : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1_2"));
		EventCommand.StartEventDone ();
	}
}
