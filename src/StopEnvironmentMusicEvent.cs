/*
 * A sequencer event that, when fired, fades out the environment sound.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放音樂音效/停止環境音樂")]
[USequencerFriendlyName("停止環境音樂")]
public class StopEnvironmentMusicEvent : USEventBase
{
    public StopEnvironmentMusicEvent()
    {

    }

    public override void FireEvent()
    {
        MusicControlSystem.FadeStopEnvironmentSound();
    }

    public override void ProcessEvent(float runningTime)
    {
        
    }
}
