// Stands in for the Camera Path plug-in's CameraPathBezierAnimator (moves a target along a Bezier path; no path is kept here, so a play ends on the next frame).
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
    public enum modes
    {
        once,
        reverse
    }

    public delegate void AnimationStartedEventHandler();
    public delegate void AnimationFinishedEventHandler();

    public event AnimationStartedEventHandler AnimationStarted;
    public event AnimationFinishedEventHandler AnimationFinished;

    public Transform animationTarget;
    // Played when this one finishes.
    public CameraPathBezierAnimator nextAnimation;

    modes mode = modes.once;
    bool playing;

    public void setMode(modes newMode)
    {
        mode = newMode;
    }

    public void Play()
    {
        playing = true;
        if (AnimationStarted != null)
            AnimationStarted();
    }

    void Update()
    {
        if (!playing)
            return;
        playing = false;
        if (AnimationFinished != null)
            AnimationFinished();
        if (nextAnimation != null)
            nextAnimation.Play();
    }
}
