// Stands in for the Unity engine's UnityEngine.Cursor (the mouse cursor image; nothing is drawn).
namespace UnityEngine
{
    public class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
