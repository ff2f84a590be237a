/*
 * A sequencer event that switches rendering to one camera. FireEvent turns off each other enabled
 * non-UI camera and remembers it, and EndEvent turns the target off and the remembered cameras
 * back on.
 */
using UnityEngine;
using WellFired;
using System.Collections.Generic;

[USequencerFriendlyName("切換Camera")]
[USequencerEvent("Telsalia/切換Camera")]
public class CameraSwitchEvent : USEventBase
{
    public Camera targetCamera;

    List<Camera> turnOffCamera = new List<Camera>();

    public override void FireEvent()
    {
        foreach (Camera cam in Camera.allCameras)
        {
            // UI-layer cameras are left as they are, so the interface keeps rendering.
            if (cam.gameObject.layer == LayerManager.GetLayerUI())
                continue;

            if (cam.enabled)
            {
                // Only cameras that this event turned off are recorded, so EndEvent restores
                // exactly those.
                turnOffCamera.Add(cam);
                cam.enabled = false;
            }
        }

        if (null != targetCamera)
        {
            targetCamera.enabled = true;
            targetCamera.depthTextureMode = DepthTextureMode.Depth;  // 讓 Camera 產生 Depth 圖
        }
    }

    public override void EndEvent()
    {
        if (null != targetCamera)
        {
            targetCamera.enabled = false;       // 關掉建立的 Camera
        }

        foreach (Camera cam in turnOffCamera)   // 原本存在的 Cmaera 重新打開
        {
            cam.enabled = true;
        }
        // Cleared so that a later firing starts from an empty list.
        turnOffCamera.Clear();
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
