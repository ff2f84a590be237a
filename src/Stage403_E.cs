/*
 * Plays the B pair of cutscenes when role 9 is in the role list and the A pair otherwise, running
 * Cut2 and then Cut3 of the chosen pair. Both paths then set chapter 4, part 4 and signal that the
 * end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage403_E : EventObject
{
	public override IEnumerator Script()
	{
		if(EventCommand.IsInRoleList(9))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceB_Cut2"));
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceB_Cut3"));
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceA_Cut2"));
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceA_Cut3"));
		}
		
		EventCommand.SetChapter (4);  //第四章
		EventCommand.SetPart (4);  //第四部
		EventCommand.EndEventDone ();
	}
}
