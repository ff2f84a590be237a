/*
 * The game's data tables. Boot sets the JSON converter, gives the DBF folder and loads every table
 * from <folder>/Json/<file>.json (an array of flat records) before anything reads them.
 * GetString reads the string table and gives "not define!!" for an ID it lacks.
 */
using System;
using System.IO;
using LitJson;

public static class GameDataDB
{
    public const string NotDefine = "not define!!";

    private static IConverter m_Converter;
    private static string m_RootDir;

    public static DBFTable<RoleDBF> RoleDB;
    public static DBFTable<ArmyDBF> ArmyDB;
    public static DBFTable<QuestDBF> QuestDB;
    public static DBFTable<RoleImageDBF> RoleImageDB;
    public static DBFTable<TextureManagerDBF> TextureManagerDB;
    public static DBFTable<AngelPictureDBF> AngelPictureDB;
    public static DBFTable<ArmyAbilityDBF> ArmyAbilityDB;
    public static DBFTable<SkillDBF> SkillDB;
    public static DBFTable<StageDBF> StageDB;
    public static DBFTable<StageConditionDBF> StageConditionDB;
    public static DBFTable<ZoneDBF> ZoneDB;
    public static DBFTable<TroopDBF> TroopDB;
    public static DBFTable<StringTableDBF> StringTableDB;
    public static DBFTable<HelpDBF> HelpDB;
    public static DBFTable<BattleOSDBF> BattleOSDB;
    public static DBFTable<ArmyTreeDBF> ArmyTreeDB;
    public static DBFTable<StoryDefine.StoryDBF> StoryDB;
    public static DBFTable<TileDBF> TileDB;
    public static DBFTable<ArmyTypeDBF> ArmyTypeDB;

    public static void SetConevrt(IConverter Converter)
    {
        m_Converter = Converter;
    }

    /// <summary>
    /// rootDir is the DBF folder, ending with a slash; the tables sit in its Json folder.
    /// </summary>
    public static void Initialize(string rootDir)
    {
        m_RootDir = rootDir;
    }

    public static void LoadDBF()
    {
        RoleDB = Load<RoleDBF>("Role.json");
        ArmyDB = Load<ArmyDBF>("ArmyDB.json");
        QuestDB = Load<QuestDBF>("Quest.json");
        RoleImageDB = Load<RoleImageDBF>("RoleImage.json");
        TextureManagerDB = Load<TextureManagerDBF>("TextureManager.json");
        AngelPictureDB = Load<AngelPictureDBF>("AngelPicture.json");
        ArmyAbilityDB = Load<ArmyAbilityDBF>("ArmyAbility.json");
        SkillDB = Load<SkillDBF>("Skill.json");
        StageDB = Load<StageDBF>("Stage.json");
        StageConditionDB = Load<StageConditionDBF>("StageCondition.json");
        ZoneDB = Load<ZoneDBF>("Zone.json");
        TroopDB = Load<TroopDBF>("Troop.json");
        StringTableDB = Load<StringTableDBF>("StringTable.json");
        HelpDB = Load<HelpDBF>("Help.json");
        BattleOSDB = Load<BattleOSDBF>("BattleOS.json");
        ArmyTreeDB = Load<ArmyTreeDBF>("ArmyTree.json");
        StoryDB = Load<StoryDefine.StoryDBF>("Story.json");
        TileDB = Load<TileDBF>("Tile.json");
        ArmyTypeDB = Load<ArmyTypeDBF>("ArmyTypeDB.json");
    }

    /// <summary>
    /// Reads one table file: each object becomes a record through the converter, then the record
    /// derives its extra fields in ParseJson.
    /// </summary>
    private static DBFTable<T> Load<T>(string fileName) where T : class, I_BaseDBF
    {
        DBFTable<T> table = new DBFTable<T>();
        JsonData rows = JsonMapper.ToObject(File.ReadAllText(Path.Combine(m_RootDir, "Json", fileName)));
        for (int i = 0; i < rows.Count; i++)
        {
            string json = rows[i].ToJson();
            T record = (T)m_Converter.ToRecord(json, typeof(T));
            record.ParseJson(json, m_Converter, record);
            table.Add(record);
        }
        return table;
    }

    public static string GetString(int id)
    {
        StringTableDBF data = StringTableDB.GetData(id);
        return data == null ? NotDefine : data.Data;
    }

    public static string GetRoleName(int roleGUID)
    {
        RoleDBF role = RoleDB.GetData(roleGUID);
        return role == null ? NotDefine : GetString(role.RoleName);
    }
}
