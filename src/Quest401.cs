/*
 * Shows story dialogue 40101, polls each frame until story state ends, then marks the quest drama
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest401 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(40101, true);
        while(EventCommand.IsStoryState())
        {
            yield return null;
        }
        EventCommand.FinishQuestDramaDone();
    }
}
