// Stands in for NGUI's TweenTransform (moves its object from one transform to another: position, rotation, scale).
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    bool mCaptured;
    Vector3 mPos;
    Quaternion mRot;
    Vector3 mScale;

    /// <summary>
    /// Lacks NGUI's parentWhenFinished, which parents the object to `to` once the tween ends.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        Transform t = transform;
        if (!mCaptured)
        {
            mCaptured = true;
            mPos = t.position;
            mRot = t.rotation;
            mScale = t.localScale;
        }
        Vector3 pos = from != null ? from.position : mPos;
        Quaternion rot = from != null ? from.rotation : mRot;
        Vector3 scale = from != null ? from.localScale : mScale;
        t.position = pos + (to.position - pos) * factor;
        t.localScale = scale + (to.localScale - scale) * factor;
        t.rotation = Quaternion.Slerp(rot, to.rotation, factor);
    }
}
