/*
 * Waits for SequenceCut2, then adds entry 14 to the role ability list before signalling that the
 * end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage303_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.AddToRoleAbilityList (14);  //獲得艾緹
		EventCommand.EndEventDone ();
	}
}
