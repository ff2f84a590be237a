/*
 * Sets user default value 0 to -1 on every round that has a tile effect, whatever the value held
 * before.
 */
using UnityEngine;
using System.Collections;

public class RoundEvent_Stage602 : IntEvent
{
    protected override IEnumerator FireEvent(int RoundID)
    {
            if(EventCommand.IsTileEffect())
            {
                EventCommand.SetUserDefaultValue(0, -1);
            }
        yield break;
    }
}
