/*
 * Three playback modes valued 0 to 2, so an unset field reads as ONCE.
 */
using UnityEngine;

public enum ENUM_MusicMode
{
    ONCE,
    CIRCLE,
    LAST,
}
