/*
 * One zone of the big map: its name, icon material and the stage it leads to.
 */
using System;

///========================================================
///物件名稱:ZoneDBF
///檔案名稱:Zone.json
///所屬目錄:DBF/Json/
///========================================================
public class ZoneDBF : BaseDBF
{
    public int ZoneName;
    public string ZoneIcon;
    public int Stage;

    public ZoneDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
