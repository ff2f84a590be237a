/*
 * Shows story dialogue 50701, polls each frame until story state ends, then marks the quest drama
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest505 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(50701, true);
		
        while(EventCommand.IsStoryState())
        {
            yield return null;
        }
        EventCommand.FinishQuestDramaDone();
    }
}
