// Stands in for NGUI's UIViewport (fits a camera to a UI rectangle; plain state here, nothing is drawn).
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;
}
