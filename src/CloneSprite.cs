/*
 * Makes the UISprite of its object show what SourceSprite shows (same atlas and sprite).
 */
using UnityEngine;

public class CloneSprite : MonoBehaviour
{
    public UISprite SourceSprite;

    void LateUpdate()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null || SourceSprite == null)
        {
            return;
        }
        sprite.atlas = SourceSprite.atlas;
        sprite.spriteName = SourceSprite.spriteName;
    }
}
