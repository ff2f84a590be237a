// Stands in for the Unity engine's UnityEngine.MovieTexture: a movie with no frames, finished as soon as it plays.
namespace UnityEngine
{
    public class MovieTexture : Texture
    {
        public AudioClip audioClip { get; set; }

        public bool isPlaying { get { return false; } }

        public void Play() { }

        public void Stop() { }
    }
}
