// Stands in for NGUI's UIWidget (a drawn UI element: color, alpha, depth and size).
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    // Nothing is drawn, so a widget is in no draw call.
    public UIDrawCall drawCall { get; set; }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; color = c; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public virtual Vector4 border
    {
        get { return new Vector4(); }
        set { }
    }

    // Corners of the drawn rectangle in local space (the pivot is the center): x0, y0, x1, y1.
    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector4 v = new Vector4();
            v.x = -0.5f * mWidth;
            v.y = -0.5f * mHeight;
            v.z = v.x + mWidth;
            v.w = v.y + mHeight;
            return v;
        }
    }

    // Nothing is drawn, so there is nothing to redraw.
    public void SetDirty() { }
}
