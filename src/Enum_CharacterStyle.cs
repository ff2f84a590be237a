/*
 * Two character art styles; the first, valued 0, is the default.
 */
using UnityEngine;

public enum Enum_CharacterStyle
{
    Enum_CharacterStyle_Beauty,
    Enum_CharacterStyle_Real,
}
