/*
 * Waits for SequenceCut1. If role 12 is in the role list, it waits one frame and then adds 12 to
 * the ignore list before signalling that the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage207_S : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		
		if(EventCommand.IsInRoleList(12))
		{
			yield return null;//先間隔一個update sence
			EventCommand.AddIgnoreList(12);
		}
		
		EventCommand.StartEventDone ();
	}
}
