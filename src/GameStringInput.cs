/*
 * Classifies text by Unicode code point: Chinese means the CJK Unified Ideographs block U+4E00 to
 * U+9FFF, and English means ASCII A to Z or a to z. Each check walks the string once, an empty
 * string always gives false, and a null string gets past the empty check and then fails at
 * input.Length.
 */
using System;

public class GameStringInput
{
    public GameStringInput()
    {
        
    }

    /// <summary>
    /// 判断输入的是否是中文
    /// </summary>
    /// <param name="input">判断的内容</param>
    /// <returns></returns>
    public static bool IsChineseLetter(string input)
    {
        // Stops at the first character outside the Chinese block (an emoji stops it at its first
        // half), so "中文" gives true and "ab中" and "中a" give false.
        bool result = false;

        int key = 0;
        int code_start = Convert.ToInt32("4e00", 16);//unicode起始
        int code_end = Convert.ToInt32("9fff", 16);//unicode结束

        if (input != string.Empty)
        {
            for (int i = 0; i < input.Length; i++)
            {
                key = Char.ConvertToUtf32(input, i);

                if (key >= code_start && key <= code_end)
                    result = true;
                else
                    return false;
            }
        }
        return result;
    }
    /// <summary>
    /// 判断输入的是否是英文
    /// </summary>
    /// <param name="input">判断的内容</param>
    /// <returns></returns>
    public static bool IsEnglishLetter(string input)
    {
        bool result = false;
        int key = 0;
        int code_a_start = Convert.ToInt32("0041", 16);//英文'A'unicode起始
        int code_a_end = Convert.ToInt32("005A", 16);//英文‘Z’的unicode结束

        int code_a_start_small = Convert.ToInt32("0061", 16);//英文'a'的unicode起始
        int code_a_end_small = Convert.ToInt32("007a", 16);//英文'z'的unicode结束

        if (input != string.Empty)
        {
            for (int i = 0; i < input.Length; i++)
            {
                key = Char.ConvertToUtf32(input, i);

                // Stops at the first character that is not a letter, so "abc" gives true and "ab1"
                // gives false.
                if ((key >= code_a_start && key <= code_a_end) || (key >= code_a_start_small && key <= code_a_end_small))
                {
                    result = true;
                }
                else
                {
                    return false;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 判断输入的是否是英文与中文的混合
    /// </summary>
    /// <param name="input">判断的内容</param>
    /// <returns></returns>
    public static bool IsMixChineseEnglish(string input)
    {
        bool containChinese = false;
        bool containEnglish = false;
        bool result = false;
        int key = 0;
        int code_start = Convert.ToInt32("4e00", 16);//unicode起始
        int code_end = Convert.ToInt32("9fff", 16);//unicode结束

        if (input != string.Empty)
        {
            // A surrogate pair (an emoji, say) is one character, so the step skips its second half.
            for (int i = 0; i < input.Length; i += Char.IsSurrogatePair(input, i) ? 2 : 1)
            {
                key = Char.ConvertToUtf32(input, i);

                // Only the letters that IsEnglishLetter takes count as English; digits, spaces and
                // punctuation count as neither, so "中1" gives false and "中a1" true.
                if (key >= code_start && key <= code_end)
                {
                    containChinese = true;
                }
                else if (IsEnglishLetter(Char.ConvertFromUtf32(key)))
                {
                    containEnglish = true;
                }
            }
        }
        if (containChinese && containEnglish)
            result = true;

        return result;
    }

    /// <summary>
    /// 过滤敏感词汇
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool IsFilterString(string str) {
        // Always returns false, so no string is reported as filtered.
        return false;
    }



}
