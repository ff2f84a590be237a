/*
 * Each round, sets user default value 0 to -1 the first time a tile effect is seen. Once the value
 * is nonzero, later rounds skip the check.
 */
using UnityEngine;
using System.Collections;

public class RoundEvent_Stage302 : IntEvent
{
    protected override IEnumerator FireEvent(int RoundID)
    {
        int count = EventCommand.GetUserDefaultValue(0);
        if(0 == count)
        {
            if(EventCommand.IsTileEffect())
            {
                EventCommand.SetUserDefaultValue(0, -1);
            }
        }
        yield break;
    }
}
