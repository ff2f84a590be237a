// Stands in for WellFired uSequencer's USSequencer (a cut-scene timeline that fires its events as it plays).
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        float duration = 10f;
        float runningTime;
        float playbackRate = 1f;
        bool playing;
        bool finished;

        // The events found under the sequencer when a play starts, and how far each has got.
        List<USEventBase> events;
        List<bool> fired = new List<bool>();
        List<bool> ended = new List<bool>();

        public float Duration { get { return duration; } set { duration = value; } }
        public float RunningTime { get { return runningTime; } set { runningTime = value; } }
        public float PlaybackRate { get { return playbackRate; } set { playbackRate = value; } }

        // Resumes a paused sequence; one never played or already finished starts from the beginning.
        public void Play()
        {
            if (playing)
                return;
            if (events == null || finished)
            {
                runningTime = 0f;
                finished = false;
                events = new List<USEventBase>(GetComponentsInChildren<USEventBase>());
                fired.Clear();
                ended.Clear();
                for (int i = 0; i < events.Count; i++)
                {
                    fired.Add(false);
                    ended.Add(false);
                }
            }
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        void Update()
        {
            if (!playing)
                return;
            runningTime = Mathf.Min(runningTime + Time.deltaTime * playbackRate, duration);
            ProcessEvents();
            if (playing && runningTime >= duration)
            {
                for (int i = 0; i < events.Count; i++)
                {
                    if (fired[i] && !ended[i] && events[i])
                    {
                        ended[i] = true;
                        events[i].EndEvent();
                    }
                }
                playing = false;
                finished = true;
            }
        }

        // Fires each event whose time has come, runs it while within its duration and ends it after.
        // An event that pauses the sequence holds back the ones after it until the sequence plays on.
        void ProcessEvents()
        {
            for (int i = 0; i < events.Count; i++)
            {
                USEventBase e = events[i];
                if (!e || ended[i])
                    continue;
                if (!fired[i])
                {
                    if (runningTime < e.FireTime)
                        continue;
                    fired[i] = true;
                    e.FireEvent();
                    if (!playing)
                        return;
                }
                if (runningTime < e.FireTime + e.Duration)
                {
                    e.ProcessEvent(runningTime - e.FireTime);
                }
                else
                {
                    ended[i] = true;
                    e.EndEvent();
                }
            }
        }
    }
}
