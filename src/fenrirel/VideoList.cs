/*
 * Pairs a display name with an Enum_QuilitySettingType value; both are public, unvalidated fields.
 */
using System;
using UnityEngine;

namespace fenrirel
{
    public class VideoList
    {
        public string Name;
        public Enum_QuilitySettingType Type;
    }
}
