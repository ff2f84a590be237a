/*
 * Plays one cutscene and waits for it to end before reporting the start event as done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Act001_S : EventObject
{
    public  override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));
        
        EventCommand.StartEventDone();
    }
}
