/*
 * Waits for SequenceCut1 to finish, then adds a fixed set of IDs to the ignore list before
 * signalling that the start event is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage1611_S : EventObject
{
	public override IEnumerator Script()
	{
		yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/SequenceCut1"));
		EventCommand.AddIgnoreList (1);
		EventCommand.AddIgnoreList (2);
		EventCommand.AddIgnoreList (3);
		EventCommand.AddIgnoreList (4);
		EventCommand.AddIgnoreList (5);
		EventCommand.AddIgnoreList (6);
		// The list jumps from 6 to 8, so ID 7 is left out while 1–6 and 8–14 are added.
		EventCommand.AddIgnoreList (8);
		EventCommand.AddIgnoreList (9);
		EventCommand.AddIgnoreList (10);
		EventCommand.AddIgnoreList (11);
		EventCommand.AddIgnoreList (12);
		EventCommand.AddIgnoreList (13);
		EventCommand.AddIgnoreList (14);
		EventCommand.StartEventDone ();
	}
}
