/*
 * A sequencer event that stops the loop sound named SoundName, such as one that PlaySoundEvent
 * started with Times 0.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放音樂音效/停止循環音效")]
[USequencerFriendlyName("停止循環音效")]
public class StopSoundEvent : USEventBase
{
    public string SoundName;

    public override void FireEvent()
    {
        MusicControlSystem.StopLoopSound(SoundName);
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
