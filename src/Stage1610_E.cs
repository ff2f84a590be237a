/*
 * Waits for SequenceCut2 to finish, then passes 51 to AddToMyArmys and signals that the end event
 * is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage1610_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.AddToMyArmys (51);
		EventCommand.EndEventDone ();
	}
}
