/*
 * Shows story dialogue 55101, polls each frame until story state ends, then marks the quest drama
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest1501 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(55101, true);
        while(EventCommand.IsStoryState())
        {
            yield return null;
        }
        EventCommand.FinishQuestDramaDone();
    }
}
