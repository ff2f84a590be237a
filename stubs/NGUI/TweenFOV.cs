// Stands in for NGUI's TweenFOV (tweens the field of view of the camera on its object).
using UnityEngine;

public class TweenFOV : UITweener
{
    public float from = 45f;
    public float to = 45f;

    float mFov = 45f;   // kept when the object has no camera

    public float value
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            return cam != null ? cam.fieldOfView : mFov;
        }
        set
        {
            Camera cam = GetComponent<Camera>();
            if (cam != null) cam.fieldOfView = value;
            else mFov = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenFOV Begin(GameObject go, float duration, float to)
    {
        TweenFOV comp = UITweener.Begin<TweenFOV>(go, duration);
        comp.from = comp.value;
        comp.to = to;
        comp.SampleIfInstant(duration);
        return comp;
    }
}
