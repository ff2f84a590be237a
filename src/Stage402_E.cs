/*
 * Plays SequenceCut3 through to its end, then signals that the end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage402_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3"));
		EventCommand.EndEventDone ();
	}
}
