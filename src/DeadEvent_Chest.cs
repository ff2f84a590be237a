/*
 * Adds one to user default value 0 each time role 3002 or 3003 is defeated. Other roles leave it
 * unchanged.
 */
using UnityEngine;
using System.Collections;

public class DeadEvent_Chest : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if( RoleGUID == 3002 || RoleGUID == 3003)
        {
            int Count = EventCommand.GetUserDefaultValue(0);
            EventCommand.SetUserDefaultValue(0,Count+1);
        }
        yield break;
    }
}
