/*
 * Plays a cutscene to its end, then reports the start event as done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage1605_S : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));

        EventCommand.StartEventDone();
    }
}
