// Stands in for the Unity engine's UnityEngine.Screen (the game window's size and modes).
namespace UnityEngine
{
    public static class Screen
    {
        // Common display modes, smallest first, as the engine lists them.
        static readonly Resolution[] modes =
        {
            Mode(640, 480), Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1280, 800),
            Mode(1280, 1024), Mode(1366, 768), Mode(1600, 900), Mode(1680, 1050), Mode(1920, 1080),
        };

        static Resolution Mode(int w, int h)
        {
            Resolution r = new Resolution();
            r.width = w; r.height = h; r.refreshRate = 60;
            return r;
        }

        static int s_Width = 1280, s_Height = 720;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get; set; }

        // The desktop's mode: the largest one.
        public static Resolution currentResolution { get { return modes[modes.Length - 1]; } }
        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width; s_Height = height; fullScreen = fullscreen;
        }
    }
}
