/*
 * Game-wide constants: the version shown on the main menu and written to settings.ini (which may
 * replace it at start), and the colours of damage, healing and MP numbers.
 */
using UnityEngine;

public static class GameDefine
{
    public static float GAME_UPDATE_VERSION = 1.0f;

    public static Color HurtColor = Color.red;
    public static Color HealColor = Color.green;
    public static Color MPColor = new Color(0f, 0f, 1f, 1f);
}
