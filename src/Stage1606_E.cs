/*
 * Plays a cutscene to its end, adds unit 49 to the army, then reports the end event as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage1606_E : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut2"));
		
		EventCommand.AddToMyArmys(49);

        EventCommand.EndEventDone();
    }
}
