// Stands in for NGUI's UIScrollView (a scrolled area: nothing is drawn, so it has no bounds to work out).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public void InvalidateBounds() { }

    public void UpdatePosition() { }
}
