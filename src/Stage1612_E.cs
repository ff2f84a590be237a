/*
 * Waits for SequenceCut2 to finish, then passes 43 to AddToMyArmys and signals that the end event
 * is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage1612_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.AddToMyArmys (43);
		EventCommand.EndEventDone ();
	}
}
