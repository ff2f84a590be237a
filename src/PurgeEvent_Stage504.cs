/*
 * Adds one to user default value 0 only when role 1312 is passed. DeadEvent_Stage504 counts that
 * role in value 1.
 */
using UnityEngine;
using System.Collections;

public class PurgeEvent_Stage504 : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if(1312  == RoleGUID )
        {
            int Count = EventCommand.GetUserDefaultValue(0);
            EventCommand.SetUserDefaultValue(0,Count+1);
        }
        yield break;
    }
}
