// Stands in for NGUI's UICamera (the UI's input camera: where the last touch was).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Vector2 lastTouchPosition = Vector2.zero;
}
