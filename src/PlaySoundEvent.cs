/*
 * A sequencer event that plays the sound named SoundName through MusicControlSystem.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放音樂音效/播放音效")]
[USequencerFriendlyName("播放音效")]
public class PlaySoundEvent : USEventBase
{
    public string SoundName;
    public int Times = 1;

    public override void FireEvent()
    {
        // A Times of 0 starts the sound as a loop sound, which StopSoundEvent stops by name; any
        // other value is passed on as the play count.
        if (Times == 0)
        {
            MusicControlSystem.PlayLoopSound(SoundName);
        }
        else
        {
            MusicControlSystem.PlaySound(SoundName, Times);
        }
    }

    public override void ProcessEvent(float runningTime)
    {
        
    }
}
