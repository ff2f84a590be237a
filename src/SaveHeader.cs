/*
 * Serializable save records: SaveHeader groups a game version, chapter and chapter part, play
 * time, zone, quest, round and stage IDs and a year/month/day SaveTime, which its constructor
 * creates so a new header never has a null m_SaveTime; SystemSaveHeader holds one
 * m_MaxCompleteGame count.
 */
using UnityEngine;

[System.Serializable]
public class SaveTime
{
    public int m_Year;
    public int m_Month;
    public int m_Day;
}

[System.Serializable]
public class SaveHeader
{
    // ---------------------------Save Local Var----------------------------
    public string m_GameVersion;
    public int m_Chapter;
    public int m_ChapterPart;
    public float m_PlayTimes;
    public int m_ZoneGUID;
    public SaveTime m_SaveTime;
    public int m_QuestGUID;
    public int m_RoundID;
    public int m_StageID;
    // ---------------------------------------------------------------------

    public SaveHeader()
    {
        m_SaveTime = new SaveTime();
    }
}

[System.Serializable]
public class SystemSaveHeader
{
    // ---------------------------Save Local Var----------------------------
    public int m_MaxCompleteGame;
}
