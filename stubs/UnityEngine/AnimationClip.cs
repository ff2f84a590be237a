// Stands in for the Unity engine's UnityEngine.AnimationClip (keyframed motion; blank here).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        // Seconds of motion; a blank clip has none.
        internal float m_Length;
    }
}
