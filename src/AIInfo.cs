/*
 * Holds one unit's AI settings and runtime state: four attack triggers (round, group alarm, sight,
 * hit), a ranked list of skill indices to try, per-slot reuse cooldowns, and a trimmed movement
 * path. Initialize sets sight and cooldown storage, reset rebuilds the skill order and clears the
 * path and recorded skill effects, and SetData restores all of it from saved unit data.
 * OnNewRound, OnNewPhase and OnHit raise the trigger flags as the battle runs, and hits are
 * broadcast through a static event to every enabled AIInfo. GenerateMoveTargetEvent turns a target
 * tile into the part of the path the unit can walk this turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIInfo : MonoBehaviour
{
	/// <summary>
	/// isNeedToUpgrade reports true for any CurrentVersion other than this value, whether lower or
	/// higher.
	/// </summary>
	private const int LastestVersion = 2;

	/// <summary>
	/// Once raised, these flags stay set: only OnNewRound recomputes RoundTrigger, and the others
	/// are cleared only through their setters or SetData.
	/// </summary>
	private bool RoundTrigger;
	private bool GroupTrigger;
	private bool SightTrigger;
	private bool HitTrigger;
	[HideInInspector]public int CurrentVersion;
	[HideInInspector]public int Sight;
	public string Destination = string.Empty;
	[HideInInspector]public Tile CurrentDestination;
	public int AttackTarget;
	public int SupportTarget;
	public int AttackTriggerByRoundNumber;
	public int AttackTriggerBySight = -1;
	public int AttackTriggerByGroup = -1;
	public bool AttackTriggerByHit = true;
	public int HowManyHPToCure;
	public AIType Type;
	/// <summary>
	/// Configured reuse delay per skill slot, in rounds; UsingCooldown holds the rounds still left
	/// for each slot.
	/// </summary>
	[HideInInspector] public int[]			UsingSkillCooldown = new int[4];
	[HideInInspector] public int[]          UsingCooldown;
	[HideInInspector] public SkillAffect    UsingSkillAffect;

    /// <summary>
    /// Indices into the owner's skill system, in the order the AI should try them.
    /// </summary>
    private List<int>						SkillOrder = new List<int>();
	private List<Tile>						CurrentPath = new List<Tile>();
	private List<SkillAffect>				AllSkillAffect = new List<SkillAffect>();

	delegate void GroupEvent(int Group);

	/// <summary>
	/// Looked up with GetComponent on every access.
	/// </summary>
	UnitTB Owner
	{
		get
		{
			return this.GetComponent<UnitTB>();
		}
	}

	/// <summary>
	/// Static, so one hit reaches every enabled AIInfo in the scene; OnEnable and OnDisable limit
	/// the subscribers to active components.
	/// </summary>
	static private event GroupEvent OnGroupTriggerEvent;

	#region AI升级資料
	//	檢察是否需要升級-isNeedToUpgrade
	//	使用法：this.gameObject.GetComponent<AIInfo>().isNeedToUpgrade
	public bool isNeedToUpgrade
	{
		get
		{
			if(this.CurrentVersion == AIInfo.LastestVersion)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		set{}
	}

	public static int GetLastestVersion()
	{
		return AIInfo.LastestVersion;
	}
	

	private void OnEnable()
	{
		OnGroupTriggerEvent += OnGroupTrigger;
	}

	private void OnDisable()
	{
		OnGroupTriggerEvent -= OnGroupTrigger;
	}

	#endregion

	//	依照等級和職業輸入數值
	public void Initialize()
	{
		// Remaining cooldowns start at zero, one slot per configured delay.
		this.UsingCooldown = new int[this.UsingSkillCooldown.Length];
		SkillOrder = new List<int>();

		Sight = 0;

		// -1 takes sight from the unit's army ability data; any other value is used as is, so 0
		// turns the sight trigger off through EnableTriggerFromSight.
		if(this.AttackTriggerBySight == -1)
		{
			//	players will see himselfs' sight, auto feed army data into AI.
			ArmyAbilityDBF DBF = this.Owner.ability.Role.getArmyAbility();
			Sight = DBF.Sight;
		}
		else
		{
			//	ignore player's sight and apply designer's intent of setting sight.
			Sight = this.AttackTriggerBySight;
		}
	}

	private void ResetSkillOrder()
	{
		// 重置技能行動順序
        SkillOrder.Clear();

		// Up to five skill categories, ranked by AI type; slots left as None are skipped when
		// indices are collected.
		_SkillType[] SkillOrders = new _SkillType[5];
		for(int i=0;i<SkillOrders.Length;++i)
		{
			SkillOrders[i] = _SkillType.None;
		}

		int Index = 0;
		// 攻擊型
		if(this.Type == AIType.Attack)
		{
			// Attack: Damage, Rob and Debuff, then Heal and Buff in coin-flip order, e.g. CoinFlip 1
			// gives Damage, Rob, Debuff, Buff, Heal.
			SkillOrders[Index++] = _SkillType.Damage;
			SkillOrders[Index++] = _SkillType.Rob;
			SkillOrders[Index++] = _SkillType.Debuff;
			int CoinFlip = UnityEngine.Random.Range(0, 2);

			if(CoinFlip == 0)
			{
				SkillOrders[Index++] = _SkillType.Heal;
				SkillOrders[Index++] = _SkillType.Buff;
			}
			else
			{
				SkillOrders[Index++] = _SkillType.Buff;
				SkillOrders[Index++] = _SkillType.Heal;
			}
		}
		// 補助型
		else if(this.Type == AIType.Assist)
		{
			// Assist: Debuff and Buff in random order, then either Damage, Heal, Rob or Heal,
			// Damage, Rob.
			int CoinFlip = UnityEngine.Random.Range(0, 2);
			if(CoinFlip == 0)
			{
				SkillOrders[Index++] = _SkillType.Debuff;
				SkillOrders[Index++] = _SkillType.Buff;
			}
			else
			{
				SkillOrders[Index++] = _SkillType.Buff;
				SkillOrders[Index++] = _SkillType.Debuff;
			}

			CoinFlip = UnityEngine.Random.Range(0, 2);
			if(CoinFlip == 0)
			{
				SkillOrders[Index++] = _SkillType.Damage;
				SkillOrders[Index++] = _SkillType.Heal;
				SkillOrders[Index++] = _SkillType.Rob;
			}
			else
			{
				SkillOrders[Index++] = _SkillType.Heal;
				SkillOrders[Index++] = _SkillType.Damage;
				SkillOrders[Index++] = _SkillType.Rob;
			}
		}
		// 治療型
		else if(this.Type == AIType.Cure)
		{
			// Cure always ranks Heal first, then the three groups in the order OrderArray lists
			// them; group 2 takes two slots, so all five slots are filled.
			SkillOrders[Index++] = _SkillType.Heal;
			int[] OrderArray = new int[3];
			RandomTool.GenerateIntArray(0, 3, out OrderArray);
			for(int i=0;i<3;++i)
			{
				switch(OrderArray[i])
				{
				case 0:
						SkillOrders[Index++] = _SkillType.Debuff;
						break;
				case 1:
						SkillOrders[Index++] = _SkillType.Buff;
						break;
				case 2:
						SkillOrders[Index++] = _SkillType.Damage;
						SkillOrders[Index++] = _SkillType.Rob;
						break;
				}
			}
		}
		// 玩家召喚隨機戰術型
		else if(this.Type == AIType.Random)
		{
			int[] OrderArray = new int[4];
			RandomTool.GenerateIntArray(0, 4, out OrderArray);
			for(int i=0;i<OrderArray.Length;++i)
			{
				switch(OrderArray[i])
				{
				case 0: 
						SkillOrders[Index++] = _SkillType.Damage;
						SkillOrders[Index++] = _SkillType.Rob;
						break;
				case 1:	
						SkillOrders[Index++] = _SkillType.Debuff;
						break;
				case 2: 
						SkillOrders[Index++] = _SkillType.Heal;
						break;
				case 3: 
						SkillOrders[Index++] = _SkillType.Buff;
						break;
				}
			}
		}

		SkillSystem Skillsys = this.Owner.getSkillSystem();
		if( null != Skillsys )
		{
			// Categories are walked in rank, so every skill of an earlier category comes before
			// any skill of a later one; with no skill system SkillOrder stays empty.
			for(int j=0;j<SkillOrders.Length;++j)
			{
				if(SkillOrders[j] == _SkillType.None)
					continue;

				List<int> TempIndex = new List<int>();
				for(int i=0;i<Skillsys.SkillCount();++i)
				{
					SkillState Skill = Skillsys.GetSkillByIndex(i);
					if(Skill.dbf.skillType == SkillOrders[j])
					{
						if(TempIndex.Count > 0)
						{
							TempIndex.Insert(UnityEngine.Random.Range(0, TempIndex.Count + 1), i);
						}
						else
						{
							TempIndex.Add(i);
						}
					}
				}

				SkillOrder.AddRange(TempIndex.ToArray());
			}
		}
	}

	/// <summary>
	/// Drops recorded skill effects and the path and redraws the random skill order, so each call
	/// can produce a different order.
	/// </summary>
	public void reset()
	{
		AllSkillAffect.Clear();
		CurrentPath.Clear();
		ResetSkillOrder();

		CurrentDestination = null;
	}


	public bool ReachDestination()
	{
		// An empty destination counts as already reached; otherwise tiles are matched by name.
		if(string.IsNullOrEmpty(this.Destination))
		{
			return true;
		}

		return this.Destination == this.Owner.occupiedTile.name;
	}

	public int[]	GetSkillOrder()
	{
		return SkillOrder.ToArray();
	}

	/// <summary>
	/// Any nonzero count of remaining rounds means the slot is still cooling down.
	/// </summary>
	public bool isUsingCooldown(int index)
	{
		if(this.UsingCooldown[index] == 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Out-of-range indices are ignored; otherwise the slot restarts at its full configured delay.
	/// </summary>
	public void SetUsingCooldown(int index)
	{
		if(0 > index || UsingCooldown.Length <= index)
		{
			return;
		}

		UsingCooldown[index] = this.UsingSkillCooldown[index];
	}

	#region Trigger Event
	/// <summary>
	/// Sets SightTrigger when any living enemy is within Sight tiles by AStar.Distance; this method
	/// never clears it.
	/// </summary>
	public void OnNewPhase()
	{
		// 當週期變換時
		
		if(EnableTriggerFromSight())
		{
			foreach(UnitTB unit in UnitTB.stageSystem.allUnits)
			{
				if(unit.IsDestroyed())
				{
					continue;
				}
				
				// 只檢查敵方單位
				if(!Owner.isEnemy(unit))
				{
					continue;
				}
				
				// 計算距離
				int TempDis = AStar.Distance(unit.occupiedTile ,Owner.occupiedTile);
				
				// 如果距離小於視野
				if(TempDis <= Sight)
				{
					SightTrigger = true;
					break;
				}
			}
		}
	}

	public void OnNewRound( int turnID )
	{
		// For example, with AttackTriggerByRoundNumber 3 the flag is false on turns 1 and 2 and
		// true from turn 3 on.
		if(EnableTriggerFromRound())
		{
			if(this.AttackTriggerByRoundNumber <= turnID)
			{
				RoundTrigger = true;
			}
			else
			{
				RoundTrigger = false;
			}
		}

		// Each round takes one off every slot, clamped at zero: 2 becomes 1, then 0, then stays 0.
		for(int i=0;i<this.UsingCooldown.Length;++i)
		{
			this.UsingCooldown[i] -= 1;
			if(0 > this.UsingCooldown[i])
			{
				this.UsingCooldown[i] = 0;
			}
		}
	}

	public void OnHit()
	{
		if(EnableTriggerFromHit())
		{
			HitTrigger = true;
		}

		// Broadcasts this unit's group to every subscribed AIInfo, this one included, even when
		// the hit trigger is disabled here.
		if(OnGroupTriggerEvent != null)
		{
			UnitInfo Info = this.GetComponent<UnitInfo>();
			OnGroupTriggerEvent(Info.m_Group);
		}
	}
	
	public void OnGroupTrigger(int GroupID)
	{
		if(Owner.IsDestroyed())
		{
			return;
		}

		// Only units listening for exactly this group id raise GroupTrigger, and units whose owner
		// is destroyed ignore the alarm.
		if(EnableTriggerFromGroup())
		{
			if(GroupID == this.AttackTriggerByGroup)
			{
				GroupTrigger = true;
			}
		}
	}
	#endregion

	#region 是否啟動觸發
	public bool EnableTriggerFromRound()
	{
		// -1 disables the round trigger; any other value, including the default 0, enables it.
		if(this.AttackTriggerByRoundNumber == -1)
		{
			return false;
		}

		return true;
	}

	public bool EnableTriggerFromGroup()
	{
		if(this.AttackTriggerByGroup == -1)
		{
			return false;
		}

		return true;
	}

	public bool EnableTriggerFromSight()
	{
		if(this.Sight > 0)
		{
			return true;
		}

		return false;
	}

	public bool EnableTriggerFromHit()
	{
		return this.AttackTriggerByHit;
	}
	#endregion

	#region 觸發狀況
	public bool TriggerFromRound
	{
		get
		{
			return RoundTrigger;
		}
		set
		{
			RoundTrigger = value;
		}
	}
	public bool TriggerFromGroup
	{
		get
		{
			return GroupTrigger;
		}
		set
		{
			GroupTrigger = value;
		}
	}
	public bool TriggerFromSight
	{
		get
		{
			return SightTrigger;
		}
		set
		{
			SightTrigger = value;
		}
	}
	public bool TriggerFromHit
	{
		get
		{
			return HitTrigger;
		}
		set
		{
			HitTrigger = value;
		}
	}

	#endregion

	#region AI指令

	public bool GenerateMoveDestinationEvent()
	{
		// 由字串來找尋目標
		Tile[] Tiles = GridManager.instance.allTiles.ToArray();

		// The first tile whose name equals Destination is used; if no tile matches, the method
		// returns false.
		Tile Dest = null;
		foreach(Tile tile in Tiles)
		{
			if(tile.name == Destination)
			{
				Dest = tile;
				break;
			}
		}

		if(null == Dest)
		{
			return false;
		}

		return GenerateMoveTargetEvent(Dest);
	}

    public bool GenerateMoveTargetEvent(Tile tile)
	{
		if(null == tile)
		{
            return false;
		}

        // The unit already stands on the target, so there is nothing to walk, yet this still
        // counts as success.
        if (tile.unit == Owner)
        {
            CurrentPath.Clear();
            CurrentDestination = null;
            return true;
        }

		// 是否要穿越友軍
		bool CanPassThroughAlly = true;
		
		// Allies may be passed through; occupied end tiles are stripped further down.
		List<Tile> Path = AStar.SearchWalkableTile(Owner, Owner.occupiedTile ,tile ,false ,CanPassThroughAlly);


        if (Path.Count == 0)
        {
            return false;
        }
 
        CurrentPath.Clear();
        CurrentPath.AddRange(Path);
        // The first entry is treated as the starting tile, so range plus one entries are kept:
        // with range 3, a 7-tile path is cut to 4.
        while (CurrentPath.Count > (Owner.GetUnitMovementRange() + 1))
        {
            CurrentPath.RemoveAt(CurrentPath.Count - 1);
        }


        // Unless ZOC is disabled, the path stops at the first step next to a ZOC enemy and keeps
        // that step: if entry 2 is flagged, entries from 3 on are dropped.
        if (!Owner.IsDisableZOC())
        {
            for (int i = 1; i < CurrentPath.Count; ++i)
            {
                if (CurrentPath[i].IsZOCEnemyInNeighbour(Owner))
                {
                    CurrentPath.RemoveRange(i + 1, CurrentPath.Count - (i + 1));
                    break;
                }
            }
        }

        // Backs off from the end until the last tile is empty, so the unit never stops on an
        // occupied tile.
        if (CurrentPath.Count > 0)
        {
            Tile targetTile = null;
            do
            {
                targetTile = CurrentPath[CurrentPath.Count - 1];
                if (null != targetTile.unit)
                {
                    CurrentPath.RemoveAt(CurrentPath.Count - 1);
                }
                else
                {
                    break;
                }
            }
            while (CurrentPath.Count > 0);
        }


		// At least one step past the start is needed; otherwise CurrentDestination keeps its
		// previous value and false is returned.
		if(CurrentPath.Count > 1)
		{
			CurrentDestination = CurrentPath[CurrentPath.Count - 1];
		}

		return (CurrentPath.Count > 1);
	}

	public void AddSkillAffect(int GUID, SkillAffect affect)
	{
		AllSkillAffect.Add(affect);
	}

	public SkillAffect getSkillAffect(int index)
	{
		// Out-of-range indices give null instead of throwing.
		if(0 > index)
		{
			return null;
		}

		if(AllSkillAffect.Count > index)
		{
			return AllSkillAffect[index];
		}

		return null;
	}

	public int getSkillAffectCount()
	{
		return AllSkillAffect.Count;
	}

	/// <summary>
	/// Restores settings and runtime state from saved data; arrays are copied element by element so
	/// this unit does not share them with unitData.
	/// </summary>
	public void SetData(UnitData unitData)
	{
		this.Destination = unitData.ai.Destination;
		this.AttackTarget = unitData.ai.AttackTarget;
		this.SupportTarget = unitData.ai.SupportTarget;

		this.AttackTriggerBySight = unitData.ai.AttackTriggerBySight;
		this.AttackTriggerByRoundNumber = unitData.ai.AttackTriggerByRoundNumber;
		this.AttackTriggerByGroup = unitData.ai.AttackTriggerByGroup;
		this.AttackTriggerByHit = unitData.ai.AttackTriggerByHit;


		this.HowManyHPToCure = unitData.ai.HowManyHPToCure;
		this.Type = unitData.ai.Type;

		this.UsingSkillCooldown = new int[unitData.ai.UsingSkillCooldown.Length];
		for(int i=0;i<this.UsingSkillCooldown.Length;++i)
		{
			this.UsingSkillCooldown[i] = unitData.ai.UsingSkillCooldown[i];
		}
		
		this.UsingCooldown = new int[unitData.ai.UsingCooldown.Length];
		for(int i=0;i<this.UsingCooldown.Length;++i)
		{
			this.UsingCooldown[i] = unitData.ai.UsingCooldown[i];
		}

		this.GroupTrigger = unitData.ai.GroupTrigger;
		this.RoundTrigger = unitData.ai.RoundTrigger;
		this.HitTrigger = unitData.ai.HitTrigger;
		this.SightTrigger = unitData.ai.SightTrigger;
		this.Sight = unitData.ai.Sight;
	}

	/// <summary>
	/// True if the tile lies in the affected area of any recorded skill effect.
	/// </summary>
	public bool TileInSkillAffect(Tile occupiedTile)
	{
		foreach(SkillAffect affect in AllSkillAffect)
		{
			foreach(Tile AffectTile in affect.AffectTile)
			{
				if(AffectTile == occupiedTile)
				{
					return true;
				}
			}
		}

		return false;
	}
	#endregion
}
