/*
 * A sound clip of an act: either a sound of its own, or one of the voices (role OS) of the unit's
 * role, chosen by kind.
 */
using System;
using UnityEngine;

[Serializable]
public class ActSoundClip : ActClip
{
    [Serializable]
    public class RoleOsSound
    {
        // The voices of a role (the fields of BattleOSDBF).
        public enum AnimationType
        {
            Attack1,
            Attack2,
            Attack3,
            Dead,
            Hurt1,
            Hurt2,
            Hurt3,
        }

        public AnimationType animationType;
    }

    public AudioClip soundName;
    public bool roleOs;
    public RoleOsSound roleOsSound = new RoleOsSound();

    public override void Fire(M_ActProcessor processor)
    {
        if (roleOs)
        {
            if (processor.OnRoleOsSoundTrigger != null)
                processor.OnRoleOsSoundTrigger(roleOsSound);
        }
        else if (soundName != null && processor.OnNormalSoundTrigger != null)
            processor.OnNormalSoundTrigger(this);
    }
}
