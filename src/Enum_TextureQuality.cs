/*
 * Three texture quality levels valued 0 to 2, Low being the default.
 */
using UnityEngine;

public enum Enum_TextureQuality
{
    Low,
    Medium,
    High,
}
