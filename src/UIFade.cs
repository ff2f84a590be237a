/*
 * Full-screen fades, played one after another in the order they were asked for. Each fade shows
 * its picture (plain black when none is given) over the whole screen and moves its alpha from
 * `from` to `to` over `duration` seconds, then calls its onFinish. The panel shows itself when a
 * fade is queued and hides once the queue is empty and the last fade ended fully transparent.
 * The pictures are not destroyed here; whoever made them does that.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFade : NGUIChildGUI
{
    public delegate void onFinish();

    private const string GUI_SMARTOBJECT_NAME = "UIFade";

    /// <summary>
    /// The full-screen picture whose alpha is faded.
    /// </summary>
    public UITexture TextureFade;

    class Fade
    {
        public Texture2D pic;
        public float from;
        public float to;
        public float duration;
        public onFinish finish;
    }

    private Queue<Fade> fades = new Queue<Fade>();
    private Fade current;
    private float elapsed;

    /// <summary>
    /// The alpha the screen has once every queued fade has played.
    /// </summary>
    private float endAlpha;

    /// <summary>
    /// The plain black picture shown when a fade has none.
    /// </summary>
    private Texture2D black;

    private UIFade() : base(GUI_SMARTOBJECT_NAME)
    {
        enableTween = false;
    }

    public void AddToFade(Texture2D pic, float from, float to, float duration, UIFade.onFinish finishEvent)
    {
        Fade fade = new Fade();
        fade.pic = pic;
        fade.from = from;
        fade.to = to;
        fade.duration = duration;
        fade.finish = finishEvent;
        fades.Enqueue(fade);
        endAlpha = to;

        if (!IsVisible())
        {
            ShowNow();
        }
    }

    /// <summary>
    /// Fades the plain cover from where the queued fades leave it to alpha.
    /// </summary>
    internal void FadeTo(float alpha, float duration)
    {
        AddToFade(null, endAlpha, alpha, duration, null);
    }

    Texture2D BlackTexture()
    {
        if (black == null)
        {
            black = new Texture2D(1, 1, TextureFormat.ARGB32, false, true);
            black.SetPixels(new Color[] { Color.black });
            black.Apply();
        }
        return black;
    }

    void Update()
    {
        if (current == null)
        {
            if (fades.Count == 0)
            {
                return;
            }
            current = fades.Dequeue();
            elapsed = 0f;
            TextureFade.mainTexture = current.pic != null ? current.pic : BlackTexture();
        }

        elapsed += Time.deltaTime;
        if (elapsed < current.duration)
        {
            TextureFade.alpha = Mathf.Lerp(current.from, current.to, elapsed / current.duration);
            return;
        }

        TextureFade.alpha = current.to;
        Fade done = current;
        current = null;
        if (done.finish != null)
        {
            done.finish();
        }

        if (fades.Count == 0 && done.to <= 0f)
        {
            Hide();
        }
    }
}
