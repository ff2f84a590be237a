/*
 * One quest: its kind, name and picture, reward, what finishes it, when it can be taken, the next quest and the zones it opens and closes.
 */
using System;

///========================================================
///物件名稱:QuestDBF
///檔案名稱:Quest.json
///所屬目錄:DBF/Json/
///========================================================
public class QuestDBF : BaseDBF
{
    public enum MissionType
    {
        TYPE_MAIN_STORY = 0,
        TYPE_SUB_STORY = 1,
        TYPE_LOOP = 2,
        TYPE_ChangeChapter_STORY = 3,
    }

    public MissionType Type;
    public int QuestNameID;
    public int SchedulePicture;
    public int Money;
    public int Feat;
    public string FinishEvent;
    public int FinishStage;
    public int FinishZone;
    public int GetRole;
    public int GetChapter;
    public int GetSchedule;
    public int GetFinishQuest;
    public int GetFinishQuestTimes;
    public int NextQuest;
    public int EnableZoneStart1;
    public int EnableZoneStart2;
    public int EnableZoneStart3;
    public int EnableZoneStart4;
    public int EnableZoneEnd1;
    public int EnableZoneEnd2;
    public int EnableZoneEnd3;
    public int EnableZoneEnd4;

    public QuestDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
