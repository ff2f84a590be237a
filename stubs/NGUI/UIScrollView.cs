// Stands in for NGUI's UIScrollView (a scrolled area: nothing is drawn, so it only keeps whether its bounds are known).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    bool mCalculatedBounds;

    public void InvalidateBounds() { mCalculatedBounds = false; }

    public void UpdatePosition() { mCalculatedBounds = true; }
}
