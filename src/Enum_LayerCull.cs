/*
 * Three cull levels with explicit values 0 to 2, so comparisons rank Low below High.
 */
using UnityEngine;

public enum Enum_LayerCull
{
    Low = 0,
    Medium = 1,
    High = 2
}
