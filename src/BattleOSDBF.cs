/*
 * Holds one set of battle voice lines as strings: three attack lines, three hurt lines, a death
 * line, and the cries for a special skill and a super skill.
 */
using System;
///========================================================
///資料庫會話濾網 物件名稱:BattleOSDBF
///檔案名稱:BattleOS.json
///所屬目錄:DBF/Json/
///備註:
///========================================================
public class BattleOSDBF : BaseDBF
{
	///<summary>
	///Attack1:攻擊句1
	///[DBF###以上是自動產生的Deffine，以下是舊格式Deffine]
	///</summary>	
    public string Attack1;

	///<summary>
	///Attack2:攻擊句2
	///</summary>
    public string Attack2;

	///<summary>
	///Attack3:攻擊句3
	///</summary>
    public string Attack3;

	///<summary>
	///Hurt1:受傷句1
	///</summary>
    public string Hurt1;

	///<summary>
	///Hurt2:受傷句2
	///</summary>
    public string Hurt2;

	///<summary>
	///Hurt3:受傷句3
	///</summary>
    public string Hurt3;

	///<summary>
	///Dead:死亡句
	///</summary>
    public string Dead;

	///<summary>
	///Fight:特技叫聲
	///</summary>
    public string Fight;

	///<summary>
	///SuperSkill:超必殺叫聲
	///</summary>
    public string SuperSkill;

    public BattleOSDBF(){}

    /// <summary>
    /// Empty: nothing is derived from the loaded strings.
    /// </summary>
    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
