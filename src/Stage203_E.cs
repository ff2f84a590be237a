/*
 * Waits for SequenceCut2, then adds entry 11 to the role ability list before signalling that the
 * end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage203_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.AddToRoleAbilityList (11);  //獲得法芽爾
		EventCommand.EndEventDone ();
	}
}
