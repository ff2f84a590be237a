/*
 * One motion for PlayMotionState: the act to play and the actor to play it on. A struct, so a
 * caller can fill one variable and add it to a list several times as distinct entries.
 */
using UnityEngine;

public struct motionData
{
    public string actName;
    public GameObject sourceActor;
}
