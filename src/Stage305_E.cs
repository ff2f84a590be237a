/*
 * Waits for SequenceCut2, then calls SetRoleGUID with 25 and 2 before signalling that the end
 * event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage305_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.SetRoleGUID(25, 2);  //鳥姐成為編號2號成員
		EventCommand.EndEventDone ();
	}
}
