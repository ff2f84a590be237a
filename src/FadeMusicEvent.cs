/*
 * A sequencer event that, when fired, fades the background music to volume over fadeTime.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放音樂音效/淡入淡出音樂(調整大小聲)")]
[USequencerFriendlyName("FadeMusic")]
public class FadeMusicEvent : USEventBase
{
    public float volume;
    public float fadeTime;

    public override void FireEvent()
    {
        MusicControlSystem.FadeBackgroundMusic(volume,fadeTime);
    }

    public override void ProcessEvent(float runningTime)
    {
        
    }
}
