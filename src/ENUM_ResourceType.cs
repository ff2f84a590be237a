/*
 * Two resource kinds, Develop explicitly 0 and so the default, Runtime 1.
 */
using UnityEngine;

public enum ENUM_ResourceType
{
    Develop = 0,
    Runtime
}
