// Stands in for NGUI's UIPlayTween (plays the tweens of a group on a target and runs onFinished when all are done).
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public bool includeChildren = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive;

    public void Play(bool forward)
    {
        mActive = 0;
        GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
        if (!go.activeInHierarchy) return;

        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        List<UITweener> group = new List<UITweener>();
        foreach (UITweener tw in tweens)
            if (tw.tweenGroup == tweenGroup) group.Add(tw);

        // Nothing to play (a blank placeholder): finished at once.
        if (group.Count == 0)
        {
            EventDelegate.Execute(onFinished);
            return;
        }

        mActive = group.Count;
        foreach (UITweener tw in group) EventDelegate.Add(tw.onFinished, OnFinished, true);
        foreach (UITweener tw in group) tw.Play(forward);
    }

    void OnFinished()
    {
        if (--mActive == 0) EventDelegate.Execute(onFinished);
    }
}
