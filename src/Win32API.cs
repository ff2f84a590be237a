/*
 * Declares P/Invoke bindings to user32.dll window and cursor functions, a RECT struct in the Win32
 * layout, and three helpers built on them. The helpers act on the window GetActiveWindow returns,
 * so they change whichever window of the calling thread is active at that moment. SetCurrentCursor
 * swaps that window's cursor, PointToScreen converts a point with ClientToScreen, and
 * SetPopupWindow rewrites the window style.
 */
using UnityEngine;
using System.Text;
using System.Runtime.InteropServices;
using System;

/// <summary>
/// C# structs lay out fields in declaration order, so left, top, right, bottom must stay in this
/// order to match the Win32 RECT that GetClientRect, GetWindowRect and ClipCursor fill or read.
/// </summary>
[Serializable]
public struct RECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
    /// <summary>
    /// Puts each field on its own line, for readable debug output.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder("RECT:");
        sb.Append("\n left:" + left);
        sb.Append("\n top:" + top);
        sb.Append("\n right:" + right);
        sb.Append("\n bottom:" + bottom);
        return sb.ToString();
    }
}

public static class Win32API
{
    [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
    public static extern IntPtr GetForegroundWindow();

    /// <summary>
    /// CharSet.Auto picks the wide character variants of these functions on Windows.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int GetWindowText(
            IntPtr hWnd,
            StringBuilder str, int count);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool SetWindowText(
        IntPtr hWnd,          // handle to window or control
        string lpString       // text to set
    );

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int GetWindowTextLength(
        IntPtr hWnd   // handle to window or control
    );

    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    public static extern IntPtr FindWindow(
        string sClassName,
        string sAppName);

    [DllImport("user32.dll", EntryPoint = "FindWindowEx")]
    public static extern IntPtr FindWindowEx(IntPtr hWndParent,
        IntPtr hWndChild, string sClassName, string sAppName);

    [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
    public static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll", EntryPoint = "WindowFromPoint")]
    public static extern IntPtr WindowFromPoint(Point Point);

    [DllImport("user32.dll", EntryPoint = "GetTopWindow")]
    public static extern IntPtr GetTopWindow(IntPtr hWnd);

    [DllImport("user32.dll", EntryPoint = "GetFocus")]
    public static extern IntPtr GetFocus();


    [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    public static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);


    [DllImport("user32.dll ", EntryPoint = "ClientToScreen")]
    public static extern bool ClientToScreen(IntPtr hWnd, ref Point lpPoint);

    [DllImport("user32.dll ", EntryPoint = "ScreenToClient")]
    public static extern bool ScreenToClient(IntPtr hWnd, ref Point lpPoint);

    [DllImport("user32.dll ", EntryPoint = "GetClientRect")]
    public static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

    [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
    public static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

    [DllImport("user32.dll", EntryPoint = "SetClassLong")]
    public static extern int SetClassLong(IntPtr hWnd, int index, int dwNewLong);

    /// <summary>
    /// The pointer-sized form that a 64-bit process needs for a handle; user32 exports it only there.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetClassLongPtr")]
    public static extern IntPtr SetClassLongPtr(IntPtr hWnd, int index, IntPtr dwNewLong);

    /// <summary>
    /// Passing IntPtr.Zero as lpRect invalidates the whole client area, and bErase true also
    /// repaints the background.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "InvalidateRect")]
    public static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

    /// <summary>
    /// 设置鼠标在屏幕中的位置
    /// </summary>
    /// <param name="x">横坐标</param>
    /// <param name="y">纵坐标</param>
    [DllImport("user32.dll ", EntryPoint = "SetCursorPos")]
    public static extern bool SetCursorPos(int x, int y);

    /// <summary>
    /// 获得鼠标在屏幕中的位置
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    [DllImport("User32.dll", EntryPoint = "GetCursorPos")]
    public static extern bool GetCursorPos(out Point p);


    /// <summary>
    /// Windows keeps a display counter that this call raises or lowers and returns; the cursor
    /// shows only while the counter is zero or more, so hide and show calls must be balanced.
    /// </summary>
    [DllImport("User32.dll", EntryPoint = "ShowCursor")]
    public static extern int ShowCursor(bool bShow);


    [DllImport("user32.dll ", EntryPoint = "LoadCursorFromFile")]
    public static extern IntPtr LoadCursorFromFile(string fileName);


    // SetSystemCurosr，用加载的指针图片替换系统指针
    [DllImport("User32.DLL", EntryPoint = "SetSystemCursor")]
    public static extern bool SetSystemCursor(IntPtr hcur, uint id);


    //用加载的指针图片替换当前应用程序指针
    [DllImport("User32.DLL", EntryPoint = "SetCursor")]
    public static extern IntPtr SetCursor(IntPtr hcur);


    //返回的是一个被加载后的指针图片句柄
    [DllImport("User32.DLL", EntryPoint = "GetCursor")]
    public static extern IntPtr GetCursor();


    [DllImport("User32.DLL", EntryPoint = "GetClipCursor")]
    public static extern IntPtr GetClipCursor(out RECT rect);


    /// <summary>
    /// Confines the pointer to the rectangle, given in screen coordinates.
    /// </summary>
    [DllImport("User32.DLL", EntryPoint = "ClipCursor")]
    public static extern IntPtr ClipCursor(ref RECT rect);



    /// <summary>
    /// 替换系统鼠标
    /// </summary>
    /// <param name="hcur"></param>
    public static void SetCurrentCursor(IntPtr hcur)
    {
        // Setting the class cursor (GCL_HCURSOR, index -12) comes first because Windows restores
        // the class cursor on the next mouse move; SetCursor then changes it at once, and
        // InvalidateRect forces a repaint.
        IntPtr Hwnd = new IntPtr(0);
        Hwnd = GetActiveWindow();           //获取激活窗口
        if (IntPtr.Size == 8)
            SetClassLongPtr(Hwnd, -12, hcur);
        else
            SetClassLong(Hwnd, -12, hcur.ToInt32());
        SetCursor(hcur);
        InvalidateRect(Hwnd, IntPtr.Zero, true);
    }


    /// <summary>
    /// 将在窗口客户区的一个点的坐标改变为相对于屏幕坐标
    /// </summary>
    /// <param name="lpPoint"></param>
    /// <returns></returns>
    public static bool PointToScreen(ref Point lpPoint)
    {
        // The point is in the client coordinates of the active window, as for the other helpers.
        IntPtr hWnd = Win32API.GetActiveWindow();
        return Win32API.ClientToScreen(hWnd, ref lpPoint);
    }


    /// <summary>
    /// 为解决中文输入问题设置窗口为弹出窗口
    /// </summary>
    public static void SetPopupWindow()
    {
        IntPtr Hwnd = new IntPtr(0);
        Hwnd = GetActiveWindow(); //获取激活窗口
        // Index -16 is GWL_STYLE and 0x80000000 is WS_POPUP; the whole style is replaced, so the
        // caption and border styles are dropped.
        SetWindowLong(Hwnd, -16, 0x80000000);
    }
}
