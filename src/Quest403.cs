/*
 * Shows dialogue 40462 when role 9 is in the role list and 40401 otherwise, waits until story
 * state ends, then finishes the quest drama.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest403 : EventObject {
    public override IEnumerator Script()
    {
        if(EventCommand.IsInRoleList(9))
            EventCommand.StoryUI(40462, true);
        else
            EventCommand.StoryUI(40401, true);
        while(EventCommand.IsStoryState())
        {
            yield return null;
        }
        EventCommand.FinishQuestDramaDone();
    }
}
