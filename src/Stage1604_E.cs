/*
 * Plays a cutscene to its end, then adds unit 28 to the army before reporting the end event as
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage1604_E : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut2"));

        EventCommand.AddToMyArmys(28);

        EventCommand.EndEventDone();
    }
}
