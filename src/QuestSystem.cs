/*
 * Tracks every quest's progress and the list of currently accepted quests. Initialize must run
 * first to create both collections. NewGame and Load then rebuild allQuestList from the quest
 * table with default flags, and Load overlays the saved QuestData. A caller sets m_finishQuestID
 * before calling FinishQuest, which marks that quest done, advances chapter progress, re-evaluates
 * every quest's access conditions against the new progress and accepts those now reachable. Quest
 * ID 0 is treated specially: AddAcceptQuest ignores it and both finish checks report it as
 * finished.
 */
using System.Collections.Generic;

public class QuestSystem : ISerializeGameFileStream
{
    public Dictionary<int, QuestData> allQuestList;
    public List<int> nowQuestList;
    /// <summary>
    /// ID of the quest FinishQuest will complete; it must be a key in allQuestList when FinishQuest
    /// runs, and FinishQuest and Load both reset it to 0.
    /// </summary>
    public int m_finishQuestID;

    private EOA4Application gameApplication;
    public bool isAcceptDramaEnd;
    public bool isFinishDramaEnd;
    /// <summary>
    /// Set only by FinishQuest: false at its start and true when the finished quest is a
    /// chapter-change quest, so it describes the most recent completion only.
    /// </summary>
    public bool isChangeChapter;
    public bool isEndEffect;
    

    public void Initialize(EOA4Application gameApplication)
    {
        allQuestList = new Dictionary<int, QuestData>();
        nowQuestList = new List<int>();

        this.gameApplication = gameApplication;
    }

    public void NewGame()
    {
        allQuestList.Clear();
        nowQuestList.Clear();

        this.SetAllNewQuest();
    }

    /// <summary>
    /// 將所有任務塞入其中
    /// </summary>
    public void SetAllNewQuest()
    {
        // Walks the quest table in order from its start, taking GetDataSize entries; null entries
        // are skipped, so the dictionary may hold fewer quests than that size. GUIDs must be
        // unique and absent from allQuestList because Dictionary.Add throws on a duplicate, which
        // is why NewGame and Load clear it first.
        GameDataDB.QuestDB.ResetByOrder();
        int count = GameDataDB.QuestDB.GetDataSize();
        for (int i = 0;	i < count; i ++ )
        {
            QuestData _QuestData = new QuestData();

            QuestDBF _QuestDBF = GameDataDB.QuestDB.GetDataByOrder();
            if (null != _QuestDBF)
            {
                _QuestData.GUID = _QuestDBF.GUID;
                _QuestData.isFinish = false;
                _QuestData.isReachCondition = false;
                _QuestData.isAccept = false;
                _QuestData.FinishCount = 0;
                allQuestList.Add(_QuestData.GUID, _QuestData);
            }
        }
    }

    /// <summary>
    /// 檢查
    /// </summary>
    /// <param name="questDbf"></param>
    /// <returns></returns>
    public bool CheckAccessConditions(QuestDBF questDbf)
    {
        bool CanAccess = false;
        bool PredecessorQuest = false;

        // A quest is reachable only when chapter progress has reached it and its predecessor quest
        // has been finished the required number of times.
        CanAccess = CheckProgress(questDbf);

        PredecessorQuest = this.IsPredecessorQuestFinish(questDbf.GetFinishQuest, questDbf.GetFinishQuestTimes);

        return CanAccess && PredecessorQuest;
    }

    public bool runEvent(string EventName)
    {
        // An empty name returns false without reaching the event system; otherwise the result is
        // whatever AddScript reports.
        if (EventName.Length > 0)
        {
            return gameApplication.m_EventSystem.AddScript(EventName);
        }
        return false;
    }

    /// <summary>
    /// 清除舊 新增新進行中任務
    /// </summary>
    public void FinishQuest()
    {
        isChangeChapter = false;
        // The indexer throws KeyNotFoundException if m_finishQuestID is not a key of allQuestList.
        this.allQuestList[this.m_finishQuestID].isFinish = true;
        this.allQuestList[this.m_finishQuestID].isAccept = false;
        this.allQuestList[this.m_finishQuestID].FinishCount++;
        nowQuestList.Remove(this.m_finishQuestID);

        QuestDBF _QuestDBF = GameDataDB.QuestDB.GetData(m_finishQuestID);
        if (_QuestDBF != null)
        {
            // Main-story quests advance the part within the chapter; chapter-change quests move to
            // the next chapter and restart its part at 0, e.g. chapter 2 part 5 becomes chapter 3
            // part 0.
            switch (_QuestDBF.Type)
            {
                case QuestDBF.MissionType.TYPE_MAIN_STORY:
                    gameApplication.m_GameDataSystem.ChapterPart++;
                    break;
                case QuestDBF.MissionType.TYPE_ChangeChapter_STORY:
                    gameApplication.m_GameDataSystem.Chapter++;
                    gameApplication.m_GameDataSystem.ChapterPart = 0;
                    isChangeChapter = true;
                    break;
            }
        }

        // NextQuest is accepted directly, without checking its access conditions; a NextQuest of 0
        // is ignored by AddAcceptQuest.
        AddAcceptQuest( _QuestDBF.NextQuest );
        // 更新任務狀態
        foreach (QuestData data in allQuestList.Values)
        {
            // Re-evaluated after the chapter update above so quests gated on the new chapter or
            // part, or on the quest just finished, become reachable in this same call.
            data.isReachCondition = CheckAccessConditions(GameDataDB.QuestDB.GetData(data.GUID));
        }
        
        // 把能接的任務接下
        foreach (QuestData _QuestData in allQuestList.Values)
        {
            // Finished quests are not re-accepted here even when their conditions hold.
            if ( ( _QuestData.isFinish == false ) &&
                ( _QuestData.isReachCondition == true ) &&
                ( _QuestData.isAccept == false ))
            {
                AddAcceptQuest( _QuestData.GUID );
            }
        }

        //天使任務完成
        gameApplication.m_AngelGuideSystem.SetQuestFinish(this.m_finishQuestID);

        //完成歸零
        this.m_finishQuestID = 0;
    }

    public void AddAcceptQuest(int questID)
    {
        // Duplicates and ID 0 return before anything changes, so zone pairs are registered at most
        // once per acceptance.
        if (nowQuestList.Contains(questID) || questID == 0)
        {
            return;
        }
        nowQuestList.Add( questID );

        QuestDBF _QuestDBF = GameDataDB.QuestDB.GetData(questID);
        if (_QuestDBF != null)
        {
            UnityEngine.Debug.Log(_QuestDBF.EnableZoneStart1);
            // Each of the four start/end zone pairs is passed to AddNewNodePair only when both
            // ends are non-zero; a pair with one zero end is skipped.
            if(_QuestDBF.EnableZoneStart1 != 0 && _QuestDBF.EnableZoneEnd1 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(_QuestDBF.EnableZoneStart1, _QuestDBF.EnableZoneEnd1);
            }
            if(_QuestDBF.EnableZoneStart2 != 0 && _QuestDBF.EnableZoneEnd2 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(_QuestDBF.EnableZoneStart2, _QuestDBF.EnableZoneEnd2);
            }
            if(_QuestDBF.EnableZoneStart3 != 0 && _QuestDBF.EnableZoneEnd3 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(_QuestDBF.EnableZoneStart3, _QuestDBF.EnableZoneEnd3);
            }
            if(_QuestDBF.EnableZoneStart4 != 0 && _QuestDBF.EnableZoneEnd4 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(_QuestDBF.EnableZoneStart4, _QuestDBF.EnableZoneEnd4);
            }
            

        }



        // Runs even when the table lookup above returned null, and throws KeyNotFoundException if
        // questID is not a key of allQuestList, after questID was already added to nowQuestList.
        this.allQuestList[questID].isAccept = true;

   
    }


    public bool IsFinishQuest(int questID)
    {
        if (questID == 0)
        {
            return true;
        }
        if (allQuestList.ContainsKey(questID))
        {
            return allQuestList[questID].isFinish;
        }

        return false;
    }

    private bool CheckProgress(QuestDBF quest)
    {
        bool progress = false;

        // Example: a quest set in chapter 2 at schedule 3 is reachable in any part of chapter 3 or
        // later, and in chapter 2 only from part 3 on; in chapter 1 it is not.
        if (gameApplication.m_GameDataSystem.Chapter > quest.GetChapter)
        {
            progress = true;
        }
        else if (quest.GetChapter == gameApplication.m_GameDataSystem.Chapter && gameApplication.m_GameDataSystem.ChapterPart >= quest.GetSchedule)
        {
            progress = true;
        }

        return progress;
    }

    public int GetCurrntMainStoryQuestGUID()
    {
        // Returns the first quest in nowQuestList order whose type is main story or chapter
        // change; 0 when none is accepted.
        foreach (int questID in nowQuestList)
        {
            QuestDBF quest = GameDataDB.QuestDB.GetData(questID);

            if (quest != null)
            {
                switch (quest.Type)
                {
                    case QuestDBF.MissionType.TYPE_MAIN_STORY:
                    case QuestDBF.MissionType.TYPE_ChangeChapter_STORY:
                        return questID;
                    default:
                        break;
                }
            }
           
        }
        return 0;
    }

    public void Save(GameFileStream gameFilestream, string version)
    {
        // Writes the count, then each QuestData object; Load reads them back in this same order,
        // so the two must change together.
        gameFilestream.WriteInt(allQuestList.Count);
        foreach (QuestData data in allQuestList.Values)
        {
            gameFilestream.WriteObjData(data);
        }
    }

    public void Load(GameFileStream gameFilestream, string version)
    {
        allQuestList.Clear();
        nowQuestList.Clear();

        // Default entries are built from the current table first, so quests missing from the save
        // keep their default state and saved GUIDs absent from the table are not added to
        // allQuestList.
        this.SetAllNewQuest();
        int count = gameFilestream.ReadInt();
        for (int i = 0; i < count; i++)
        {
            object data;
            gameFilestream.ReadObjData(out data);
            if (data != null)
            {
                QuestData _QuestData = data as QuestData;
                if (allQuestList.ContainsKey(_QuestData.GUID))
                {
                    allQuestList[_QuestData.GUID] = _QuestData;
                }

                // This check sits outside the key check above, so an accepted saved quest enters
                // nowQuestList even when its GUID is not in the table.
                if (_QuestData.isAccept)
                {
                    nowQuestList.Add(_QuestData.GUID);
                }
            }
        }
        m_finishQuestID = 0;
    }

    public bool IsPredecessorQuestFinish(int questID, int FinishCount)
    {
        if (questID == 0)
        {
            return true;
        }

        // Example: with FinishCount 2 required, a predecessor finished once returns false and one
        // finished twice or more returns true; an unknown predecessor ID returns false.
        if (allQuestList.ContainsKey(questID))
        {
            // 是否完成此任務 此任務的完成次數需大於等於 前置任務的完成次數 才認定結束
            return allQuestList[questID].isFinish && (allQuestList[questID].FinishCount >= FinishCount);
        }
        return false;
    }

}
