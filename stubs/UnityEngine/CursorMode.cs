// Stands in for the Unity engine's UnityEngine.CursorMode (hardware or software cursor).
namespace UnityEngine
{
    public enum CursorMode { Auto = 0 }
}
