/*
 * Shows story dialogue 30501, polls each frame until story state ends, then marks the quest drama
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest305 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(30501, true);

		while(EventCommand.IsStoryState())
        {
			yield return null;
		}
        EventCommand.FinishQuestDramaDone();
    }
}
