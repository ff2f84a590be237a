/*
 * Plays SequenceCut2 and then SequenceCut3, waiting for each to finish, then adds entry 6 to the
 * role ability list and signals that the end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage503_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3"));
		EventCommand.AddToRoleAbilityList (6);  //加入🐟姐
		EventCommand.EndEventDone ();
	}
}
