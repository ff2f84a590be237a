/*
 * The game's keyboard input, read through the engine's per-frame key state. GetHeight gives the
 * rows of the window frame above the client area (Windows only; 0 elsewhere), which screenshots
 * of a maximised window leave out.
 */
using System;
using UnityEngine;

public static class GameInput
{
    public static void Initialize()
    {
    }

    /// <summary>
    /// Run once a frame; the key state is the engine's, so nothing is kept here.
    /// </summary>
    public static void Update()
    {
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }

    public static int GetHeight()
    {
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
        {
            return 0;
        }

        IntPtr window = Win32API.GetActiveWindow();
        RECT windowRect;
        RECT clientRect;
        if (!Win32API.GetWindowRect(window, out windowRect) || !Win32API.GetClientRect(window, out clientRect))
        {
            return 0;
        }
        return (windowRect.bottom - windowRect.top) - (clientRect.bottom - clientRect.top);
    }
}
