/*
 * When role 9 is present, plays SequenceCut3_B and adds entry 10 to the role ability list.
 * Otherwise it plays only SequenceCut3_A. Either way it then signals that the end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage404_E : EventObject
{
	public override IEnumerator Script()
	{
		
		if(EventCommand.IsInRoleList(9))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3_B"));
			EventCommand.AddToRoleAbilityList(10);
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3_A"));
		}
		EventCommand.EndEventDone ();
	}
}
