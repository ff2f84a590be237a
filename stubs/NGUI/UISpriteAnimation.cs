// Stands in for NGUI's UISpriteAnimation (cycles a sprite through the atlas sprites of a prefix).
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    List<string> mSpriteNames = new List<string>();

    // The names come from the atlas's sprite list; the stand-in atlas lists no sprites, so it stays empty.
    public void RebuildSpriteList()
    {
        mSpriteNames.Clear();
    }
}
