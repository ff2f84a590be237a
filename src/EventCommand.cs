/*
 * BaseEventCommand holds the single EOA4EventSystem. EndingEvent plays the ending: each scene of a
 * SceneArray in turn, skipping some depending on party members, then the staff movie, then two
 * story screens. EventCommand is a set of static commands for event scripts, and almost all of
 * them forward to a subsystem of EOA4Application.instance. The Wait and Play coroutines are meant
 * to be yielded on through StartCoroutine, as EndingEvent does.
 */
using UnityEngine;
using System.Collections;
using WellFired;

public class BaseEventCommand
{
    /// <summary>
    /// Static and shared by all commands; it stays null until EOA4EventSystem.Initialize runs.
    /// </summary>
    public static EOA4EventSystem eventSystem;
}

/// <summary>
/// 結局事件
/// </summary>
public class EndingEvent : EventObject
{
    /// <summary>
    /// Scenes are played in index order, and scenes[i] is shown by SwitchScene(i).
    /// </summary>
    public SceneArray Scenes;

    public override System.Collections.IEnumerator Script()
    {
        int i = 0;
        for (; i < Scenes.scenes.Length; i++)
        {
            // A continue inside this switch moves the for loop to the next scene, so a skipped
            // scene is never switched to or played, while break only leaves the switch. Scene 2
            // needs role 12 in the party, and scene 5 needs both 9 and 10.
            switch(i)
            {
                case 2 :
                    if (!EventCommand.IsInRoleList(12))
                    {
                        continue;
                    }
                    break;
                case 5 :
                    if (!EventCommand.IsInRoleList(9) || !EventCommand.IsInRoleList(10))
                    {
                        continue;
                    }
                    break;
            }
            Scenes.SwitchScene(i);
            // Waits until every cutscene of this scene is done before moving to the next one.
            yield return StartCoroutine(Scenes.Play());
        }

        EOA4Application.instance.PlayMovie("Staff");
        EOA4Application.instance.PushState("StaffState");

        // Waits for the staff state to be popped, then for any movie state that follows, before
        // showing the closing story screens.
        while(EOA4Application.instance.GetCurrentGameState().name == "StaffState")
        {
            yield return null;
        }

        while (EOA4Application.instance.GetCurrentGameState().name == "MovieState")
        {
            yield return null;
        }

        // The first screen fades, the second fades out only, and each wait ends when its story
        // state closes.
        yield return StartCoroutine(EventCommand.WaitForStoryUI(9601, true));
        yield return StartCoroutine(EventCommand.WaitForStoryUI(9602, false, true));
        yield return null;
    }
}

/// <summary>
/// 事件指令參考集合類別
/// </summary>
public class EventCommand : BaseEventCommand
{

    #region StroyUI Function

    /// <summary>
    /// 顯示一張 StoryUI
    /// </summary>
    public static void StoryUI(int GUID, bool fadeEffect)
    {
        // The null is the owner passed to PushStoryState; PlayStoryUIEvent passes itself there
        // instead.
        EOA4Application.instance.PushStoryState(GUID, null, fadeEffect);
    }

    public static void StoryUI(int GUID, bool fadeIn, bool fadeOut)
    {
        EOA4Application.instance.PushStoryState(GUID, null, fadeIn, fadeOut);
    }

    /// <summary>
    /// 是否仍在顯示 StoryUI 中
    /// </summary>
    public static bool IsStoryState()
    {
        return EOA4Application.instance.isStoryState();
    }
    #endregion

    #region 故事性指令 ( 是否拆成 FireEvent() )

    public static void StartEventDone()
    {
        // Only sets the flag to true; none of these commands resets it.
        EOA4Application.instance.m_StageSystem.StartEventDone = true;

    }

    public static void EndEventDone()
    {
        EOA4Application.instance.m_StageSystem.EndEventDone = true;
    }

    /// <summary>
    ///  在劇情中執行轉場，進入指定的Stage與任務
    /// </summary>
    public static void EnterStage(int stageGUID, int QuestGUID)
    {
        EOA4Application.instance.ChangeStageStateByLoading(stageGUID, QuestGUID);
    }

    /// <summary>
    /// 移動到大地圖的指定Zone
    /// </summary>
    public static void SetBigMap(int ZoneGUID)
    {
        EOA4Application.instance.m_GameDataSystem.nowNodeID = ZoneGUID;
    }

    /// <summary>
    /// 開啟兩個WorldZone之間的路
    /// </summary>
    public static void AddNewNode(int FromZoneGUID, int ToZoneGUID)
    {
        EOA4Application.instance.m_GameDataSystem.AddNewNodePair(FromZoneGUID, ToZoneGUID);
    }

    /// <summary>
    /// 接取任務
    /// </summary>
    public static void AcceptQuest(int questID)
    {
        EOA4Application.instance.m_QuestSystem.AddAcceptQuest(questID);
    }

    /// <summary>
    /// 加到角色能力值清單
    /// </summary>
    public static bool AddToRoleAbilityList(int roleGUID)
    {
        return EOA4Application.instance.m_GameDataSystem.AddNewRole(roleGUID);
    }

    public static IEnumerator PlayCutscene(string Path)
    {
        // If the object is not found or has no USSequencer, the coroutine ends at once. Otherwise
        // it polls until RunningTime reaches Duration.
        GameObject cutscene = GameObject.Find(Path);

        if (cutscene)
        {
            USSequencer SEQ = cutscene.GetComponent<USSequencer>();

            if (null != SEQ)
            {
                SEQ.Play();

                while (SEQ.Duration > SEQ.RunningTime)
                {
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
    }

    /// <summary>
    /// 增加忽略清單
    /// </summary>
    public static void AddIgnoreList(int roleGUID)
    {
        EOA4Application.instance.m_StageSystem.ignoreGUID.Add(roleGUID);
    }
    #endregion

    #region 系統性指令 ( 不拆成 FireEvent() )

    public static void AcceptQuestDramaDone()
    {
        // Each of these two commands only raises its flag; neither command resets it.
        EOA4Application.instance.m_QuestSystem.isAcceptDramaEnd = true;
    }

    public static void FinishQuestDramaDone()
    {
        EOA4Application.instance.m_QuestSystem.isFinishDramaEnd = true;
    }

    public static bool AddToMyArmys(int armyGUID)
    {
        return EOA4Application.instance.m_GameDataSystem.AddToMyArmys(armyGUID);
    }

    public static void StopSpeech()
    {
        MusicControlSystem.StopSpeech();
    }

    public static void StopBackgroundMusic()
    {
        MusicControlSystem.StopBackgroundMusic();
    }

    public static void StopMovieMusic()
    {
        MusicControlSystem.StopMovieMusic();
    }

    public static void StopEnvironmentSound()
    {
        MusicControlSystem.StopEnvironmentSound();
    }

    public static void StopLoopSound(string name)
    {
        MusicControlSystem.StopLoopSound(name);
    }

    public static void StopAllLoopSound()
    {
        MusicControlSystem.StopAllLoopSound();
    }

    public static bool IsInRoleList(int RoleGUID)
    {
        return EOA4Application.instance.m_GameDataSystem.IsInRoleList(RoleGUID);
    }

    /// <summary>
    /// 取得 UserDefaultValue
    /// </summary>
    public static int GetUserDefaultValue(int index)
    {
        // The index goes straight into userDefalutValue, so callers must keep it within that
        // collection's range.
        return EOA4Application.instance.m_StageSystem.userDefalutValue[index];
    }

    /// <summary>
    /// 自定 UserDefaultValue
    /// </summary>
    public static void SetUserDefaultValue(int index, int value)
    {
        EOA4Application.instance.m_StageSystem.userDefalutValue[index] = value;
    }

    /// <summary>
    /// 設定隊長
    /// </summary>
    public static void SetLeader(int GUID)
    {
        EOA4Application.instance.m_GameDataSystem.leaderID = GUID;
    }

    /// <summary>
    /// 取得本次遊戲的章節
    /// </summary>
    public static int GetChapter()
    {
        return  EOA4Application.instance.m_GameDataSystem.Chapter;
    }

    /// <summary>
    /// 取得本次遊戲的章節段落
    /// </summary>
    public static int GetPart()
    {
        return EOA4Application.instance.m_GameDataSystem.ChapterPart;
    }

    /// <summary>
    /// 設定本次遊戲的章
    /// </summary>
    public static void SetChapter(int Chapter)
    {
        EOA4Application.instance.m_GameDataSystem.Chapter = Chapter;
    }

    /// <summary>
    /// 設定本章的段落
    /// </summary>
    public static void SetPart(int ChapterPart)
    {
        EOA4Application.instance.m_GameDataSystem.ChapterPart = ChapterPart;
    }

    /// <summary>
    /// 取得該索引是否完成"勝利階段".
    /// </summary>
    public static bool GetVictoryCondition(int Index)
    {
        // A missing dictionary or index reads as false, so an unset condition counts as not
        // achieved.
        System.Collections.Generic.Dictionary<int, bool> dict = EOA4Application.instance.m_StageSystem.victoryConditionList;


        if (dict != null && dict.ContainsKey(Index))
        {
            return dict[Index];
        }
        return false;
    }

    /// <summary>
    /// 取得該索引是否取得"寶箱階段"
    /// </summary>
    public static bool GetBonusCondition(int Index)
    {
        // Same rule as above: a missing dictionary or index reads as false.
        System.Collections.Generic.Dictionary<int, bool> dict = EOA4Application.instance.m_StageSystem.bonusConditionList;

        if (dict != null && dict.ContainsKey(Index))
        {
            return dict[Index];
        }
        return false;

    }

    public static void StartHelp2()
    {
        EOA4Application.instance.m_HelpSystem.Help2();
    }

    public static void StartHelp5()
    {
        EOA4Application.instance.m_HelpSystem.Help5();
    }

    public static void StartHelp7()
    {
        EOA4Application.instance.m_HelpSystem.Help7();
    }
    #endregion

    #region 連動性指令
    /// <summary>
    /// 修改隊伍裡的指定Role的 UnitType
    /// </summary>
    public static void SetUnitType(int GUID, UnitType type)
    {
        // Does nothing if the party has no role with this GUID.
        RoleData roleData = EOA4Application.instance.m_GameDataSystem.GetRole(GUID);
        if (roleData != null)
        {
            roleData.Type = type;
        }
    }

    /// <summary>
    /// 傳遞: 1.UnitGUID (UnitTB.roleGUID)
    /// 功能: 修改隊伍裡的一個角色的 roleGUID
    /// </summary>
    public static bool SetRoleGUID(int oldGUID,int newGUID)
    {
        // Returns false if no role has oldGUID. Otherwise it renames the role everywhere it is
        // held: leader, role list, stage copy and stage role list.
        RoleData roleData = EOA4Application.instance.m_GameDataSystem.GetRole(oldGUID);
        if (roleData != null)
        {
            // The leader ID is moved first, so it keeps pointing at this role after the rename.
            if (EOA4Application.instance.m_GameDataSystem.leaderID == roleData.roleGUID)
            {
                EOA4Application.instance.m_GameDataSystem.leaderID = newGUID;
            }
            // The role is removed under the old GUID before roleGUID changes and added back
            // afterwards, so the list no longer holds it under the old GUID.
            EOA4Application.instance.m_GameDataSystem.RemoveFromRoleList(roleData);
            roleData.roleGUID = newGUID;
            EOA4Application.instance.m_GameDataSystem.AddToRoleList(roleData);
            // The stage copy is rebuilt from the new GUID, the army and the level instead of being
            // renamed. Type is copied across so the rebuilt entry keeps the role's unit type.
            if (EOA4Application.instance.m_StageSystem.tempRoleList.ContainsKey(oldGUID))
            {
                EOA4Application.instance.m_StageSystem.tempRoleList.Remove(oldGUID);
                var roleData2=EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(roleData.roleGUID, roleData.armyGUID, roleData.Lv);
                roleData2.Role.Type=roleData.Type;
                EOA4Application.instance.m_StageSystem.tempRoleList.Add(roleData2.Role.roleGUID, roleData2);
            }
            // roleList keeps the same roleData object under the new key; with old 101 and new 205,
            // entry 101 is removed and 205 is added.
            if (EOA4Application.instance.m_StageSystem.roleList.ContainsKey(oldGUID))
            {
                EOA4Application.instance.m_StageSystem.roleList.Remove(oldGUID);
                EOA4Application.instance.m_StageSystem.roleList.Add(newGUID, roleData);
            }
            return true;
        }
        return false;

    }

    /// <summary>
    /// 修改角色士兵批號(armyGUID)
    /// </summary>
    public static bool SetArmyGUID(int RoleGUID, int armyGUID)
    {
        RoleData roleData = EOA4Application.instance.m_GameDataSystem.GetRole(RoleGUID);
        if (roleData != null)
        {
            roleData.armyGUID = armyGUID;
            // The tempRoleList entry is built from armyGUID, so it is rebuilt here to pick up the
            // new value, with Type copied across.
            if (EOA4Application.instance.m_StageSystem.tempRoleList.ContainsKey(RoleGUID))
            {
                EOA4Application.instance.m_StageSystem.tempRoleList.Remove(RoleGUID);
                var roleData2=EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(roleData.roleGUID, roleData.armyGUID, roleData.Lv);
                roleData2.Role.Type=roleData.Type;
                EOA4Application.instance.m_StageSystem.tempRoleList.Add(roleData2.Role.roleGUID, roleData2);
            }
            return true;
        }
        return false;

    }


    public static void PlayMovie(string MovieName)
    {
        // For Simplified Chinese the movie name gets "_GBK" appended, so "Staff" becomes
        // "Staff_GBK".
        if (EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
        {
             MovieName = MovieName + "_GBK";
        }
        EOA4Application.instance.m_MovieSystem.PlayMovie(MovieName);
    }

    public static void StopMovie()
    {
        // Stops playback before closing the movie.
        EOA4Application.instance.m_MovieSystem.StopMovie();
        EOA4Application.instance.m_MovieSystem.CloseMovie();
    }

    public static bool IsMoviePlay()
    {
        return !EOA4Application.instance.m_MovieSystem.IsFinishedPlaying();
    }

    /// <summary>
    /// Yields one frame after the push, so the first IsStoryState check comes after it, and then
    /// waits until the story state ends.
    /// </summary>
    public static IEnumerator WaitForStoryUI(int GUID, bool fade)
    {
        StoryUI(GUID, fade);
        yield return null;
        while (IsStoryState())
        {
            yield return null;
        }
    }

    public static IEnumerator WaitForStoryUI(int GUID, bool fadeIn, bool fadeOut)
    {
        StoryUI(GUID, fadeIn, fadeOut);
        yield return null;
        while (IsStoryState())
        {
            yield return null;
        }
    }

    public static int GetChooseSize()
    {
        return EOA4Application.instance.m_StageSystem.chooseGUID.Count;
    }

    public static int GetPurgeCount()
    {
        return EOA4Application.instance.m_GameDataSystem.PurgeCount;
    }

    public static bool IsTileEffect()
    {
        return EOA4Application.instance.m_StageSystem.TileEffect;
    }

    public static void SetPetData(int Owner, int Role, int Army)
    {
        // Overwrites the pet's owner, role and army, and adds the army to unLockArmy only if it is
        // not already there.
        EOA4Application.instance.m_GameDataSystem.pet.OwnerGUID = Owner;
        EOA4Application.instance.m_GameDataSystem.pet.roleGUID = Role;
        EOA4Application.instance.m_GameDataSystem.pet.armyGUID = Army;
        if(!EOA4Application.instance.m_GameDataSystem.pet.unLockArmy.Contains(Army))
        {
            EOA4Application.instance.m_GameDataSystem.pet.unLockArmy.Add(Army);
        }
    }

    public static void CheckStageStatus()
    {
        EOA4Application.instance.m_StageSystem.checkStageStatus();
    }

    public static void LeaveParty(int roleID)
    {
        EOA4Application.instance.m_GameDataSystem.LeaveParty(roleID);
    }

    public static void JoinParty(int roleID)
    {
        EOA4Application.instance.m_GameDataSystem.JoinParty(roleID);
    }

    public static void AddBuff(int roleID, int BuffSkillID)
    {
        // Does nothing when getUnit finds no unit or the skill ID is not in SkillDB.
        UnitTB unit = EOA4Application.instance.m_StageSystem.getUnit(roleID);

        if (null != unit)
        {
            SkillDBF Skill = GameDataDB.SkillDB.GetData(BuffSkillID);

            if (Skill != null)
            {
                unit.getBuffSystem().AddBuff(Skill);
            }
        }
        
    }
    #endregion

}
