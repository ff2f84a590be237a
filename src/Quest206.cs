/*
 * Shows story dialogue 21101, waits each frame until story state ends, then adds ability 12 and
 * marks the quest drama done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest206 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(21101, true);
            
		while(EventCommand.IsStoryState())
        {
			yield return null;
		}

        EventCommand.AddToRoleAbilityList(12);
        EventCommand.FinishQuestDramaDone();
    }
}
