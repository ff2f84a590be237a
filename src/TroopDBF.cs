/*
 * One troop rank: its name and the feat that takes the troop past it.
 */
using System;

///========================================================
///物件名稱:TroopDBF
///檔案名稱:Troop.json
///所屬目錄:DBF/Json/
///========================================================
public class TroopDBF : BaseDBF
{
    public int TroopNameID;
    public int NeedFeat;

    public TroopDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
