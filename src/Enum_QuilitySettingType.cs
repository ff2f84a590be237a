/*
 * Three quality presets valued 0 to 2, Fastest being the default.
 */
using UnityEngine;

public enum Enum_QuilitySettingType
{
    Fastest,
    Good,
    Fantastic
}
