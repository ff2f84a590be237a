/*
 * Shows story dialogue 31002, polls each frame until story state ends, then marks the quest drama
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest309 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(31002, true);
        
		while(EventCommand.IsStoryState())
        {
			yield return null;
		}
        EventCommand.FinishQuestDramaDone();
    }
}
