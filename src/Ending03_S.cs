/*
 * Plays two cutscenes in order, each awaited to its end, then polls until story state ends before
 * reporting the start event as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ending03_S : EventObject
{
    public override IEnumerator Script()
    {

        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut2"));

		while(EventCommand.IsStoryState())
        {
			yield return null;
		}
        EventCommand.StartEventDone();
    }
}
