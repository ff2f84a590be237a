/*
 * Shows story dialogue 51201, polls each frame until story state ends, then marks the quest drama
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest509 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(51201, true);
        
        while(EventCommand.IsStoryState())
        {
            yield return null;
        }
        EventCommand.FinishQuestDramaDone();
    }
}
