/*
 * Adds one to user default value 0 when role 3025, 3026 or 3027 is defeated. Other roles leave it
 * unchanged.
 */
using UnityEngine;
using System.Collections;

public class DeadEvent_Stage306 : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if( RoleGUID == 3025 || RoleGUID == 3026 || RoleGUID == 3027 )
        {
            int Count = EventCommand.GetUserDefaultValue(0);
            EventCommand.SetUserDefaultValue(0,Count+1);
        }
        yield break;
    }
}
