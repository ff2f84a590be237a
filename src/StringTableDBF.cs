/*
 * One text of the string table, by ID.
 */
using System;

///========================================================
///物件名稱:StringTableDBF
///檔案名稱:StringTable.json
///所屬目錄:DBF/Json/
///========================================================
public class StringTableDBF : BaseDBF
{
    public string Data;

    public StringTableDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
