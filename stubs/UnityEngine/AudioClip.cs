// Stands in for the Unity engine's UnityEngine.AudioClip (a sound; blank here, no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Seconds of sound; a blank clip has none.
        internal float m_Length;

        public AudioClip() { }

        public float length { get { return m_Length; } }
    }
}
