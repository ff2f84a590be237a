/*
 * Manages the mouse cursor through two static paths chosen by UseNativeCursor, which starts true
 * and is never changed in this class. Init records the current Win32 cursor and loads each
 * Cursor/mouse_NN.ani beside the data folder into CursorList by number. It then enables the class
 * and selects NORMAL; until Init runs, SetCursor and Update do nothing. On the Win32 path, Update
 * reapplies the chosen handle every frame. On the native path, it steps a frame index every 0.125
 * s.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameCursor
{
    public class CursorData
    {
        private Texture2D[] image;
        private Vector2[] hotSpot;
        private float[] duration;
    }

    private static bool UseNativeCursor = true;

    private static IntPtr OrgCursor;
    private static IntPtr CurrentCursor;
    private static Dictionary<int, IntPtr> CursorList;
    private static float UpdateTime;
    private static bool Enable;

    private static int CursorIndex;
    private static int CurrentSelectCursor;
    private static Texture2D CursorTexture;
    private static string[] CursorName = { "mouse_01", "mouse_02", "mouse_03", "mouse_04", "mouse_05", "mouse_06", "mouse_07", "mouse_08", "mouse_09", "mouse_10", "mouse_11", "mouse_12", "mouse_13", "mouse_14", "mouse_15", "mouse_16", "mouse_17", "mouse_32" };
    private static int[] CursorImageCount = { 13, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 5, 7, 11, 5, 1, 10 };

    public static void Init()
    {
        OrgCursor = Win32API.GetCursor();
        CursorList = new Dictionary<int, IntPtr>();
        Enable = true;

        // Numbers with no file are skipped, so CursorList only has keys for files that exist, and
        // SetCursor ignores any other number.
        for (int i = 1; i <= 32; i++)
        {
            string curName = string.Format("mouse_{0:00}.ani", i);
            string totalPath = Application.dataPath + "/../Cursor/" + curName;

            if (!File.Exists(totalPath))
            {
                continue;
            }

            IntPtr cursor = Win32API.LoadCursorFromFile(totalPath);
            CursorList.Add(i, cursor);
        }

        SetCursor(ENUM_CURSOR.NORMAL);
    }

    public static void Destroy()
    {
        // Restores the cursor that Init captured, so Init must have run first.
        Win32API.SetCursor(OrgCursor);
    }

    public static void SetCursor(ENUM_CURSOR cursor)
    {
        if (!Enable)
        {
            return;
        }

        int cursorType = (int)cursor;

        if (!UseNativeCursor)
        {
            if (CursorList.ContainsKey(cursorType))
            {
                CurrentCursor = CursorList[cursorType];
                Win32API.SetCursor(CurrentCursor);
            }
        }
        else
        {
            // Choosing the cursor that is already selected returns early, so its animation does
            // not restart at frame 1.
            if (CurrentSelectCursor == cursorType)
            {
                return;
            }
            CursorTexture = null;
            CursorIndex = 1;
            CurrentSelectCursor = cursorType;
            // Passing a null texture to Unity's Cursor.SetCursor shows the default system cursor.
            Cursor.SetCursor(CursorTexture, new Vector2(0, 0), CursorMode.Auto);
        }
    }


    public static void Update()
    {
        if (!Enable)
        {
            return;
        }

        if (!UseNativeCursor)
        {
            if (UpdateTime > 0)
            {
                UpdateTime -= Time.deltaTime;
            }
            else
            {
                UpdateTime = 0.01f;
            }
            Win32API.SetCursor(CurrentCursor);
        }
        else
        {
            if (UpdateTime > 0)
            {
                UpdateTime -= Time.deltaTime;

                if (UpdateTime <= 0)
                {
                    UpdateTime = 0;
                }
            }
            else
            {
                UpdateTime = 0.125f;
                CursorIndex++;
                // CursorImageCount is indexed by cursor number minus one, so CurrentSelectCursor
                // must be between 1 and 18. For cursor 1, which has 13 frames, the index runs from
                // 2 to 13 and then wraps to 1.
                if (CursorIndex > CursorImageCount[CurrentSelectCursor - 1])
                {
                    CursorIndex = 1;
                }
                CursorTexture = null;

                string curName = "";

                if (CursorImageCount[CurrentSelectCursor - 1] > 1)
                {
                    curName = string.Format("mouse_{0:00}_{1:00}", CurrentSelectCursor, CursorIndex);
                }
                else
                {
                    curName = string.Format("mouse_{0:00}", CurrentSelectCursor);
                }
                Cursor.SetCursor(CursorTexture, new Vector2(0, 0), CursorMode.Auto);
            }
        }
    }

}
