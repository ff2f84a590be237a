/*
 * What every clip of an ActData has: the time in the act at which it plays, and whether this run
 * has played it yet. M_ActProcessor walks the clips by time and has each one fire its callback.
 */
using System;

[Serializable]
public abstract class ActClip
{
    public float startTime;

    [NonSerialized]
    public bool fired;

    public abstract void Fire(M_ActProcessor processor);
}
