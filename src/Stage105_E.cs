/*
 * Plays a cutscene to its end, then reports the end event as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage105_E : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut3"));
        EventCommand.EndEventDone();
    }
}
