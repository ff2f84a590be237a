// Stands in for NGUI's UIButton (a clickable button: onClick list, enabled state, sprite per state).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    string mNormalSprite;
    bool mSpriteInit;
    bool mClickable = true;   // stands for the collider NGUI switches on and off

    /// <summary>
    /// Here this rests only on the component and a flag, so a button with no collider counts as
    /// enabled and takes clicks; NGUI's isEnabled checks the collider, and a button without one is
    /// not enabled.
    /// </summary>
    public bool isEnabled
    {
        get { return enabled && mClickable; }
        set
        {
            if (isEnabled == value) return;
            mClickable = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get { InitSprite(); return mNormalSprite; }
        set
        {
            InitSprite();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    // The normal sprite is the sprite's name when the button is first used.
    void InitSprite()
    {
        if (mSpriteInit) return;
        mSpriteInit = true;
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null) mNormalSprite = sprite.spriteName;
    }

    void SetSprite(string sp)
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sp) && sprite.spriteName != sp) sprite.spriteName = sp;
    }

    public override void SetState(State state, bool immediate)
    {
        InitSprite();
        base.SetState(state, immediate);
        switch (state)
        {
            case State.Normal: SetSprite(mNormalSprite); break;
            case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
            case State.Pressed: SetSprite(pressedSprite); break;
            case State.Disabled: SetSprite(disabledSprite); break;
        }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
