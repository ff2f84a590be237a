/*
 * Keeps the player's picture-book records (one GuideData per AngelPictureDB row) and a finished
 * flag for each QuestDB row, and sorts the records into role and monster lists. Initialize builds
 * a fresh record for every row. Load instead replaces the records and quest flags with saved ones,
 * and Save writes them in the same order that Load reads them. Battle code feeds role statistics
 * through the Add and Set methods, and each of these first finds the role's record by way of
 * RoleDB and AngelPictureDB.
 */
using UnityEngine;

using System;
using GameDataConst;
using System.Collections.Generic;


public class AngelGuideSystem 
{

	#region 功能性 Function

	public AngelGuideSystem()
	{

	}

	/// <summary>
	/// Must run on empty dictionaries, because both builders use Dictionary.Add, which throws when
	/// a GUID repeats.
	/// </summary>
	public void Initialize()
	{
		Debug.Log("AngelGuideSystem Initialize");
		SetAllNewGuide();
		SetAllFinishQuest();
	}
    #endregion


	#region 檔案存讀 save/load

	/// <summary>
	/// The layout is the guide count, then each guide, then the quest count, then each quest. Load
	/// reads in exactly this order, so the two methods must change together.
	/// </summary>
	public void Save(GameFileStream gameFilestream ) 
	{
		gameFilestream.WriteInt( GuideList.Count );
		foreach( GuideData guide in GuideList.Values )
        {
			gameFilestream.WriteObjData(guide);
        }

		gameFilestream.WriteInt(AllFinishQuest.Count);
		foreach(QuestState state in AllFinishQuest.Values)
        {
			gameFilestream.WriteObjData(state);
        }
	}


	public void Load(GameFileStream gameFilestream ) 
	{
		Debug.Log("AngelGuideSystem Load");

		// RoleList and MonsterList are cleared here because Sort only adds to them; without this,
		// a second Load would throw on duplicate keys.
		GuideList.Clear();
		RoleList.Clear();
		MonsterList.Clear();

		Int32 size = gameFilestream.ReadInt();
		for( Int32 i = 0 ; i < size ; i++ ) 
		{
			object guideData;
			gameFilestream.ReadObjData( out guideData );
			// A null entry is skipped but its read still happens, so the stream stays aligned
			// while GuideList may end up smaller than the stored count.
			if(guideData!=null)
            {
				GuideData  guide = guideData as GuideData;
				GuideList.Add(guide.AngelPictureGUID,guide);
            }
		}


		Sort();

		AllFinishQuest.Clear();
		size = gameFilestream.ReadInt();
		for(Int32 i =0; i < size ; i++ ) 
        {
			object questData;
			gameFilestream.ReadObjData(out questData);
		    QuestState questState = questData as QuestState;
			AllFinishQuest.Add(questState.QuestGUID, questState);
        }
	}
    #endregion

    #region 初始化創建物

    /// <summary>
    /// Keyed by AngelPictureDB GUID and holding every record. RoleList and MonsterList hold subsets
    /// of these same objects.
    /// </summary>
    public Dictionary<int, GuideData> GuideList = new Dictionary<int, GuideData>();

	/// <summary>
	/// Keyed by QuestDB GUID. It holds every quest, finished or not, and isFinish tells which ones
	/// are done.
	/// </summary>
	public Dictionary<int, QuestState> AllFinishQuest = new Dictionary<int, QuestState>();


	public Dictionary<int, GuideData> RoleList = new Dictionary<int, GuideData>();

    public Dictionary<int, GuideData> MonsterList = new Dictionary<int, GuideData>();

	public void SetAllNewGuide()
	{
		// ResetByOrder rewinds the ordered cursor, so each GetDataByOrder call returns the next
		// row; the loop reads exactly GetDataSize rows.
		GameDataDB.AngelPictureDB.ResetByOrder();
		for(int i = 0; i < GameDataDB.AngelPictureDB.GetDataSize();i++)
        {
			GuideData guide = new GuideData();

			AngelPictureDBF angelData = GameDataDB.AngelPictureDB.GetDataByOrder();
			guide.AngelPictureGUID = angelData.GUID;

			GuideList.Add(guide.AngelPictureGUID,guide);
        }

		Sort();
	}


    public void SetAllFinishQuest()
	{
		GameDataDB.QuestDB.ResetByOrder();
		for(int i=0;i < GameDataDB.QuestDB.GetDataSize();i++)
        {
			QuestState state = new QuestState();

			QuestDBF questdbf = GameDataDB.QuestDB.GetDataByOrder();
			state.QuestGUID = questdbf.GUID;
			state.isFinish = false;
			AllFinishQuest.Add(state.QuestGUID, state);
        }
	}
    #endregion

    #region Get 相關
    /// <summary>
    /// 新增物語 以偉人圖鑑
    /// </summary>
    public bool AddNewPictureBit(int prizeSAngelPicture,int StageGUID)
    {
        // Returns true only when a new stage is recorded. A picture of 0, an unknown picture GUID,
        // or a stage already in GuideBits returns false. For example, calling twice with picture 5
        // and stage 101 returns true and then false.
        if (prizeSAngelPicture == 0)
            return false;

        if (!GuideList.ContainsKey(prizeSAngelPicture))
            return false;

        var pic=GuideList[prizeSAngelPicture];

        if (pic.GuideBits.Contains(StageGUID))
            return false;

        pic.GuideBits.Add(StageGUID);
        return true;
    }

    public void SetQuestFinish(int QuestID)
	{
		// An unknown quest ID is ignored silently, whereas IsFinishQuest logs it.
		if(AllFinishQuest.ContainsKey(QuestID))
        {
			AllFinishQuest[QuestID].isFinish = true;
        }
	}


	public bool IsFinishQuest(int QuestID)
	{
		if(AllFinishQuest.ContainsKey(QuestID))
        {
			return AllFinishQuest[QuestID].isFinish;
        } else 
        {
			Debug.LogError("QuestID is error ,ID:" + QuestID);
        }
		return false;

	}
	/// <summary>
	/// The parameter is a dictionary key (a picture GUID), not a position, and an absent key throws
	/// KeyNotFoundException; the same holds for the next two getters.
	/// </summary>
	public GuideData GetGuideData(int index)
    {
		return GuideList[index];
    }

    public GuideData GetGuideRoleData(int index)
    {
        return RoleList[index];
    }

    public GuideData GetGuideMonsterData(int index)
    {
        return MonsterList[index];
    }

    /// <summary>
    /// Scans every record and returns the first one whose AngelPictureDB GUID equals the role's
    /// AngelpictureID in RoleDB, or null if none matches. If RoleDB lacks the role, GetGuideID logs
    /// an error on every iteration.
    /// </summary>
    public GuideData GetGuideRoleDataByRoleGUID(int RoleID)
    {
		foreach(GuideData data in GuideList.Values)
        {
			var angelData = GameDataDB.AngelPictureDB.GetData(data.AngelPictureGUID);
            if (angelData.GUID == GetGuideID(RoleID))
            {
                return data;
            }
        }

        return null;
    }

    #endregion


    #region Add & Set 相關

    /// <summary>
    /// Keeps the highest level seen: a MaxLV of 5 with Lv 7 becomes 7, and with Lv 3 it stays 5.
    /// Like every method in this region, it returns unchanged when the role has no record, and each
    /// lookup call repeats the full scan.
    /// </summary>
    public void SetMaxLv(int RoleID, int Lv)
    {
		if(GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
			return;
        }

		if(GetGuideRoleDataByRoleGUID(RoleID).MaxLV < Lv)
        {
			GetGuideRoleDataByRoleGUID(RoleID).MaxLV = Lv;
        }
    }

    public void AddRoleAtkCount(int RoleID, int AtkCount)
    {
		if(GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
			return;
        }
		// The sign is dropped, so an AtkCount of -30 adds 30.
		AtkCount = Math.Abs(AtkCount);
		GetGuideRoleDataByRoleGUID(RoleID).AllAtkCount += AtkCount;
    }



    public void AddRoleHealCount(int RoleID, int HealCount)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
            return;
        }
		// The value is added as given, so a negative HealCount lowers the total.
		GetGuideRoleDataByRoleGUID(RoleID).AllHealCount += HealCount;
    }

	public void AddUseCount(int RoleID)
    {
		if(GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
			return;
        }
		GetGuideRoleDataByRoleGUID(RoleID).UseCount++;
    }


	public void AddDieCount(int RoleID)
    {
		if(GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
			return;
        }
		GetGuideRoleDataByRoleGUID(RoleID).DieCount++;

    }


    public void AddFinalKillCount(int RoleID)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
            return;
        }
        GetGuideRoleDataByRoleGUID(RoleID).FinalKillCount++;

    }

    public void AddKillCount(int RoleID)
    {
		if(GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
			return;
        }
		GetGuideRoleDataByRoleGUID(RoleID).KillCount++;
    }


    public void SetMaxAtkCount(int RoleID, int AtkCount)
    {
        if (GetGuideRoleDataByRoleGUID(RoleID) == null)
        {
            return;
        }

		// Compares absolute values: a current maximum of 100 with an AtkCount of -120 becomes 120.
		AtkCount = Math.Abs(AtkCount);

        if (GetGuideRoleDataByRoleGUID(RoleID).MaxAtkCount < AtkCount)
        {
            GetGuideRoleDataByRoleGUID(RoleID).MaxAtkCount = AtkCount;
        }
    }

    #endregion


    #region  Other 相關

    /// <summary>
    /// A record with PictureType 0 goes to RoleList and 1 goes to MonsterList; any other type goes
    /// to neither. This only adds entries, so callers start from cleared lists.
    /// </summary>
    public void Sort()
    {
        foreach (GuideData data in GuideList.Values)
        {
            var angelData = GameDataDB.AngelPictureDB.GetData(data.AngelPictureGUID);

            if (angelData.PictureType == 0)
            {
                RoleList.Add(data.AngelPictureGUID, data);
            } else if (angelData.PictureType == 1)
            {
                MonsterList.Add(data.AngelPictureGUID, data);
            }
        }
    }

    /// <summary>
    /// Returns -1 and logs an error when RoleDB has no such role.
    /// </summary>
    public int GetGuideID(int roleID)
    {
        RoleDBF data = GameDataDB.RoleDB.GetData(roleID);
        if (data == null)
        {
            Debug.LogError("Can't find roleDBF:" + roleID);
            return -1;
        }
        return data.AngelpictureID;
    }

#endregion
}
