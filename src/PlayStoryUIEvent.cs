/*
 * A sequencer event that shows a story screen and pauses its sequence until exePlay asks for it to
 * resume.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放StoryUI")]
[USequencerFriendlyName("播放StoryUI")]
public class PlayStoryUIEvent : USEventBase
{
    public int StoryGUID;
    public bool FadeInOut;

    [HideInInspector]
    public bool exePlay = false;

    override public void FireEvent()
    {
        // 在編輯器模式就不執行
        if ( false == Application.isPlaying )
        {
            return;
        }

        // 避免調成快轉後不正常的BUG
        if( Sequence.PlaybackRate > 1.0f )
        {
            return;
        }

        // The event passes itself to the story state and pauses the sequence; once exePlay becomes
        // true, the next Update resumes it.
        EOA4Application.instance.PushStoryState(StoryGUID, this, FadeInOut);
        Sequence.Pause();

        exePlay = false;
    }

    public override void ProcessEvent(float runningTime)
    {

    }

    public void  Update()
    {
        if (exePlay)
        {
            Sequence.Play();
            // Cleared so that each request resumes the sequence only once.
            exePlay = false;
        }
    }
}
