// Stands in for the Unity engine's UnityEngine.SystemInfo (facts about the machine).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        // Megabytes of memory the machine has.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        // The OS description, ending in "64bit" on a 64-bit system as the engine's string does.
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }

        // No graphics device is driven here: the engine's names for that case.
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsPixelFillrate { get { return -1; } }
    }
}
