using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

/// <summary>
/// Waits for SequenceCut2, then adds entry 8 to the role ability list before signalling that the
/// end event is done.
/// </summary>
public class Stage301_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.AddToRoleAbilityList (8);  //獲得芙爾涅德
		EventCommand.EndEventDone ();
	}
}
