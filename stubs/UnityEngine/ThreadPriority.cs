// Stands in for the Unity engine's UnityEngine.ThreadPriority (background loading priority).
namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1 }
}
