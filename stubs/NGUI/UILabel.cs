// Stands in for NGUI's UILabel (a widget showing text).
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            mText = value;
        }
    }

    // Size of the printed text: there is no font, so a narrow (ASCII) character counts half the
    // font size and any other a full font size; one line is one font size high.
    public Vector2 printedSize
    {
        get
        {
            if (string.IsNullOrEmpty(mText)) return Vector2.zero;
            float widest = 0f;
            string[] lines = mText.Split('\n');
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char c in line) w += c < 128 ? mFontSize * 0.5f : mFontSize;
                if (w > widest) widest = w;
            }
            return new Vector2(widest, lines.Length * mFontSize);
        }
    }
}
