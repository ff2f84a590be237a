// Stands in for the Unity engine's UnityEngine.Input (reads the keys and clicks EngineLoop was fed).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static List<KeyCode> pressed = new List<KeyCode>();
        internal static HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        internal static List<int> mousePressed = new List<int>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
        // The start feeds no pointer moves, so the pointer stays at the screen's corner.
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static void ResetInputAxes()
        {
            held.Clear(); down.Clear(); up.Clear();
            mouseHeld.Clear(); mouseDown.Clear(); mouseUp.Clear();
        }

        // called by EngineLoop at the start of a frame: last frame's presses are released, queued presses go down
        internal static void NextFrame()
        {
            Step(held, down, up, pressed);
            Step(mouseHeld, mouseDown, mouseUp, mousePressed);
        }
        static void Step<T>(HashSet<T> h, HashSet<T> d, HashSet<T> u, List<T> queue)
        {
            u.Clear();
            u.UnionWith(h);
            h.Clear();
            d.Clear();
            foreach (T k in queue) { d.Add(k); h.Add(k); u.Remove(k); }
            queue.Clear();
        }
        internal static void Reset()
        {
            ResetInputAxes();
            pressed.Clear(); mousePressed.Clear();
        }
    }
}
