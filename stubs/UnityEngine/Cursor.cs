// Stands in for the Unity engine's UnityEngine.Cursor (the mouse cursor image).
namespace UnityEngine
{
    public class Cursor
    {
        // Kept, not drawn.
        internal static Texture2D texture;
        internal static Vector2 hotspot;
        internal static CursorMode mode;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }
    }
}
