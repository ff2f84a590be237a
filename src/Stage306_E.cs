/*
 * Plays SequenceCut2, then a branch-dependent third cut, then SequenceCut4. After that it sets
 * role GUID 25 to 2 and signals that the end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage306_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		
		// Here, having role 12 in the list selects the _B cut, which is the reverse of the suffix
		// choice in Stage207_E and Stage301_S.
		if(EventCommand.IsInRoleList(12))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3_B"));
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3_A"));
		}
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut4"));
		EventCommand.SetRoleGUID(25, 2);  //鳥姐成為編號2號成員
		EventCommand.EndEventDone ();
	}
}
