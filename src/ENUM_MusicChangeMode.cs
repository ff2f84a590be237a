/*
 * Two music change timings; NEXT_ENTER is 0, so an unset field defaults to it.
 */
using UnityEngine;

public enum ENUM_MusicChangeMode
{
    NEXT_ENTER,
    NOW,
}
