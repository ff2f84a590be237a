/*
 * Takes the field of view that a camera zoom tween sends (the "UpdateCameraZoom" message) and sets
 * it on the camera.
 */
using UnityEngine;

public class CameraZoomProcessor : MonoBehaviour
{
    void UpdateCameraZoom(float fieldOfView)
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null)
            cam.fieldOfView = fieldOfView;
    }
}
