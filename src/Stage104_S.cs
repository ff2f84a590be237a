/*
 * Plays a cutscene to its end, then reports the start event as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage104_S : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));

        EventCommand.StartEventDone();
    }
}
