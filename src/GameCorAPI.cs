/*
 * Binds native functions of the GameDLL/GameKernel library through P/Invoke, each method tied to
 * the entry point of the same name. Calls run in native code, so a missing library or entry point
 * throws only when that method is first called.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public static class GameCorAPI {

    [DllImport("GameDLL/GameKernel", EntryPoint = "InitFlag")]
    public static extern void InitFlag();

    [DllImport("GameDLL/GameKernel", EntryPoint = "ClearFlag")]
    public static extern void ClearFlag() ;

    [DllImport("GameDLL/GameKernel", EntryPoint = "DestroyFlag")]
    public static extern void DestroyFlag();

    [DllImport("GameDLL/GameKernel", EntryPoint = "FlagON")]
    public static extern void FlagON(int flag) ;

    [DllImport("GameDLL/GameKernel", EntryPoint = "FlagOFF")]
    public static extern void FlagOFF(int flag);

    /// <summary>
    /// The bool return uses default marshalling, which reads a 4-byte Win32 BOOL.
    /// </summary>
    [DllImport("GameDLL/GameKernel", EntryPoint = "GetFlag")]
    public static extern bool GetFlag(int flag);

    /// <summary>
    /// The byte is passed by reference, so native code receives its address and may read or write
    /// through it.
    /// </summary>
    [DllImport("GameDLL/GameKernel", EntryPoint = "SetFlagData")]
    public static extern void SetFlagData(ref byte flag) ;

    [DllImport("GameDLL/GameKernel", EntryPoint = "GetFlagData")]
    public static extern void GetFlagData(ref byte flag) ;

    [DllImport("GameDLL/GameKernel", EntryPoint = "GetMinID")]
    public static extern int GetMinID(int chapId);

    [DllImport("GameDLL/GameKernel", EntryPoint = "GetMaxID")]
    public static extern int GetMaxID(int chapId);

    [DllImport("GameDLL/GameKernel", EntryPoint = "CheckSpotCheck1")]
    public static extern bool CheckSpotCheck1();
}
