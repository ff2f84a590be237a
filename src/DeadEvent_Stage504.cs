/*
 * Adds one to user default value 1 only when role 1312 is defeated. Other roles leave it
 * unchanged.
 */
using UnityEngine;
using System.Collections;

public class DeadEvent_Stage504 : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if(1312 == RoleGUID )
        {
            int Count = EventCommand.GetUserDefaultValue(1);
            EventCommand.SetUserDefaultValue(1,Count+1);
        }
        yield break;
    }
}
