/*
 * Plays a cutscene to its end, then reports the end event as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage102_E : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut2"));
        EventCommand.EndEventDone();
    }
}
