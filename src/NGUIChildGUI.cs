/*
 * Base of every GUI panel. The GUI manager creates the panel from its prefab, hidden, and calls
 * Initialize once; Show activates it, puts the common background behind it when asked, and plays
 * the show tween unless enableTween is off; ShowContent runs once the tween has ended. A right
 * mouse click while the panel is visible raises onCloseButtonClick (the close button's own click
 * goes through the button). The dark panel dims what lies behind the panel.
 */
using UnityEngine;
using System.Collections;

public class NGUIChildGUI : MonoBehaviour
{
    /// <summary>
    /// Title of the panel; null in prefabs without one.
    /// </summary>
    public UILabel LabelTitle;

    /// <summary>
    /// Close button of the panel; its handlers are hooked by the states.
    /// </summary>
    public UIButton ButtonClose;

    /// <summary>
    /// Dark sprite that dims what lies behind this panel.
    /// </summary>
    public UISprite SpriteDarkPanel;

    /// <summary>
    /// When false, Show skips the show tween.
    /// </summary>
    public bool enableTween = true;

    /// <summary>
    /// When true, Show puts the shared CommonBackgroundGUI behind the panel.
    /// </summary>
    public bool enableCommonBackground = false;

    /// <summary>
    /// Raised by a right mouse click while the panel is visible.
    /// </summary>
    public event System.Action onCloseButtonClick;

    private GameObject commonBackground;

    // Each panel passes its prefab name; nothing reads it here.
    protected NGUIChildGUI(string guiName)
    {
    }

    public virtual void Initialize()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);

        if (enableCommonBackground && commonBackground == null)
        {
            GameObject prefab = ResourceManager.Instance.GetGUI("CommonBackgroundGUI");
            if (prefab != null)
            {
                commonBackground = Instantiate(prefab) as GameObject;
                commonBackground.name = "CommonBackgroundGUI";
                commonBackground.transform.parent = transform;
            }
        }
        if (commonBackground != null)
        {
            commonBackground.SetActive(enableCommonBackground);
        }

        if (enableTween)
        {
            ShowAnimation(gameObject);
            StartCoroutine(WaitShowAnimation());
        }
        else
        {
            ShowContent();
        }
    }

    /// <summary>
    /// Shows the panel at once, without the show tween.
    /// </summary>
    public void ShowNow()
    {
        bool tween = enableTween;
        enableTween = false;
        Show();
        enableTween = tween;
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Plays the show tweens of obj from their start.
    /// </summary>
    public virtual void ShowAnimation(GameObject obj)
    {
        foreach (UITweener tween in obj.GetComponents<UITweener>())
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Runs once the panel is shown and its show tween has ended.
    /// </summary>
    protected virtual void ShowContent()
    {
    }

    public void ShowDarkPanel()
    {
        if (SpriteDarkPanel != null)
        {
            SpriteDarkPanel.gameObject.SetActive(true);
        }
    }

    public void HideDarkPanel()
    {
        if (SpriteDarkPanel != null)
        {
            SpriteDarkPanel.gameObject.SetActive(false);
        }
    }

    public void DarkPanelChangeDepth(int depth)
    {
        if (SpriteDarkPanel != null)
        {
            SpriteDarkPanel.depth = depth;
        }
    }

    internal void CloseButtonClick()
    {
        if (onCloseButtonClick != null)
        {
            onCloseButtonClick();
        }
    }

    IEnumerator WaitShowAnimation()
    {
        yield return null;
        while (IsTweening())
        {
            yield return null;
        }
        ShowContent();
    }

    bool IsTweening()
    {
        foreach (UITweener tween in gameObject.GetComponents<UITweener>())
        {
            if (tween.enabled)
            {
                return true;
            }
        }
        return false;
    }
}
