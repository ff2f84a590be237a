/*
 * Plays SequenceCut2, SequenceCut3 and SequenceCut4 in order, waiting for each one before starting
 * the next. It then adds entry 24 to the role ability list and signals that the end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage202_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3"));
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut4"));
		EventCommand.AddToRoleAbilityList (24);  //法芽爾會隱形和閃現
		EventCommand.EndEventDone ();
	}
}
