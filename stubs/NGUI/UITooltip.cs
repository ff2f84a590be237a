// Stands in for NGUI's UITooltip (the one tooltip: ShowText sets its text and shows or hides it).
using UnityEngine;

public class UITooltip : MonoBehaviour
{
    protected static UITooltip mInstance;

    public Camera uiCamera;
    public UILabel text;
    public UISprite background;

    protected Transform mTrans;
    protected float mTarget = 0f;
    protected float mCurrent = 0f;
    protected Vector3 mPos;
    protected Vector3 mSize = Vector3.zero;

    protected void Awake()
    {
        mInstance = this;
        mTrans = transform;
    }

    protected void OnDestroy()
    {
        if (mInstance == this) mInstance = null;
    }

    protected void Start()
    {
        mTrans = transform;
        mPos = mTrans.localPosition;
        if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        SetAlpha(0f);
    }

    // Shown or hidden at once (NGUI fades; nothing is drawn here).
    protected void Update()
    {
        if (mCurrent == mTarget) return;
        mCurrent = mTarget;
        SetAlpha(mCurrent);
    }

    void SetAlpha(float val)
    {
        if (text != null) text.alpha = val;
        if (background != null) background.alpha = val;
    }

    protected virtual void SetText(string tooltipText)
    {
        if (text != null && !string.IsNullOrEmpty(tooltipText))
        {
            mTarget = 1f;
            text.text = tooltipText;
        }
        else mTarget = 0f;
    }

    public static void ShowText(string tooltipText)
    {
        if (mInstance != null) mInstance.SetText(tooltipText);
    }
}
