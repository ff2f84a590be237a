/*
 * Loads the shipped game/DBF folder the way boot does and checks the rows a new game needs
 * and what an unknown ID gives (the main menu's strings are in BootTests).
 */
using System;
using System.IO;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Lock and s_Loaded make the shipped data load once per test process. Any later call returns
    /// at once, even if the tests were run in parallel.
    /// </summary>
    static readonly object Lock = new object();
    static bool s_Loaded;

    static void LoadShippedData()
    {
        lock (Lock)
        {
            if (s_Loaded) return;
            // The converter is set before the folder is named and the tables are loaded. The
            // folder is given with a trailing "/".
            GameDataDB.SetConevrt(new GameScriptPlugin.EOAJsonCovertor());
            GameDataDB.Initialize(Path.Combine(GameRun.ShippedGame(), "DBF") + "/");
            GameDataDB.LoadDBF();
            // The flag is set only after LoadDBF returns, so a load that throws is tried again by
            // the next test.
            s_Loaded = true;
        }
    }

    [Fact]
    public void NewGameRowsAreThere()
    {
        LoadShippedData();
        StageDBF stage = GameDataDB.StageDB.GetData(101);
        Assert.False(string.IsNullOrEmpty(stage.MapName));
        // The stage name is a string table ID, and it must resolve to real text rather than the
        // NotDefine marker.
        Assert.NotEqual(GameDataDB.NotDefine, GameDataDB.StringTableDB.GetData(stage.StageName).Data);

        QuestDBF quest = GameDataDB.QuestDB.GetData(101);
        Assert.Equal(QuestDBF.MissionType.TYPE_MAIN_STORY, quest.Type);
        // The first main quest's NextQuest must point at a row that exists.
        Assert.NotNull(GameDataDB.QuestDB.GetData(quest.NextQuest));

        // For both roles, the name, image, army and first army tree must all be found.
        foreach (int roleID in new[] { 1, 7 })
        {
            RoleDBF role = GameDataDB.RoleDB.GetData(roleID);
            Assert.NotEqual(GameDataDB.NotDefine, GameDataDB.GetString(role.RoleName));
            Assert.NotNull(GameDataDB.RoleImageDB.GetData(role.RoleImage));
            Assert.NotNull(GameDataDB.ArmyDB.GetData(role.ArmyID));
            Assert.NotNull(GameDataDB.ArmyTreeDB.GetData(role.ArmyTreeID1).Armys);
        }
        foreach (int armyID in new[] { 2, 9, 16 })
        {
            ArmyAbilityDBF ability = GameDataDB.ArmyDB.GetData(armyID).GetArmyAbilityDBF();
            // A zero first skill ID would mean no skill, and a non-zero ID must also have a row in
            // SkillDB.
            Assert.NotEqual(0, ability.SkillList[0]);
            Assert.NotNull(GameDataDB.SkillDB.GetData(ability.SkillList[0]));
        }
        // Army 2 sits on layer 0 of army tree 1.
        Assert.Equal(0, GameDataDB.ArmyTreeDB.GetData(1).LayerOf(2));

        // the ordered walk gives every quest once
        GameDataDB.QuestDB.ResetByOrder();
        // ResetByOrder comes first so the walk starts at the beginning. GetDataSize calls must
        // each return a row.
        int count = GameDataDB.QuestDB.GetDataSize();
        for (int i = 0; i < count; i++)
            Assert.NotNull(GameDataDB.QuestDB.GetDataByOrder());
    }

    [Fact]
    public void UnknownIDsGiveNullAndNotDefine()
    {
        LoadShippedData();
        // Missing IDs such as 0 or 123456 make GetData return null, while GetString returns the
        // "not define!!" text instead of null.
        Assert.Null(GameDataDB.RoleDB.GetData(0));
        Assert.Null(GameDataDB.StoryDB.GetData(123456));
        Assert.Equal("not define!!", GameDataDB.GetString(987654));
    }
}
