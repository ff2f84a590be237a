// Stands in for NGUI's UITable (places its active children one after another by their widgets' size).
using UnityEngine;

public class UITable : UIWidgetContainer
{
    void Start() { Reposition(); }

    // One row, left to right, each child as wide as its widget.
    public void Reposition()
    {
        float x = 0f;
        Transform myTrans = transform;
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(x, 0f, t.localPosition.z);
            UIWidget w = t.GetComponent<UIWidget>();
            if (w != null) x += w.width;
        }
    }
}
