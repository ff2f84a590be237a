/*
 * Panel registered under the name UIBackGround that exposes its background sprites, title sprite
 * and a delay value for other code to use. It has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBackGround : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIBackGround";
    public List<UISprite> Sprite_BGs;
    public UISprite SpriteTitle;
    public float delayTime = 0.01f;
    UIBackGround()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    void Start()
    {
    }

    public static string GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }
}
