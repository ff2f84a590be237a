/*
 * Fades the screen cover through the application's UIFade: FadeTo moves the cover from where the
 * queued fades leave it to the given alpha (1 covers the screen, 0 clears it).
 */
using UnityEngine;
using GameFramework;

public static class CameraControlSystem
{
    public static void FadeTo(float alpha, float time)
    {
        UIFade fade = GameApplication.instance.guiManager.GetGUI(typeof(UIFade).Name) as UIFade;
        if (fade != null)
        {
            fade.FadeTo(alpha, time);
        }
    }
}
