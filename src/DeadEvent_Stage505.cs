/*
 * When role 1331, 1332 or 1333 is defeated, advances the step counter in user default value 0 and
 * shows the matching boss look.
 */
using UnityEngine;
using System.Collections;

public class DeadEvent_Stage505 : IntEvent
{
    protected override IEnumerator FireEvent(int RoleGUID)
    {
        if( RoleGUID == 1331 || RoleGUID == 1332 || RoleGUID == 1333 )
        {
			GameObject Boss = GameObject.Find("S_023_scene/BOSS new");
			BossStatus status = Boss.GetComponent<BossStatus>();
			
            int Count = EventCommand.GetUserDefaultValue(0);
            if(null != status)
            {
                // The pre-increment passes the new count, so the first defeat shows step 1 and the
                // third shows step 3.
                status.SetStep(++Count);
            }
            EventCommand.SetUserDefaultValue(0,Count);
        }
        yield break;
    }
}
