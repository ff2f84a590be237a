/*
 * Marks an actor of a fight close-up: a copy of a unit with its battle parts (UnitTB, SkillSystem,
 * states) taken off, that only plays acts. It takes the hit an act's blow sends its target, which a
 * unit's SkillSystem takes otherwise, and plays the hit act (empty: the hurt act).
 */
using UnityEngine;

public class UnitTestActData : MonoBehaviour
{
    void NotifyHit(string hitAct)
    {
        UnitAnimation ua = GetComponent<UnitAnimation>();
        if (ua == null)
            return;
        if (string.IsNullOrEmpty(hitAct))
            ua.PlayHit();
        else
            ua.Play(hitAct);
    }
}
