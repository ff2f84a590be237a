/*
 * One victory, defeat or bonus condition of a stage; DynNoteID 0 means it is not shown.
 */
using System;

///========================================================
///物件名稱:StageConditionDBF
///檔案名稱:StageCondition.json
///所屬目錄:DBF/Json/
///========================================================
public class StageConditionDBF : BaseDBF
{
    public int DynNoteID;

    public StageConditionDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
