/*
 * One battle stage: its two scenes (map, then stage info added on top), name, map picture, the stage that follows and its opening music.
 */
using System;

///========================================================
///物件名稱:StageDBF
///檔案名稱:Stage.json
///所屬目錄:DBF/Json/
///========================================================
public class StageDBF : BaseDBF
{
    public string MapName;
    public string StageInfo;
    public int StageName;
    public int StageInfoMap;
    public int ComboStage;
    public string BattleOpeningBGM;

    public StageDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
