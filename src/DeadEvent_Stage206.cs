/*
 * Adds one to user default value 0 each time role 3008 is defeated. Other roles change nothing.
 */
using UnityEngine;
using System.Collections;

public class DeadEvent_Stage206 : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if (RoleGUID == 3008 )
        {
            int Count = EventCommand.GetUserDefaultValue(0);
            EventCommand.SetUserDefaultValue(0, Count + 1);
        }

        yield break;
    }
}
