// Stands in for the Camera Path plug-in's CameraPathBezierAnimator (carries animationTarget along the path over game time, backwards in reverse mode; the path's shape is the scene's, here its points walked straight from one to the next).
using System;
using System.Collections.Generic;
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
    // The path, as the scene lays it: world positions from its start to its end.
    public List<Vector3> points = new List<Vector3>();
    // Seconds a play takes.
    public float duration = 1f;

    modes mode = modes.once;
    bool playing;
    float elapsed;

    public void setMode(modes newMode)
    {
        mode = newMode;
    }

    public void Play()
    {
        playing = true;
        elapsed = 0f;
        if (AnimationStarted != null)
            AnimationStarted();
    }

    void Update()
    {
        if (!playing)
            return;
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        if (animationTarget != null && points.Count > 0)
            animationTarget.position = PointAt(mode == modes.reverse ? 1f - t : t);
        if (t < 1f)
            return;
        playing = false;
        if (AnimationFinished != null)
            AnimationFinished();
        if (nextAnimation != null)
            nextAnimation.Play();
    }

    // the point that part (0 to 1) of the way along the path
    Vector3 PointAt(float part)
    {
        float f = part * (points.Count - 1);
        int i = Math.Min((int)f, points.Count - 1);
        return Vector3.Lerp(points[i], points[Math.Min(i + 1, points.Count - 1)], f - i);
    }
}
