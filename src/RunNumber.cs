/*
 * Counts a number from fromValue to toValue in one second, eased by easetype, and writes it into
 * the UILabel of its object: the updateStrings joined, each "newValue" replaced by the number (so
 * {"+", "newValue"} shows "+12"). Removes itself at the end.
 */
using System;
using UnityEngine;

public class RunNumber : MonoBehaviour
{
    const float Duration = 1f;
    const string ValueMark = "newValue";

    public float fromValue;
    public float toValue;
    public iTween.EaseType easetype = iTween.EaseType.linear;
    public string[] updateStrings = new string[] { ValueMark };

    float mTime;

    void Update()
    {
        mTime += Time.deltaTime;
        float t = Mathf.Clamp01(mTime / Duration);
        Show(fromValue + (toValue - fromValue) * Evaluate(easetype, t));
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    protected virtual void Show(float value)
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = Compose(Mathf.RoundToInt(value));
        }
    }

    protected string Compose(int value)
    {
        string text = string.Empty;
        foreach (string part in updateStrings)
        {
            text += part == ValueMark ? value.ToString() : part;
        }
        return text;
    }

    /// <summary>
    /// Eased progress (0 to 1) at time t (0 to 1).
    /// </summary>
    public static float Evaluate(iTween.EaseType type, float t)
    {
        switch (type)
        {
            case iTween.EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
        }
        return t;
    }
}
