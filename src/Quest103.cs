/*
 * Waits for story dialogue 10501, then adds abilities 26 and 23 and turns on the army UI. It then
 * shows help screens 2 and 7, each after a one-second pause and each awaited until story state
 * ends, before finishing the quest drama.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Quest103 : EventObject {
    public override IEnumerator Script()
    {
        yield return StartCoroutine(EventCommand.WaitForStoryUI(10501, true));

        EventCommand.AddToRoleAbilityList(26);
        EventCommand.AddToRoleAbilityList(23);

        EOA4Application.instance.m_GameDataSystem.EnableArmyUI = true;
			
        yield return new WaitForSeconds(1);
		EventCommand.StartHelp2();
		while(EventCommand.IsStoryState())
        {
			yield return null;
		}
		yield return new WaitForSeconds(1);
		EventCommand.StartHelp7();
		while(EventCommand.IsStoryState())
        {
			yield return null;
		}

        EventCommand.FinishQuestDramaDone();
    }
}
