/// <summary>
/// Holds the NGUI label, icon sprite, frame sprite and button for one stage choice, with no logic
/// of its own; the private constructor blocks creation with new from outside the class.
/// </summary>
internal class UIStageButton : UnityEngine.MonoBehaviour
{
    #region Stateful Fields
    public UILabel buttonName;
    public UISprite buttonIcon;
    public UISprite buttonFrame;
    public UIButton nguiButton;
    #endregion

    private UIStageButton()
    {
    }
}
