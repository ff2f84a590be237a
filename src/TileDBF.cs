/*
 * One tile effect: its ability value, whether units can walk on it, and how long it lasts
 * (RoundType 0 always, 1 and 2 for RoundValue rounds).
 */
using System;

///========================================================
///物件名稱:TileDBF
///檔案名稱:Tile.json
///所屬目錄:DBF/Json/
///========================================================
public class TileDBF : BaseDBF
{
    public int AbilityValue;
    public int Walk;
    public int RoundType;
    public int RoundValue;

    public TileDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }

    public bool IsWalk()
    {
        return Walk != 0;
    }
}
