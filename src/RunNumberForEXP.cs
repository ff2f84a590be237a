/*
 * RunNumber for experience, which runs 0 to 99 in each level: the number shown is the value past
 * the last full hundred, as text in the object's UILabel (useLabel) and as the fill of its
 * progress bar (useProgressBar). The bar going down marks a level gained.
 */
using UnityEngine;

public class RunNumberForEXP : RunNumber
{
    const int ExpPerLevel = 100;

    public bool useLabel;
    public bool useProgressBar;

    protected override void Show(float value)
    {
        float exp = value - Mathf.Floor(value / ExpPerLevel) * ExpPerLevel;
        if (useLabel)
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                label.text = Compose(Mathf.FloorToInt(exp));
            }
        }
        if (useProgressBar)
        {
            UIProgressBar bar = GetComponent<UIProgressBar>();
            if (bar != null)
            {
                bar.value = exp / ExpPerLevel;
            }
        }
    }
}
