/*
 * Plays a cutscene to its end, adds 13 to the ignore list, then reports the start event as done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage1607_S : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));

		EventCommand.AddIgnoreList(13);

        EventCommand.StartEventDone();
    }
}
