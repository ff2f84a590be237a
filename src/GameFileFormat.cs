/*
 * Two save file formats; Normal is 0 and therefore the default.
 */
using UnityEngine;

public enum GameFileFormat
{
    Normal,
    Compress,
}
