/*
 * Each late frame, turns this object to face a camera, then tilts it 90 degrees about its own X
 * axis, skipping frames with no usable camera.
 */
using UnityEngine;

public class M_LookAtCameraForPlane : MonoBehaviour
{
    public GameObject cameraToLookAt;

    private Transform m_Transform;
    private Transform m_CameraTransform;
    // Use this for initialization
    void Start()
    {
        if (Camera.main != null)
        {
            cameraToLookAt = Camera.main.gameObject;
            m_CameraTransform = cameraToLookAt.transform;
        }

        m_Transform = transform;

    }

    /// <summary>
    /// Takes the first entry of Camera.allCameras, or returns null when that array is empty.
    /// </summary>
    GameObject FindCamera()
    {
        Camera[] cams = Camera.allCameras;
        if (cams.Length > 0)
        {
            return cams[0].gameObject;
        }
        return null;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate runs after Update moves the camera. Finding a camera costs one frame, and
        // facing resumes on the next frame.
        if (cameraToLookAt == null)
        {
            cameraToLookAt = FindCamera();
            if (cameraToLookAt != null)
            {
                m_CameraTransform = cameraToLookAt.transform;
            }
            return;
        }

        // Dropping a disabled camera makes the next frame search again.
        if (cameraToLookAt.camera.enabled == false)
        {
            cameraToLookAt = null;
            return;
        }

        m_Transform.LookAt(m_CameraTransform);

        // rotate around x
        m_Transform.Rotate(90, 0, 0);

    }

    void OnBecameVisible()
    {
        // Turning the component on or off here starts or stops LateUpdate while the renderer is on
        // or off screen.
        enabled = true;
    }

    void OnBecameInvisible()
    {
        enabled = false;
    }
}
