// Stands in for NGUI's NGUITools (helper functions of the UI plug-in).
using UnityEngine;

public static class NGUITools
{
    static float mGlobalVolume = 1f;

    public static float soundVolume
    {
        get { return mGlobalVolume; }
        set { mGlobalVolume = value; }
    }

    // The camera that draws the given layer: the main camera if it does, else the first enabled one that does.
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        Camera cam = Camera.main;
        if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
        foreach (Camera c in Camera.allCameras)
            if (c != null && c.enabled && (c.cullingMask & layerMask) != 0) return c;
        return null;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }
}
