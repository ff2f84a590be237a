/*
 * Scales the model evenly to value over duration seconds (at once for 0), then removes itself.
 */
using UnityEngine;

public class ActScaleEffect : MonoBehaviour
{
    public float value = 1f;
    public float duration;

    Vector3 from;
    float elapsed;

    void Start()
    {
        from = transform.localScale;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        transform.localScale = Vector3.Lerp(from, Vector3.one * value, t);
        if (t >= 1f)
            Destroy(this);
    }
}
