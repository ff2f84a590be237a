/*
 * Builds a cutscene chain in which the second and fourth cuts use the _A variant when role 12 is
 * in the role list and the _B variant when it is not. It then sets pet data, starts help 5, sets
 * role GUID 23 to 3 and waits out the story state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage207_E : EventObject
{
	public override IEnumerator Script()
	{
		if(EventCommand.IsInRoleList(12))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2_A"));
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2_B"));
		}
		
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut3"));
		
		// The role list is queried again here instead of reusing the earlier result.
		if(EventCommand.IsInRoleList(12))
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut4_A"));
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut4_B"));
		}
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut5"));
		EventCommand.SetPetData (3, 22, 2120);  //設置克蕾雅出戰人物掛寵
		EventCommand.StartHelp5 ();  //觸發第五次教學(出戰雙人組)
		EventCommand.SetRoleGUID(23, 3);  //克蕾雅編號3
		// Polls once per frame until IsStoryState is false. If it is already false, the end event
		// is signalled in the same frame.
		while(EventCommand.IsStoryState())
		{
			yield return null;
		}		
		EventCommand.EndEventDone ();
	}

}
