/*
 * A single codex card that shows a name, up to four stars and an optional portrait taken from a
 * named atlas.
 */
using System.Collections.Generic;
using UnityEngine;
public class UIGuideCard : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGuideCard";

	public UISprite SpritePlayer;

	public UILabel LabelName;

	public object userData;

	public List<UISprite> Stars = new List<UISprite>();

    private UIGuideCard() : base("UIGuideCard")
    {
    }

    public void SetCardName(string name)
    {
        LabelName.text = name;
    }

    /// <summary>
    /// All stars are hidden first, then the first starCount are shown, capped at four. For example,
    /// 6 shows 4 and 0 or a negative shows none. Stars needs at least that many entries.
    /// </summary>
    public void SetStarCount(int starCount)
    {
        foreach (var star in Stars)
        {
            star.gameObject.SetActive(false);
        }

        for (int i = 0; i < starCount; i++ )
        {
            if (i >= 4)
                return;

            Stars[i].gameObject.SetActive(true);
        }
       
    }

    public void SetPicture(string atlasName, string textureName)
    {
        // The atlas is looked up by name through ResourceManager before the sprite name is
        // applied, because the sprite name only resolves within that atlas.
        UIAtlas pAtlas = ResourceManager.Instance.GetAtlas(atlasName, true);
        SpritePlayer.gameObject.SetActive(true);
        SpritePlayer.atlas = pAtlas;
        SpritePlayer.spriteName = textureName;
    }

    public void HidePicture()
    {
        SpritePlayer.gameObject.SetActive(false);
    }
}
