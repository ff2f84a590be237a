/*
 * Waits for SequenceCut2, then adds entry 5 to the role ability list before signalling that the
 * end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage302_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.AddToRoleAbilityList (5);  //獲得梅莉亞
		EventCommand.EndEventDone ();
	}
}
