/*
 * Holds one army type's damage factors against six type IDs, a flag word for ZOC, and the IDs of
 * its large and small icons. The battle screen turns LargeIcon into the class picture through the
 * texture table.
 */
using System;

///==================================
///[Excel檔名]ArmyDB.xls
///[Sheet名稱]ExDamage
///[表格說明]
///資料庫兵種 物件名稱:ArmyTypeDBF
///檔案名稱:ArmyTypeDB.json
///所屬目錄:DBF/Json/
///備註:
///==================================
public class ArmyTypeDBF : BaseDBF
{
    public int DynNoteID;
	///<summary>
	///ArmyTypeNameID:ExDamage
	///[DBF###以上是自動產生的Deffine，以下是舊格式Deffine]
	///</summary>	
    public int ArmyTypeNameID;

    /// <summary>
    /// 兵科類型旗幟欄位:8
    /// ZocEnable:4
    /// ZocDisable:8
    /// </summary>
    public int ArmyTypeflag;

	///<summary>
	///ToBattleArmyDamage:對戰鬥係數
	///</summary>
    public float ToBattleArmyDamage;

	///<summary>
	///ToDefArmyDamage:對防禦係數
	///</summary>
    public float ToDefArmyDamage;

	///<summary>
	///ToShootArmyDamage:對射擊係數
	///</summary>
    public float ToShootArmyDamage;

	///<summary>
	///ToAssaultArmyDamage:對突撃係數
	///</summary>
    public float ToAssaultArmyDamage;

	///<summary>
	///ToHealArmyDamage:對使役係數
	///</summary>
    public float ToHealArmyDamage;

	///<summary>
	///ToMagicArmyDamage:對魔法係數
	///</summary>
    public float ToMagicArmyDamage;

    /// <summary>
    /// 大圖
    /// </summary>
    public int LargeIcon;

    /// <summary>
    /// 小圖
    /// </summary>
    public int SmallIcon;

    public ArmyTypeDBF(){}

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }

    /// <summary>
    /// Maps type IDs 1 to 6 to the battle, defence, shoot, assault, heal and magic factors, in that
    /// order; any other ID, e.g. 7, returns 1.
    /// </summary>
    public float getFactor(int GUID)
    {
        if (GUID == 1)
        {
            return ToBattleArmyDamage;
        }
        else if (GUID == 2)
        {
            return ToDefArmyDamage;
        }
        else if (GUID == 3)
        {
            return ToShootArmyDamage;
        }
        else if (GUID == 4)
        {
            return ToAssaultArmyDamage;
        }
        else if (GUID == 5)
        {
            return ToHealArmyDamage;
        }
        else if (GUID == 6)
        {
            return ToMagicArmyDamage;
        }
        return 1;
    }

    /// <summary>
    /// 啟用ZOC
    /// </summary>
    /// <returns></returns>
    public bool EnableZOC()
    {
        // Tests bit 0x4 alone; the two flags are independent, so a value of 12 makes both
        // EnableZOC and DisableZOC true.
        return (ArmyTypeflag & 0x4) != 0;
    }

    /// <summary>
    /// 禁用ZOC
    /// </summary>
    /// <returns></returns>
    public bool DisableZOC()
    {
        return (ArmyTypeflag & 0x8) != 0;
    }
}
