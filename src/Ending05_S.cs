/*
 * Plays a cutscene, polls each frame until story state ends, and only then reports the start event
 * as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ending05_S : EventObject
{
    public override IEnumerator Script()
    {

        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));

		while(EventCommand.IsStoryState())
        {
			yield return null;
		}
        EventCommand.StartEventDone();
    }
}
