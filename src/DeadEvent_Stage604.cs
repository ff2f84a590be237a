/*
 * Adds one to user default value 0 for each defeat of roles 1452 through 1457. Any other role
 * leaves it untouched.
 */
using UnityEngine;
using System.Collections;

public class DeadEvent_Stage604 : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if (1452 == RoleGUID || 1453 == RoleGUID || 1454 == RoleGUID||
            1455 == RoleGUID || 1456 == RoleGUID || 1457 == RoleGUID)
        {
            int Count = EventCommand.GetUserDefaultValue(0);
            EventCommand.SetUserDefaultValue(0,Count+1);
        }
        yield break;
    }
}
