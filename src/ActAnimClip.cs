/*
 * An animation clip of an act: which animation of the unit to play, at what speed, from what
 * offset, blended in over blendtime.
 */
using System;

[Serializable]
public class ActAnimClip : ActClip
{
    public string animName;
    public float speed = 1f;
    public float blendtime;
    public float offset;

    public override void Fire(M_ActProcessor processor)
    {
        if (processor.OnAnimationTrigger != null)
            processor.OnAnimationTrigger(animName, speed, blendtime, offset);
    }
}
