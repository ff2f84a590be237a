/*
 * Plays one cutscene and waits for it to end before reporting the start event as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Act002_S : EventObject
{
    public  override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));
        
        EventCommand.StartEventDone();
    }
}
