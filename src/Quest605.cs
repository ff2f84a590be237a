/*
 * Shows story dialogue 60501, polls each frame until story state ends, then marks the quest drama
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest605 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(60501, true);
        
        while(EventCommand.IsStoryState())
        {
            yield return null;
        }
        EventCommand.FinishQuestDramaDone();
    }
}
