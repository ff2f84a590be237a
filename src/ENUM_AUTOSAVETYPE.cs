/*
 * Three autosave kinds valued 0 for Map through 2 for Fight.
 */
using UnityEngine;

public enum ENUM_AUTOSAVETYPE
{
    Map,
    Story,
    Fight,
}
