/*
 * Scrolls the main texture of every material of its object's renderer, by the two speeds in
 * texture widths per second (the change-army glow).
 */
using UnityEngine;

public class M_UVScroller_All_Mask : MonoBehaviour
{
    public float mainTextureHorizontalSpeed;
    public float mainTextureVerticalSpeed;

    Vector2 mOffset;

    void Update()
    {
        Renderer r = GetComponent<Renderer>();
        if (r == null)
        {
            return;
        }
        mOffset.x = Wrap(mOffset.x + mainTextureHorizontalSpeed * Time.deltaTime);
        mOffset.y = Wrap(mOffset.y + mainTextureVerticalSpeed * Time.deltaTime);
        foreach (Material m in r.materials)
        {
            m.mainTextureOffset = mOffset;
        }
    }

    // An offset of whole widths changes nothing, so only the fraction is kept.
    static float Wrap(float value)
    {
        return value - Mathf.Floor(value);
    }
}
