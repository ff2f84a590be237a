/*
 * Starts a new game by playing the opening movie, waiting each frame until it stops, and then
 * granting the starting units, quest and abilities. It then sets the leader and enters stage 101.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewGameScript : EventObject
{
    public override IEnumerator Script()
    {
        EventCommand.PlayMovie("Newgame");
        while(EventCommand.IsMoviePlay())
        {
            yield return null;
        }
        EventCommand.StopMovie();

        int StageGUID = 101;
        // The same quest ID is both accepted and passed to EnterStage, so the two must stay equal.
        int QuestGUID = 101;

        EventCommand.AddToMyArmys(2);
		EventCommand.AddToMyArmys(9);
		EventCommand.AddToMyArmys(16);
        
        //接任務
        EventCommand.AcceptQuest(QuestGUID);
       
        EventCommand.AddToRoleAbilityList(1);
        EventCommand.AddToRoleAbilityList(7);

        EventCommand.SetLeader(1);

        //進關卡
        EventCommand.EnterStage(StageGUID,QuestGUID);
    }
}
