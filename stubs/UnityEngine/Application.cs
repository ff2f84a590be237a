// Stands in for the Unity engine's UnityEngine.Application (data path, quitting, level loading).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get { return Directory.GetCurrentDirectory().Replace('\\', '/') + "/Data"; } }
        public static bool isPlaying { get { return true; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // the quit happens at the end of the frame, after OnApplicationQuit, unless a receiver cancels it
        public static void Quit() { EngineLoop.quitPending = true; }
        public static void CancelQuit() { EngineLoop.quitCancelled = true; }

        // scenes are not shipped: every level is an empty scene, loaded at the end of the frame
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.LoadLevel(levelName, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return EngineLoop.LoadLevel(levelName, true); }
    }
}
