// Stands in for the Unity engine's UnityEngine.Animation (named clips and their playback; nothing moves).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states) if (s.name == name) return s;
                return null;
            }
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = this[newName];
            if (old != null) states.Remove(old);
            states.Add(new AnimationState(clip, newName));
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states) if (s.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        // Plays the first clip.
        public bool Play()
        {
            // Plays the first clip added in this stub, unlike Unity, whose Play() with no name
            // plays the component's default clip.
            return states.Count > 0 && Play(states[0].name);
        }

        // Plays the named clip and stops the others; false when there is no such clip.
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in states) if (s != target) s.Stop();
            target.Play();
            return true;
        }

        // Nothing is blended: the named clip simply starts.
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.Stop();
        }
    }
}
