/*
 * A sequencer event that loads MusicName through ResourceManager and fades it in as background
 * music, looping if Loop is set. Nothing plays when the clip is not found.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放音樂音效/播放音樂")]
[USequencerFriendlyName("PlayMusic")]
public class PlayMusicEvent : USEventBase
{

    public string MusicName;
    public float fadeTime;
    public bool Loop;

    public override void FireEvent()
    {
        AudioClip music = ResourceManager.Instance.GetMusic(MusicName, true);

        if (null != music)
        {
            MusicControlSystem.Fade_PlayBackgroundMusic(music, fadeTime, Loop);
        }
    }

    public override void ProcessEvent(float runningTime)
    {
        
    }
}
