/*
 * A camera clip of an act: one camera change, of the kind cameraType names, with that kind's
 * settings. The cameras are those of the battle field's close-up (BattleFieldInfo).
 */
using System;
using UnityEngine;

[Serializable]
public class ActCameraClip : ActClip
{
    public enum CameraType
    {
        Toggle,
        Shake,
        Path,
        Move,
        ZoomInOut,
        Background,
        Rotate,
        Fade,
        LookAt,
        ChangeTarget,
    }

    // Switches to the camera of this index.
    [Serializable]
    public class ToggleCamera
    {
        public int CameraIndex;
    }

    [Serializable]
    public class ShakeCamera
    {
        public Vector3 Amplitude;
        public float duration;
    }

    // Plays the camera path of this index.
    [Serializable]
    public class CameraPath
    {
        public int Index;
    }

    // Moves the camera's holder by targetPosition over duration seconds.
    [Serializable]
    public class MoveCamera
    {
        public Vector3 targetPosition;
        public float duration;
        public bool isLocal;
        public iTween.EaseType moveType;
    }

    // Zooms the camera to the field of view length over duration seconds.
    [Serializable]
    public class ZoomInOutCamera
    {
        public float length;
        public float duration;
        public iTween.EaseType moveType;
    }

    // Hides the dark house and ground of the close-up.
    [Serializable]
    public class BackgroundSetting
    {
        public bool hideBackHouse;
        public bool hideground;
    }

    [Serializable]
    public class RotateCamera
    {
        public Vector3 amount;
        public float duration;
        public bool isLocal;
        public iTween.EaseType easetype;
    }

    // Fades the screen in BGColor from alpha from to alpha to over duration seconds.
    [Serializable]
    public class FadeCamera
    {
        public Color BGColor;
        public float from;
        public float to;
        public float duration;
    }

    // A point on a unit to look at: its child of this name, or the unit itself.
    [Serializable]
    public class ReferencePoint
    {
        public string pointName;

        public Transform GetReferenceTransform(GameObject target)
        {
            if (!string.IsNullOrEmpty(pointName))
            {
                foreach (Transform t in target.GetComponentsInChildren<Transform>())
                {
                    if (t.name == pointName)
                        return t;
                }
            }
            return target.transform;
        }
    }

    // Turns camera cameraIndex to a target (targetIndex: -2 the unit, -1 the act's target, 0 and
    // up a target of the battle field): at once for duration 0, else following it at speed for
    // duration seconds (below 0: for good).
    [Serializable]
    public class LookAtTarget
    {
        public int cameraIndex;
        public int targetIndex;
        public float duration;
        public float speed = 1f;
        public ReferencePoint targetPoint = new ReferencePoint();
    }

    // Turns the close-up camera to the next target.
    [Serializable]
    public class ChangeTarget
    {
    }

    public CameraType cameraType;
    public ToggleCamera toggle = new ToggleCamera();
    public ShakeCamera shake = new ShakeCamera();
    public CameraPath path = new CameraPath();
    public MoveCamera moveCamera = new MoveCamera();
    public ZoomInOutCamera zoom = new ZoomInOutCamera();
    public BackgroundSetting background = new BackgroundSetting();
    public RotateCamera rotate = new RotateCamera();
    public FadeCamera fade = new FadeCamera();
    public LookAtTarget lookAt = new LookAtTarget();
    public ChangeTarget changeTarget = new ChangeTarget();

    public override void Fire(M_ActProcessor p)
    {
        switch (cameraType)
        {
            case CameraType.Toggle: if (p.OnCameraToggleTrigger != null) p.OnCameraToggleTrigger(toggle); break;
            case CameraType.Shake: if (p.OnCameraShakeTrigger != null) p.OnCameraShakeTrigger(shake); break;
            case CameraType.Path: if (p.OnCameraPathTrigger != null) p.OnCameraPathTrigger(path); break;
            case CameraType.Move: if (p.OnCameraMoveTrigger != null) p.OnCameraMoveTrigger(moveCamera); break;
            case CameraType.ZoomInOut: if (p.OnCameraZoomInOutTrigger != null) p.OnCameraZoomInOutTrigger(zoom); break;
            case CameraType.Background: if (p.OnBackgroundSettingTrigger != null) p.OnBackgroundSettingTrigger(background); break;
            case CameraType.Rotate: if (p.OnRotateCameraTrigger != null) p.OnRotateCameraTrigger(rotate); break;
            case CameraType.Fade: if (p.OnFadeCameraTrigger != null) p.OnFadeCameraTrigger(fade); break;
            case CameraType.LookAt: if (p.OnLookAtTargetTrigger != null) p.OnLookAtTargetTrigger(lookAt); break;
            case CameraType.ChangeTarget: if (p.OnChangeTargetTrigger != null) p.OnChangeTargetTrigger(changeTarget); break;
        }
    }
}
