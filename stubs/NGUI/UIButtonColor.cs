// Stands in for NGUI's UIButtonColor (a button's state and the color its widget takes in each state).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);

    protected State mState = State.Normal;
    Color mDefaultColor = Color.white;
    Color mDisabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    bool mColorInit;

    public Color defaultColor
    {
        get { InitColor(); return mDefaultColor; }
        set { InitColor(); mDefaultColor = value; SetState(mState, true); }
    }

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    // The default color is the widget's color when the button is first used.
    void InitColor()
    {
        if (mColorInit) return;
        mColorInit = true;
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) mDefaultColor = w.color;
    }

    public virtual void SetState(State state, bool immediate)
    {
        InitColor();
        mState = state;
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        switch (state)
        {
            case State.Hover: w.color = hover; break;
            case State.Pressed: w.color = pressed; break;
            case State.Disabled: w.color = mDisabledColor; break;
            default: w.color = mDefaultColor; break;
        }
    }
}
