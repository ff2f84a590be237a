// Stands in for the Unity engine's UnityEngine.AudioSource (plays a clip; nothing is heard, the state is kept).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        // A looping source plays until stopped; otherwise until its clip's length has passed in real time
        // (a blank clip ends on the next frame).
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                float elapsed = Time.realtimeSinceStartup - startTime;
                if (!loop && elapsed > 0f && elapsed >= clip.length) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            playing = clip != null;
            startTime = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = false; }
    }
}
