/*
 * Slides its object in to where it stands: it starts Distance away (to the left, or below when
 * switchHexVer is set) and moves back over time seconds, eased by easetype, then removes itself.
 */
using UnityEngine;

public class SmoothCutMove : MonoBehaviour
{
    const float Distance = 200f;

    public bool switchHexVer;
    public int time = 1;
    public iTween.EaseType easetype = iTween.EaseType.linear;

    Vector3 mTarget;
    Vector3 mStart;
    float mTime;

    void Start()
    {
        mTarget = transform.localPosition;
        mStart = mTarget - (switchHexVer ? new Vector3(0f, Distance, 0f) : new Vector3(Distance, 0f, 0f));
        transform.localPosition = mStart;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        float t = time > 0 ? Mathf.Clamp01(mTime / time) : 1f;
        transform.localPosition = Vector3.Lerp(mStart, mTarget, RunNumber.Evaluate(easetype, t));
        if (t >= 1f)
        {
            Destroy(this);
        }
    }
}
