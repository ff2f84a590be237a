// Stands in for the Unity engine's UnityEngine.Time (game time advanced a fixed step per frame by EngineLoop).
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double realNow;
        internal static float delta;
        internal static int frames;
        static float scale = 1f;

        public static float deltaTime { get { return delta; } }
        public static float time { get { return (float)now; } }
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float realtimeSinceStartup { get { return (float)realNow; } }

        internal static void Reset() { now = 0; realNow = 0; delta = 0f; frames = 0; scale = 1f; }
    }
}
