/*
 * Wraps one skill's data with a cooldown counter and decides whether the skill can be cast and
 * which tiles it may target. IsAvailable checks the MP cost before the cooldown, so a skill
 * lacking MP reports FailMP even while it is cooling down. Target checks pass from the instance
 * methods to the static one, which applies the Purge, Destroy and Unlock rules first and then
 * filters by target type.
 */
using UnityEngine;

public class SkillState
{
	public int cooldown; //技能的冷卻關數

	public SkillDBF dbf;//技能資料本身

	public SkillState(SkillDBF DBF){
		dbf = DBF;
		cooldown = 0;
	}

	public _AbilityStatus IsAvailable(int currentMP)
	{
		// Cost equal to current MP passes, e.g. cost 5 with 5 MP.
		if (currentMP < dbf.cost)
		{
			return _AbilityStatus.FailMP;
		}
		else if (isCooldown())
		{
			Debug.Log("技能冷卻中");
			return _AbilityStatus.FailCD;
		}

		return _AbilityStatus.Success;
	}

	//取得技能目標類型
	public _AbilityTargetType TargetType() {
		return dbf.TargetType();
	}

	//用作 技能施放時 移動 顯示能攻擊的區塊格子
	public bool isValidSelectTarget(Tile ht, UnitTB owner) {
		//對著自已施放
		if (dbf.targetArea == _TargetArea.Self) {
			// Self-area skills accept only the caster's own tile.
			return ht == owner.occupiedTile;
		} else {
			return isValidHitTarget(ht, owner);
		}
	}

	//取得技能單位狀態下使用 , 并非索敵使用
	public bool isValidHitTarget(Tile ht, UnitTB owner) {
		return isValidHitTarget (dbf, ht, owner); 
	}

	/*
	 * 驗證技能的目標是否有效的
	 * skill : 技能的變數
	 * owner : 該技能使用者
	 */
	public static bool isValidHitTarget(SkillDBF skill, Tile ht, UnitTB owner) {

		bool result = false;

		//特殊技能
		if (skill.skillType == _SkillType.Purge) {
			// Unlike Destroy and Unlock, a Purge target that passes here still goes through the
			// target-type switch.
			if (null == ht.unit) {
				return false;
			}
			//驅散效果
			if (!ht.unit.CanBePurge ()) {
				return false;
			}
		} else if(skill.skillType == _SkillType.Destroy) {
			if (null == ht.unit) {
				return false;
			}
			//破壞道具(地圖障礙物....)
			return ht.unit.ability.CanDestroy ();
		} else if(skill.skillType == _SkillType.Unlock) {
			if (null == ht.unit) {
				return false;
			}
			//解鎖道具
			return ht.unit.ability.CanUnlock ();
		}

		//以下判斷任何地圖上有 TileOccupation 都能進行判斷,但有些技能還是必需要指定其他類別因為在戰鬥時避免選到不應該被選到的格子
		switch (skill.TargetType()) {
		case _AbilityTargetType.AllUnits: // 全單位
			result = ht.unit != null;
			break;
		case _AbilityTargetType.Friendly: // 友方
			result = ((ht.unit != null) && owner.isFriend(ht.unit));
			break;
		case _AbilityTargetType.Hostile: // 敵方
			result = ((ht.unit != null) && owner.isEnemy(ht.unit));
			break;
		case _AbilityTargetType.Tile: // 任何地圖格子
			result = true;
			break;
		case _AbilityTargetType.EmptyTile: // 空白地圖格子
			result = (ht.isNoUnit());
			break;
		}
		// Target types not listed leave the result false.
		return result;
	}

	//是否有正在冷卻
	public bool isCooldown() {
		// Zero or negative means the skill is ready.
		return 0 < cooldown;
	}
}
