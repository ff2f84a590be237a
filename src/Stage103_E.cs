/*
 * Plays a cutscene to its end, then sets chapter 1, part 2 before reporting the end event as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage103_E : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut_04"));
        EventCommand.SetChapter(1);
        EventCommand.SetPart(2);
        EventCommand.EndEventDone();
    }
}
