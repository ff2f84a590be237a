/*
 * Waits for SequenceCut4 to finish, then passes 33 to AddToMyArmys and signals that the end event
 * is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage506_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut4"));
		EventCommand.AddToMyArmys (33);
		EventCommand.EndEventDone ();
	}
}
