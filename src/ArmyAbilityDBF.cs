/*
 * Stores one class's stats, MP, movement type and terrain factors, elemental attack factors, five
 * skill IDs, type and sight. ParseJson copies Skill1 to Skill5 into SkillList so callers can loop
 * over the skills. GetActionTypeFactor picks the terrain factor for a movement type, and the
 * battle screen reads ArmyName from this record to label the class.
 */
using System;

///========================================================
///資料庫兵種 物件名稱:ArmyAbilityDBF
///檔案名稱:ArmyAbility.json
///所屬目錄:DBF/Json/
///備註:
///========================================================
public class ArmyAbilityDBF : BaseDBF
{
    /// <summary>
    /// 所有技能陣列長度
    /// </summary>
    public const int SkillCount = 5;

    public int DynNoteID;
	///<summary>
	///ArmyName:兵科名稱
	///[DBF###以上是自動產生的Deffine，以下是舊格式Deffine]
	///</summary>	
    public int ArmyName;

	///<summary>
	///Rank:稱號
	///</summary>
    public int Rank;

	///<summary>
	///HP:血量
	///</summary>
    public float HP;

	///<summary>
	///ATK:攻擊
	///</summary>
    public float ATK;

	///<summary>
	///Heal:治療
	///</summary>
    public float Heal;

	///<summary>
	///Hit:命中
	///</summary>
    public float Hit;

	///<summary>
	///AVE:迴避
	///</summary>
    public float AVE;

	///<summary>
	///MaxMP:魔量
	///</summary>
    public int MaxMP;

	///<summary>
	///RestoreMP:魔力恢復
	///</summary>
    public int RestoreMP;

	///<summary>
	///Critical:爆擊
	///</summary>
    public int Critical;

	///<summary>
	///ActionType:移動類型
	///</summary>
    public UnitActionType ActionType;

	///<summary>
	///AP:移動量
	///</summary>
    public int AP;

	///<summary>
	///Walk:徒步係數
	///</summary>
    public int Walk;

	///<summary>
	///Hover:浮遊係數
	///</summary>
    public int Hover;

	///<summary>
	///Fly:飛行係數
	///</summary>
    public int Fly;

	///<summary>
	///Light:光魔法攻擊係數
	///</summary>
    public int Light;

	///<summary>
	///Dark:闇魔法攻擊係數
	///</summary>
    public int Dark;

	///<summary>
	///Earth:地魔法攻擊係數
	///</summary>
    public int Earth;

	///<summary>
	///Water:水魔法攻擊係數
	///</summary>
    public int Water;

	///<summary>
	///Fire:火魔法攻擊係數
	///</summary>
    public int Fire;

	///<summary>
	///Wind:風魔法攻擊係數
	///</summary>
    public int Wind;

	///<summary>
	///Skill1:技能1
	///</summary>
    public int Skill1;

	///<summary>
	///Skill2:技能2
	///</summary>
    public int Skill2;

	///<summary>
	///Skill3:技能3
	///</summary>
    public int Skill3;

	///<summary>
	///Skill4:技能4
	///</summary>
    public int Skill4;

	///<summary>
	///Skill5:技能5
	///</summary>
    public int Skill5;

    /// <summary>
    /// 兵種類型ID
    /// </summary>
    public int ArmyType;

	///<summary>
	///Sight:士兵視野
	///</summary>
    public int Sight;
    
    /// <summary>
    /// 技能列表
    /// </summary>
    public int[] SkillList = new int[SkillCount];

    public ArmyAbilityDBF() { }

    /// <summary>
    /// Ignores the JSON text and only copies fields that are already set, so it must run after they
    /// are loaded; until then SkillList holds five zeros. SkillCount sizes the array and must match
    /// the five copies below.
    /// </summary>
    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
        SkillList[0] = Skill1;
        SkillList[1] = Skill2;
        SkillList[2] = Skill3;
        SkillList[3] = Skill4;
        SkillList[4] = Skill5;
    }

    /// <summary>
    /// 取得指定類型的移動係數
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetActionTypeFactor(UnitActionType type)
    {
        // Walk, Hover and Fly map to their own factors; any other UnitActionType value falls back
        // to the Fly factor rather than failing.
        switch (type)
        {
            case UnitActionType.Walk:
                return Walk;
            case UnitActionType.Hover:
                return Hover;
            case UnitActionType.Fly:
                return Fly;
        }
        return Fly;
    }
}
