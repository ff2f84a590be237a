// Stands in for NGUI's UIGrid (places its active children in cells of a fixed size).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    /// <summary>
    /// Lacks the Custom sorting that NGUI's UIGrid has.
    /// </summary>
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Sorting sorting = Sorting.None;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    bool mReposition;

    public bool repositionNow
    {
        set { if (value) { mReposition = true; enabled = true; } }
    }

    void Start() { Reposition(); }

    void Update() { if (mReposition) Reposition(); }

    // The active children, in the grid's sort order.
    List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform myTrans = transform;
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (t != null && t.gameObject.activeSelf) list.Add(t);
        }
        switch (sorting)
        {
            case Sorting.Alphabetic: list.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); break;
            case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
            case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
        }
        return list;
    }

    void ResetPosition(List<Transform> list)
    {
        mReposition = false;
        int x = 0;
        int y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            // Cells always fill rows left to right and then go down, whereas NGUI's grid can also
            // lay out in columns through its arrangement setting.
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    public void Reposition() { ResetPosition(GetChildList()); }

    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    // Takes the child out of the placing (it stays a child until the caller moves or destroys it).
    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        ResetPosition(list);
        return true;
    }
}
