/*
 * Gamepad inputs: buttons A to R3 take values 0 to 9, and axes run from L_XAxis at 10 to RTrigger
 * at 19.
 */
using UnityEngine;

public enum JOYSTICK_KEY
{
    /// <summary>
    /// 按钮
    /// </summary>
    /// 
    A = 0,
    B,
    X,
    Y,
    LB,
    RB,
    BACK,
    START,
    L3,
    R3,

    /// <summary>
    /// 轴
    /// </summary>
    /// 
    L_XAxis,
    L_YAxis,
    Trigger,
    RT,
    R_XAxis,
    R_YAxis,
    DPad_XAxis,
    DPad_YAxis,
    LTrigger,
    RTrigger

};
