/*
 * Lets a background sprite be shown or hidden by switching its GameObject on or off through
 * SetBGenable.
 */
using UnityEngine;

public class UISystemBG : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UISystemBG";
    public UISprite SpriteBG;
    #region 

    private UISystemBG()
        : 
        base("UISystemBG")
    {
    }
    #endregion 
    public void SetBGenable(bool val)
    {
        SpriteBG.gameObject.SetActive(val);
    }
}
