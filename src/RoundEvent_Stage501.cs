/*
 * On round 1 only, sets flags in user default values 0 and 1 from the number of chosen fighters,
 * then asks for a stage status check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoundEvent_Stage501 : IntEvent 
{
    protected override IEnumerator FireEvent(int RoundID)
    {
        int FighterCount = EventCommand.GetChooseSize();
        if (RoundID == 1)
        {
            // With 5 fighters only value 0 is set, with 3 both are set, and with 6 or more neither
            // is set.
            if (6 > FighterCount)
            {
                EventCommand.SetUserDefaultValue(0, 1);
            }
            if (4 > FighterCount)
            {
                EventCommand.SetUserDefaultValue(1, 1);
            }           

            // Runs after both flags are written, so the check sees them.
            EventCommand.CheckStageStatus();   

        }
        yield return null;
    }
}
