/*
 * Plain data holder with no logic; callers read and write fields directly.
 */
using UnityEngine;
using System;

/// <summary>
/// Lets Unity serialize instances inline inside other objects.
/// </summary>
[System.Serializable]
public class EffectValue 
{
    public AbilityAttribute Attribute;
    public int Value;
}
