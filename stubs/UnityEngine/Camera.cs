// Stands in for the Unity engine's UnityEngine.Camera (view settings and screen/world projection; nothing is rendered).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode { get; set; }
        // Normalised viewport on the screen.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // Only set while a camera renders, and none does.
        public static Camera current { get { return null; } }

        // Enabled cameras on active objects.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) list.Add(c);
                return list.ToArray();
            }
        }

        // The first enabled camera tagged (or named) MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.gameObject.tag == "MainCamera" || c.gameObject.name == "MainCamera" || c.gameObject.name == "Main Camera") return c;
                return null;
            }
        }

        float PixelWidth { get { return Screen.width * rect.width; } }
        float PixelHeight { get { return Screen.height * rect.height; } }

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // Screen pixels (x, y) and distance z in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float pw = PixelWidth, ph = PixelHeight;
            float hh = HalfHeight(local.z), hw = hh * pw / ph;
            float sx = (local.x / hw * 0.5f + 0.5f) * pw + rect.x * Screen.width;
            float sy = (local.y / hh * 0.5f + 0.5f) * ph + rect.y * Screen.height;
            return new Vector3(sx, sy, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pw = PixelWidth, ph = PixelHeight;
            float hh = HalfHeight(position.z), hw = hh * pw / ph;
            float lx = ((position.x - rect.x * Screen.width) / pw - 0.5f) * 2f * hw;
            float ly = ((position.y - rect.y * Screen.height) / ph - 0.5f) * 2f * hh;
            return transform.position + transform.rotation * new Vector3(lx, ly, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * PixelWidth + rect.x * Screen.width,
                position.y * PixelHeight + rect.y * Screen.height, position.z));
        }
    }
}
