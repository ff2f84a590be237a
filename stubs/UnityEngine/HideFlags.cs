// Stands in for the Unity engine's UnityEngine.HideFlags.
namespace UnityEngine
{
    public enum HideFlags { None = 0 }
}
