/*
 * Tallies defeats of roles 1237 to 1239 in user default value 1, and from the fourth such defeat
 * on it also lowers value 0 by one.
 */
using UnityEngine;
using System.Collections;

public class DeadEvent_Stage404 : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if( 1237 == RoleGUID || 1238 == RoleGUID || 1239 == RoleGUID )
        {
            int TargetCount = EventCommand.GetUserDefaultValue(1);

            EventCommand.SetUserDefaultValue(1, TargetCount+1);

            // The test uses the tally read before the increment. Defeats one to three see 0, 1 and
            // 2 and skip, while the fourth sees 3 and decrements.
            if( TargetCount >= 3 )
            {
                int Count = EventCommand.GetUserDefaultValue(0);
                EventCommand.SetUserDefaultValue(0,Count-1);
            }
        }
        yield break;
    }
}
