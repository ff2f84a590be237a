/*
 * Shows story dialogue 30301, waits until story state ends, then adds ability 5 and marks the
 * quest drama done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest303 : EventObject {
    public override IEnumerator Script()
    {
        EventCommand.StoryUI(30301, true);

		while(EventCommand.IsStoryState())
        {
			yield return null;
		}

        EventCommand.AddToRoleAbilityList(5);
        EventCommand.FinishQuestDramaDone();
    }
}
