// Stands in for the Unity engine's UnityEngine.AnimationState (one clip's playback in an Animation).
namespace UnityEngine
{
    public sealed class AnimationState : TrackedReference
    {
        float m_Time;
        float lastSync;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        float m_Speed = 1f;
        public float speed
        {
            get { return m_Speed; }
            set { Sync(); m_Speed = value; }
        }

        // Playing; a state that is not looped stops once its clip's length has played.
        bool m_Enabled;
        public bool enabled
        {
            get { Sync(); return m_Enabled; }
            set { Sync(); m_Enabled = value; }
        }

        public float time
        {
            get { Sync(); return m_Time; }
            set { Sync(); m_Time = value; }
        }

        // Advances the state by the game time passed since it was last looked at.
        void Sync()
        {
            float now = Time.time;
            float dt = now - lastSync;
            lastSync = now;
            if (!m_Enabled || dt <= 0f) return;
            m_Time += dt * m_Speed;
            float length = clip == null ? 0f : clip.m_Length;
            if (m_Time >= length) { m_Enabled = false; m_Time = 0f; }
        }

        internal void Play() { Sync(); m_Enabled = true; m_Time = 0f; }
        internal void Stop() { Sync(); m_Enabled = false; m_Time = 0f; }
    }
}
