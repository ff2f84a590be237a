/*
 * Waits for SequenceCut2, then calls LeaveParty with 7 before signalling that the end event is
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage602_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.LeaveParty (7);  //離開木下豪推桑
		EventCommand.EndEventDone ();
	}
}
