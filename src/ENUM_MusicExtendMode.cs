/*
 * Three music extension modes valued 0 to 2, so an unset field reads as NOW.
 */
using UnityEngine;

public enum ENUM_MusicExtendMode
{
    NOW,
    Limited,
    infinite,
}
