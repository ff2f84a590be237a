/*
 * Adds one to user default value 0 on every call, whatever role is passed.
 */
using UnityEngine;
using System.Collections;

public class PurgeEvent : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        int Count = EventCommand.GetUserDefaultValue(0);
        EventCommand.SetUserDefaultValue(0,Count+1);
        yield break;
    }
}
