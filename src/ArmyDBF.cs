/*
 * Describes one class's avatar look and progression: model and material names for the body, three
 * parts and a fitting, the ArmyAbility ID that links to the stats record, the NeedArmy
 * prerequisite that ArmyTreeDBF uses to find child classes, cost and cut-scene variants. Clone and
 * ClearParts let a caller copy a record and strip its part and fitting models without touching the
 * stored table entry.
 */
using System;

///========================================================
///[Excel檔名]ArmyDB.xls
///[Sheet名稱]Army
///[表格說明]兵科圖檔資料
///資料庫軍隊 物件名稱:ArmyDBF
///檔案名稱:ArmyDB.json
///所屬目錄:DBF/Json/
///========================================================
public class ArmyDBF : BaseDBF
{
	///<summary>
	///Body:本體
	///[DBF###以上是自動產生的Deffine，以下是舊格式Deffine]
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
    ///[DBF###以上是自動產生的Deffine，以下是舊格式Deffine]
    ///[Excel檔名]ArmyDB.xls
    ///[Sheet名稱]Army
    ///[表格說明]兵科圖檔資料
	///</summary>	
    public string Body;

	///<summary>
	///Parts1:部件1
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string Parts1;

	///<summary>
	///Parts2:部件2
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string Parts2;

	///<summary>
	///Parts3:部件3
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string Parts3;

	///<summary>
	///Fitting:配件
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string Fitting;

	///<summary>
	///BodyMaterial:本體材質
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string BodyMaterial;

	///<summary>
	///Parts1Material:部件1材質
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string Parts1Material;

	///<summary>
	///Parts2Material:部件2材質
    ///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string Parts2Material;

	///<summary>
	///Parts3Material:部件3材質
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string Parts3Material;

	///<summary>
	///FittingMaterial:配件材質
	///[DBF###對應檔案檔名](\\Project\\ex_asset\\Model\\Avatar\\{rank}\\{body}.u3d)
	///</summary>
    public string FittingMaterial;

	///<summary>
	///ArmyAbility:兵科能力值
	///</summary>
    public int ArmyAbility;

	///<summary>
	///NeedArmy:前置兵科
	///</summary>
    public int NeedArmy;

	///<summary>
	///CostMoney:消費金額
	///</summary>
    public int CostMoney;

	///<summary>
	///AddArmyByTroop:追加屬性值
	///</summary>
    public int AddArmyByTroop;

	///<summary>
	///ArmyIconID:圖示
	///</summary>
    public int ArmyIconID;

	///<summary>
	///TroopLv:查閱補助階級
	///</summary>
    public int TroopLv;

	///<summary>
	///BodyType:Avatar
	///</summary>
    public int BodyType;

	///<summary>
	///ForCutSceneArmyGUID:演出劇情兵種GUID
	///</summary>
    public int ForCutSceneArmyGUID;

	///<summary>
	///ForCutSceneParts1:演出劇情部件1
	///</summary>
    public string ForCutSceneParts1;

	///<summary>
	///ForCutSceneParts2:演出劇情部件2
	///</summary>
    public string ForCutSceneParts2;

    public ArmyDBF(){}
    
    /// <summary>
    /// 是否為主角
    /// </summary>
    public bool isAvatar
    {
        // BodyType 0 counts as avatar; any other value does not.
        get { return BodyType == 0; }
    }

    /// <summary>
    /// Empty: no field is derived after loading.
    /// </summary>
    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }

    /// <summary>
    /// 取得兵科能力值
    /// </summary>
    /// <returns></returns>
    public ArmyAbilityDBF GetArmyAbilityDBF()
    {
        // The same lookup the battle screen does inline; returns whatever the ability table gives
        // for this ID.
        return GameDataDB.ArmyAbilityDB.GetData(this.ArmyAbility);
    }

    /// <summary>
    /// 複製兵種
    /// </summary>
    /// <returns></returns>
    public ArmyDBF Clone()
    {
        // Shallow copy that includes the GUID; every field is a number or an immutable string, so
        // changing the copy never reaches the original.
        return base.MemberwiseClone() as ArmyDBF;
    }

    /// <summary>
    /// Blanks the three parts, the fitting and their materials; Body, BodyMaterial and the
    /// cut-scene parts are kept.
    /// </summary>
    public void ClearParts()
    {
        Parts1 = string.Empty;
        Parts2 = string.Empty;
        Parts3 = string.Empty;
        Fitting = string.Empty;
        Parts1Material = string.Empty;
        Parts2Material = string.Empty;
        Parts3Material = string.Empty;
        FittingMaterial = string.Empty;
    }
}
