/*
 * Typewriter effect: writes text into the UILabel of its object a few characters at a time,
 * charsPerSecond of them each second, and removes itself when the whole text shows (so a story
 * line is still typing while one of these is on it).
 */
using System;
using UnityEngine;

public class TypeEffect : MonoBehaviour
{
    public float charsPerSecond = 20f;
    public string text = string.Empty;

    UILabel mLabel;
    float mTime;

    void Start()
    {
        mLabel = GetComponent<UILabel>();
    }

    void Update()
    {
        string full = text ?? string.Empty;
        mTime += Time.deltaTime;
        int count = Math.Min(full.Length, Mathf.FloorToInt(mTime * charsPerSecond));
        if (mLabel != null)
        {
            mLabel.text = full.Substring(0, count);
        }
        if (count >= full.Length)
        {
            Destroy(this);
        }
    }
}
