/*
 * Rewards a won stage. begin fills the stage bonus and gives it to the campaign: every player
 * unit of the party that is on the roster shares the experience of the defeated enemies (10 per
 * enemy level), levelling up at each 100; the evaluation drops one rank (S to D) per bonus
 * condition not met; on the quest's last stage the quest's money and feat are given and the quest
 * is marked as the one just finished (the main story's last one ends the game); the angel cards
 * dropped in the battle are listed. It then shows UIStageClear, which hands over to UIReward by
 * itself (or at once through its Next button).
 * Closing UIReward replaces this state with RankLeavelUp when the feat raised the troop rank,
 * otherwise with EndEventState.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public class FSM_StageClear : FSM_State
{
    const int ExpPerEnemyLevel = 10;
    const int ExpPerLevel = 100;
    const int LowestRank = 4;

    UIStageClear uiStageClear;
    UIReward uiReward;

    public FSM_StageClear(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Stage Clear begin");

        GiveBonus();

        uiStageClear = gameApplication.guiManager.AddGUI<UIStageClear>(typeof(UIStageClear).Name, 0, true);
        uiReward = gameApplication.guiManager.AddGUI<UIReward>(typeof(UIReward).Name, 0, true);
        uiStageClear.setUI = uiReward;
        gameApplication.guiManager.Initialize();
        uiStageClear.Show();

        AddCallback();
    }

    public override void end()
    {
        RemoveCallback();
        uiStageClear.Hide();
        uiReward.Hide();
        gameApplication.guiManager.DeleteGUI(typeof(UIStageClear).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIReward).Name);

        Debug.Log("Stage Clear end");
    }

    public override void suspend()
    {
        RemoveCallback();
    }

    public override void resume()
    {
        AddCallback();
    }

    void AddCallback()
    {
        EventDelegate.Add(uiStageClear.nextBtn.onClick, onNextClick);
        EventDelegate.Add(uiReward.ButtonClose.onClick, onRewardClose);
        uiReward.onCloseButtonClick += onRewardClose;
    }

    void RemoveCallback()
    {
        EventDelegate.Remove(uiStageClear.nextBtn.onClick, onNextClick);
        EventDelegate.Remove(uiReward.ButtonClose.onClick, onRewardClose);
        uiReward.onCloseButtonClick -= onRewardClose;
    }

    void onNextClick()
    {
        if (uiStageClear.IsVisible())
        {
            uiStageClear.Hide();
            uiReward.OpenUIForStage();
        }
    }

    void onRewardClose()
    {
        if (uiReward.IsVisible())
        {
            gameApplication.PushStateAndPopLastState(stageSystem.getStageBonus().IsGotoRankLevelUp ? "RankLeavelUp" : "EndEventState");
        }
    }

    void GiveBonus()
    {
        GameDataSystem gameData = gameApplication.m_GameDataSystem;
        StageBonusData bonus = stageSystem.getStageBonus();

        bonus.AngelPictureGUID = stageSystem.addOnAngelGuide.ToArray();
        bonus.Money = 0;
        bonus.Feat = 0;
        bonus.Rank = 0;

        int stageExp = 0;
        foreach (KeyValuePair<int, int> fallen in stageSystem.fallenEnemies)
        {
            stageExp += fallen.Value * ExpPerEnemyLevel;
        }

        List<RoleData> fighters = new List<RoleData>();
        foreach (UnitTB unit in stageSystem.getFaction((int)Faction.FACTION.PLAYER).allUnitList)
        {
            RoleData role = gameData.GetRole(unit.GetRoleID());
            if (!unit.IsPet() && !unit.IsPurge() && null != role && !fighters.Contains(role))
            {
                fighters.Add(role);
            }
        }

        bonus.Roles = new StageBonusData.RoleState[fighters.Count];
        for (int i = 0; i < fighters.Count; i++)
        {
            RoleData role = fighters[i];
            StageBonusData.RoleState state = new StageBonusData.RoleState();
            state.RoleGUID = role.roleGUID;
            state.ArmyGUID = role.armyGUID;
            state.BeforeLV = role.Lv;
            state.BeforeExp = role.exp;
            state.PrizeExp = stageExp / fighters.Count;
            int exp = role.exp + state.PrizeExp;
            state.AfterLV = role.Lv + exp / ExpPerLevel;
            state.AfterExp = exp % ExpPerLevel;
            bonus.Roles[i] = state;

            role.Lv = state.AfterLV;
            role.exp = state.AfterExp;
            gameApplication.m_AngelGuideSystem.SetMaxLv(role.roleGUID, role.Lv);
        }

        foreach (bool met in stageSystem.bonusConditionList.Values)
        {
            if (!met && bonus.Rank < LowestRank)
            {
                bonus.Rank++;
            }
        }

        QuestDBF quest = GameDataDB.QuestDB.GetData(stageSystem.questGUID);
        if (null != quest && 0 == GameDataDB.StageDB.GetData(stageSystem.stageGUID).ComboStage)
        {
            bonus.Money = quest.Money;
            bonus.Feat = quest.Feat;
            gameApplication.m_QuestSystem.m_finishQuestID = quest.GUID;
            // The main story's last quest leads to no next one: finishing it ends the game.
            stageSystem.EndOfGame = QuestDBF.MissionType.TYPE_MAIN_STORY == quest.Type && 0 == quest.NextQuest;
        }

        int troop = gameData.GetTroop();
        gameData.AddMoney(bonus.Money);
        gameData.AddFeat(bonus.Feat);
        bonus.IsGotoRankLevelUp = gameData.GetTroop() > troop;
    }
}
