/*
 * Cursor shapes numbered from 1, so STOP is 2 and SEE is 17; ACTIVEMENU jumps to 32, and 0 has no
 * name.
 */
using UnityEngine;

public enum ENUM_CURSOR
{
    NORMAL = 1,
    STOP,
    DIR_UP,
    DIR_DOWN,
    DIR_LEFT,
    DIR_RIGHT,
    DIR_LU,
    DIR_RU,
    DIR_LD,
    DIR_RD,
    ROLL_H,
    ROLL_V,
    PICK,
    TALK,
    WAIT,
    GATHER,
    SEE,
    ACTIVEMENU = 32
}
