/*
 * Plays a cutscene to its end, then adds IDs 1 through 14 to the ignore list before reporting the
 * start event as done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage1606_S : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.PlayCutscene("EventInfo/SequenceCut1"));

        EventCommand.   AddIgnoreList(1);
        EventCommand.   AddIgnoreList(2);
        EventCommand.   AddIgnoreList(3);
        EventCommand.   AddIgnoreList(4);
        EventCommand.   AddIgnoreList(5);
        // 6 is left out of this run, so it does not go onto the ignore list here.
        EventCommand.   AddIgnoreList(7);
        EventCommand.   AddIgnoreList(8);
        EventCommand.   AddIgnoreList(9);
        EventCommand.   AddIgnoreList(10);
        EventCommand.   AddIgnoreList(11);
        EventCommand.   AddIgnoreList(12);
        EventCommand.   AddIgnoreList(13);
        EventCommand.   AddIgnoreList(14);

        EventCommand.StartEventDone();
    }
}
