/*
 * Waits for SequenceCut2, then records chapter 4 and part 1 before signalling that the end event
 * is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage401_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.SetChapter (4);  //第四章
		EventCommand.SetPart (1);  //第一部
		EventCommand.EndEventDone ();
	}
}
