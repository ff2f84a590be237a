/*
 * Plays three cutscenes in sequence. Each is awaited, so the next starts only after the previous
 * one ends, and the start event is reported done after all three.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage103_S : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("SequenceCut_01"));
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut_02"));
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut_03"));
        EventCommand.StartEventDone();
    }
}
