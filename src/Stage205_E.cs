/*
 * Waits for SequenceCut2, then records chapter 2 and part 5, in that order, before signalling that
 * the end event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage205_E : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut2"));
		EventCommand.SetChapter (2);  //第二章
		EventCommand.SetPart (5);  //第五部
		EventCommand.EndEventDone ();
	}
}
