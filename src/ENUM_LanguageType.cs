/*
 * Two Chinese script variants; TraditionalChinese is 0, so an unset value selects it.
 */
using UnityEngine;

public enum ENUM_LanguageType
{
    TraditionalChinese,
    SimplifiedChinese,
}
