/*
 * Waits for SequenceCut1, then calls SetRoleGUID with 24 and 4 before signalling that the start
 * event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage205_S : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		EventCommand.SetRoleGUID(24, 4);  //艾托潔編號4號角色
		EventCommand.StartEventDone ();
	}
}
