/*
 * One help topic: its name and the story that shows it.
 */
using System;

///========================================================
///物件名稱:HelpDBF
///檔案名稱:Help.json
///所屬目錄:DBF/Json/
///========================================================
public class HelpDBF : BaseDBF
{
    public int HelpNameID;
    public int StoryID;

    public HelpDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
