/*
 * How PlayMotionState plays its motions: the first actor's only, or each in turn.
 */
public enum PlayMotionType
{
    onlyActor1,
    multiple,
}
