/*
 * Shows one picture from PicArray and plays its tween group, calling a finish callback when done.
 * When the language is Simplified Chinese, Initialize moves every atlased sprite under the
 * pictures onto the Atlas_Word01 atlas with a "(GBK)" name suffix. PlayTween activates only the
 * picture for the requested group and hooks onFinish to the first UIPlayTween found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShowPic : NGUIChildGUI
{
	#region Variable

	private const string GUI_SMARTOBJECT_NAME = "UIShowPic";
	public UISprite[] PicArray;
    public float Duration = 3f;
    private UISprite currentPlayPic;
    private bool playing = false;
    /// <summary>
    /// The callback last added to the tween's onFinished. It is kept so the next PlayTween can
    /// remove it, leaving only the newest callback attached.
    /// </summary>
    private EventDelegate.Callback lastFinish;
	#endregion

	#region Property - Get / Set 屬性存取
	#endregion

	#region Unity Fun - Unity 內建程式

	#endregion

	#region UIShowPic Fun - 類別相關程式
	private UIShowPic() : base(GUI_SMARTOBJECT_NAME) { }
    
    public override void Initialize()
    {
        UIAtlas wordAtlas = ResourceManager.Instance.GetAtlas("Atlas_Word01", true);
        if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
        {
            for(int i=0;i < PicArray.Length; i++)
            {
                UISprite cur = PicArray[i];
                // Empty slots are skipped, and sprites without an atlas are left alone.
                if(null == cur)
                {
                    continue;
                }
                foreach(UISprite s in cur.gameObject.GetComponentsInChildren<UISprite>())
                {
                    if(null == s.atlas)
                    {
                        continue;
                    }
                    s.atlas = wordAtlas;
                    // For example, "Title" becomes "Title(GBK)", so the word atlas must contain
                    // sprites under those names.
                    s.spriteName = s.spriteName + "(GBK)";
                }
            }
        }
        base.Initialize();
    }

    public void PlayTween(int groupID, EventDelegate.Callback onFinish)
    {
        UIPlayTween pt = gameObject.GetComponentInChildren<UIPlayTween>();
        bool needDelayFinish = false;
        // Without a UIPlayTween nothing happens and onFinish is never called.
        if(null != pt)
        {
            EventDelegate.Remove(pt.onFinished, lastFinish);
            lastFinish = onFinish;
            EventDelegate.Add(pt.onFinished, onFinish);
            pt.tweenGroup = groupID;

            for(int i=0;i<PicArray.Length;i++)
            {
                // Groups are one-based: group 1 shows PicArray[0], and every other non-null slot
                // is hidden.
                if(groupID == i+1) 
                {
                   if(null != PicArray[i])
                   {
                       PicArray[i].gameObject.SetActive(true);
                   }
                   else {
                       // If the slot for the group is empty, the tween is not played and
                       // DelayFinish calls onFinish after 0.1 s instead. A group number with no
                       // slot at all still plays the tween.
                       needDelayFinish = true;
                   }
                }
                else
                {
                    if(null != PicArray[i])
                    {
                        PicArray[i].gameObject.SetActive(false);
                    }
                }
            }

            if(needDelayFinish)
            {
                StartCoroutine(DelayFinish(onFinish));
            }
            else
            {
                pt.Play(true);
            }
        }
    }
    #endregion

    private IEnumerator DelayFinish(EventDelegate.Callback onFinish)
    {
        yield return new WaitForSeconds(0.1f);
        if(onFinish != null)
        {
            onFinish();
        }
    }
}
