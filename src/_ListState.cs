/*
 * List state where 0 is Unassigned, so an uninitialized value is neither Open nor Close.
 */
using UnityEngine;

public enum _ListState
{
    Unassigned = 0,
    Open,
    Close,
}
