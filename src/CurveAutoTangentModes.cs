/*
 * Automatic tangent modes for curve keys; Count follows the nine real modes, so its value 9 equals
 * their number.
 */
using UnityEngine;
using DecalSystem;

public enum CurveAutoTangentModes
{
    None,
    Smooth,
    Flatten,
    RightLinear,
    RightConstant,
    LeftLinear,
    LeftConstant,
    BothLinear,
    BothConstant,
    Count,
}
