/*
 * Holds a unit's skills and works out, on the tile grid, where a chosen skill can reach and which
 * tiles it affects. Selecting a skill with SetSkill or SetSkillByIndex fills the reachable tile
 * list, and SetDestinationTile then fills the affected tile list. ActiveSkill, CastSkill and
 * onAttack read both lists; onAttack charges the cost unless it is a counterattack, runs the
 * type's logic and clears the selection. Reach and area come from collider templates, kept in a
 * static pool shared by all instances, whose boxes are raycast down onto walkable tiles and then
 * filtered by a line-of-sight raycast. Chained follow-up skills run recursively on fresh skill
 * objects, while the outer selection is saved and restored.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(BuffSystem))]
public class SkillSystem : MonoBehaviour
{
    /// <summary>
    /// Skills in load order: the army's skill list first, then the role skill. The indexes used by
    /// GetSkillByIndex and SetData follow this order.
    /// </summary>
    private List<SkillState> SkillPool = new List<SkillState>();
    private UnitTB Owner;
    /// <summary>
    /// One shared skill-logic object per skill type, built in Start. onAttack, ShowDamage,
    /// CheckSkillMiss and GetSkillAVE dispatch through it.
    /// </summary>
    private Dictionary<_SkillType, BaseSkill> skillFactory = new Dictionary<_SkillType, BaseSkill>();
    /// <summary>
    /// Static, so every SkillSystem reuses the same template object for a resource name.
    /// ClearCollider only empties the map.
    /// </summary>
    private static Dictionary<string, GameObject> ColliderPool = new Dictionary<string, GameObject>();
    private Tile DestinationTile;
    private SkillState currentSkill;
    /// <summary>
    /// Tiles the current skill can be aimed at, measured from the root tile given at selection. It
    /// is null until a skill is selected.
    /// </summary>
    private List<Tile> Distance;
    /// <summary>
    /// Tiles the current skill affects around the chosen destination. It is null until
    /// SetDestinationTile runs.
    /// </summary>
    private List<Tile> Range;
    /// <summary>
    /// Set only for line-shaped areas: the mean of the template's transforms after rotation,
    /// shifted to the source tile. RangeRotation then faces back along the line.
    /// </summary>
    public Vector3 RangeCenter;
    public bool UsingRangeCenter = false;
    public Quaternion RangeRotation;
    private BuffSystem BuffSys;
    /// <summary>
    /// Keyed by the two tile names joined together; emptied whenever a skill is selected.
    /// </summary>
    private Dictionary<string, bool> ObstacleCache = new Dictionary<string, bool>();

    public SkillState CurrentSkill
    {
        get { return currentSkill; }
        private set { currentSkill = value; }
    }

    public static void ClearCollider()
    {
        if (null != ColliderPool)
        {
            ColliderPool.Clear();
        }
    }

    /// <summary>
    /// Dispatches to the factory entry for the skill's type. A type missing from skillFactory
    /// throws KeyNotFoundException, so Start must have run first.
    /// </summary>
    public float GetSkillAVE(SkillState state, UnitTB Target){
		return skillFactory[state.dbf.skillType].GetAVE(Owner,Target,state.dbf);
	}


	
    public int SkillCount()
    {
        return SkillPool.Count;
    }

    public SkillState GetSkillByIndex(int index)
    {
        // Negative indexes and indexes past the end yield null instead of throwing.
        if (SkillPool.Count <= index || 0 > index) { return null; }

        return SkillPool[index];
    }

    public SkillState GetSkillByGUID(int GUID)
    {
        // Linear scan; if two skills share a GUID, the first in pool order wins.
        foreach (SkillState state in SkillPool)
        {
            if (state.dbf.GUID == GUID)
            {
                return state;
            }
        }

        return null;
    }

    public bool SetSkillByIndex(int index, bool ignoreMPAndCooldown)
    {
        SkillState state = GetSkillByIndex(index);

        if (null == state) { return false; }

        // Bypasses the MP and availability check that SetSkill applies, and always measures from
        // the owner's current tile.
        if (ignoreMPAndCooldown)
        {
            ObstacleCache.Clear();
            Distance = null;
            CurrentSkill = state;
            DetectAttackDistance(CurrentSkill.dbf, Owner.occupiedTile, out Distance);
            return true;
        }

        return SetSkill(state.dbf.GUID);
    }

    public bool SetSkill(int GUID)
    {
        return SetSkill(GUID, Owner.occupiedTile);
    }

    public bool SetSkill(int GUID, Tile root)
    {
        bool result = false;
        SkillState state = GetSkillByGUID(GUID);
        if (null == state) { return false; }
        // The selection only changes when IsAvailable succeeds with the owner's current MP. On
        // failure the previous skill, Distance and cache stay as they were.
        if (state.IsAvailable(Owner.ability.MP) == _AbilityStatus.Success)
        {
            CurrentSkill = state;
            result = true;
            Distance = null;
            ObstacleCache.Clear();
            // root lets callers measure reach from a tile other than the one the owner stands on.
            DetectAttackDistance(CurrentSkill.dbf, root, out Distance);
        }
        return result;
    }

    /// <summary>
    /// Leaves DestinationTile and the obstacle cache untouched; the next successful selection
    /// clears the cache.
    /// </summary>
    public void ClearSkill()
    {
        CurrentSkill = null;
        if (null != Distance) { Distance.Clear(); }
        Distance = null;
        if (null != Range) { Range.Clear(); }
        Range = null;
    }

    /// <summary>
    /// Checks, in order, that a skill is selected and affordable, that its reach is computed, and
    /// that the tile is reachable and a valid select target. At least one Range tile must also be a
    /// valid hit target, so Range must already be built by SetDestinationTile.
    /// </summary>
    public bool ActiveSkill(Tile tile)
    {
        if (null == CurrentSkill)
        {
            return false;
        }

        if (CurrentSkill.IsAvailable(Owner.ability.MP) != _AbilityStatus.Success)
        {
            return false;
        }

        if (null == Distance)
        {
            return false;
        }

        int index = Distance.IndexOf(tile);

        if (-1 < index)
        {
            if (!CurrentSkill.isValidSelectTarget(tile, Owner))
            {
                return false;
            }

            if ((0 < Range.Count))
            {
                foreach (Tile t in Range)
                {
                    if (CurrentSkill.isValidHitTarget(t, Owner))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private bool DetectObstacle(Tile SourceTile, Tile TargetTile)
    {
        string key = SourceTile.name + TargetTile.name;
        bool result = false;
        // A stored answer for this source and target pair is returned without casting rays.
        if (ObstacleCache.TryGetValue(key, out result))
        {
            return result;
        }
        Vector3 source = SourceTile.transform.position;
        Vector3 destination = TargetTile.transform.position;
        // The ray starts 2 units above the source and runs parallel to the source-target line for
        // its full length, so it ends 2 units above the target.
        Vector3 start = source + new Vector3(0,2,0);
        Vector3 end = destination - source;
        // Only colliders on the layers in this mask are reported.
        RaycastHit[] hits = Physics.RaycastAll(start, end, end.magnitude, 114692);

        for (int i = 0; i < hits.Length; i++)
        {

            // A hit with no UnitTB on it or its parents blocks the line. Hits on the source's or
            // target's own unit are passed over, and any other unit blocks.
            UnitTB singleUnit = FindUnitTB(hits[i].collider.transform);

            if (null == singleUnit)
            {
                result = true;
                break;
            }
            if(TargetTile.unit == singleUnit || SourceTile.unit == singleUnit)
            {
                continue;
            }
            else
            {
                result = true;
                break;
            }
        }
        return result;
    }

    private UnitTB FindUnitTB(Transform child)
    {
        // Walks from the hit transform up through its parents and returns the first UnitTB found,
        // or null once past the root.
        for (Transform t = child; null != t; t = t.transform.parent) {
		    UnitTB tb = t.GetComponent<UnitTB>();
		    if (null != tb) {
			    return tb;
		    }		
	    }
        return null;
    }
    /// <summary>
    /// Stage-wide skills take every walkable tile on the grid; otherwise the pooled template named
    /// by AttackDistance is centred on the source tile and sampled. Unless obstacle detection is
    /// disabled, tiles with a blocked line from the source are dropped.
    /// </summary>
    public void DetectAttackDistance(SkillDBF dbf, Tile SourceTile, out List<Tile> distance)
    {
        List<Tile> OutTiles = new List<Tile>();
        distance = new List<Tile>();

        if (dbf.IsStageDistance())
        {
            Tile[] tiles = UnitTB.stageSystem.gridManager.allTiles.ToArray();
            for(int i = 0; i < tiles.Length; i++)
            {
                if (tiles[i].walkable) { OutTiles.Add(tiles[i]); }
            }
        }
        else
        {
            GameObject collider;
            if (!ColliderPool.TryGetValue(dbf.AttackDistance, out collider))
            {
                collider = ResourceManager.Instance.GetFightObject(dbf.AttackDistance, true);
                ColliderPool.Add(dbf.AttackDistance, collider);
            }
            // The template is active only while it is sampled, then hidden again.
            collider.SetActive(true);
            bool result = DetectTileByCollider(SourceTile.transform.position, collider, OutTiles);
            collider.SetActive(false);
        }

        if (!dbf.IsDisableDetectObstacle())
        {
            foreach (Tile tile in OutTiles)
            {
                if (!DetectObstacle(SourceTile, tile))
                {
                    distance.Add(tile);
                }
            }
        }
        else
        {
            distance.AddRange(OutTiles);
        }
    }

    private void DetectAttackRange(Tile SourceTile, Tile TargetTile)
    {
        Range = new List<Tile>();
        DetectAttackRange(CurrentSkill.dbf, SourceTile, TargetTile, Distance, Range);
    }

    private void DetectAttackRange(SkillDBF dbf, Tile SourceTile, Tile TargetTile, List<Tile> distance, List<Tile> OutRange)
    {
        // Cleared first so that a non-line area does not keep a centre from an earlier line skill.
        UsingRangeCenter = false;
        List<Tile> OutTiles = new List<Tile>();
        if (dbf.IsAllRange())
        {
            // All-range skills affect every reachable tile instead of sampling a template.
            OutTiles.AddRange(distance);
        }
        else
        {
            GameObject collider;
            if (!ColliderPool.TryGetValue(dbf.EffectRange, out collider))
            {
                collider = ResourceManager.Instance.GetFightObject(dbf.EffectRange, true);
                ColliderPool.Add(dbf.EffectRange, collider);
            }
            collider.SetActive(true);
            Vector3 position = TargetTile.transform.position;
            if (dbf.targetArea == _TargetArea.Line)
            {
                Vector3 origin = SourceTile.transform.position - TargetTile.transform.position;
                int interval = 90;
                float angle = 0;
                // The direction picks one of four facings: the angle from Utility.VectorToAngle is
                // shifted by 45, wrapped below 360 and floored to a multiple of 90. For example,
                // 100 becomes 145, then 90, giving a Y rotation of 0; 320 becomes 5, then 0,
                // giving 90.
                Vector2 temp = new Vector2(TargetTile.transform.position.x - SourceTile.transform.position.x, TargetTile.transform.position.z - SourceTile.transform.position.z);
                angle = (Utility.VectorToAngle(temp)+45) % 360;
                angle = (int)(angle / interval) * interval;
                float angleY = 0;
                switch ( (int)angle ) {
				case 0:
					angleY = 90;
					break;
				case 90:
					angleY = 0;
					break;
				case 180:
					angleY = 270;
					break;
				case 270:
					angleY = 180;
					break;
			    }
                collider.transform.rotation = Quaternion.Euler(0, angleY, 0); 
                // Line areas are anchored on the source tile, not the target, and extend in the
                // chosen facing.
                position = SourceTile.transform.position;
                Transform[] tf = collider.GetComponentsInChildren<Transform>();
                RangeCenter = Vector3.zero;

                //重新計算線性中心點
                collider.transform.position = Vector3.zero;
                foreach(Transform t in tf)
                {
                    RangeCenter += t.position;
                }
                RangeCenter /= tf.Length;
                RangeCenter += position;
                // Faces the opposite way to the template, 180 degrees past angleY.
                RangeRotation = Quaternion.Euler(0, 180+angleY, 0);
                UsingRangeCenter = true;
            }
            bool result = DetectTileByCollider(position, collider, OutTiles);
            collider.SetActive(false);
        }

        // Line of sight is checked from the source tile, not the destination, for every affected
        // tile.
        if (!dbf.IsDisableDetectObstacle())
        {
            foreach (Tile tile in OutTiles)
            {
                if (!DetectObstacle(SourceTile, tile))
                {
                    OutRange.Add(tile);
                }
            }
        }
        else
        {
            OutRange.AddRange(OutTiles);
        }
    }

    /// <summary>
    /// Samples the same box tops as DetectTileByCollider, but asks the static GetTile delegate for
    /// the tile at each point instead of raycasting. It adds nothing when the delegate is unset or
    /// returns null.
    /// </summary>
    private bool DetectTileByCollider2(Vector3 position, GameObject collider, List<Tile> hitTiles)
    {
        bool result = false;
        if (null != collider)
        {
            collider.transform.position = position;
            foreach (BoxCollider bc in collider.GetComponentsInChildren<BoxCollider>())
            {
                bc.enabled = false;
                Vector3 origin = bc.transform.position + new Vector3(0, (bc.transform.localScale.y * (bc.size.y / 2.0f)), 0);
                if (null != GetTile)
                {
                    Tile hitTile = GetTile(origin);
                    if (null != hitTile)
                    {
                        hitTiles.Add(hitTile);
                        result = true;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Places the template at position and, for each BoxCollider under it, casts a ray down from
    /// the box top for the box's full height, adding the first walkable Tile hit. For example, a
    /// box with scale y 2 and size y 1 starts 1 unit above its centre and reaches 1 unit below.
    /// Returns whether any tile was found.
    /// </summary>
    private bool DetectTileByCollider(Vector3 position, GameObject collider, List<Tile> hitTiles)
    {
        bool result = false;
        if (null != collider)
        {
            collider.transform.position = position;
            BoxCollider[] bcArray = collider.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider bc in bcArray)
            {
                // Disabling the box keeps the downward ray from hitting the template itself.
                bc.enabled = false;
                Vector3 origin = bc.transform.position + new Vector3(0, (bc.transform.localScale.y * (bc.size.y / 2.0f)), 0);
                RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.down, (bc.transform.localScale.y * (bc.size.y)));
                foreach (RaycastHit hit in hits)
                {
                    Tile tile = hit.collider.GetComponent<Tile>();

                    if (null != tile && tile.walkable)
                    {
                        hitTiles.Add(tile);
                        result = true;
                        break;
                    }
                }
            }
        }
        return result;
    }

    public bool SetDestinationTile(Tile tile)
    {
        return SetDestinationTile(Owner.occupiedTile, tile);
    }

    public bool SetDestinationTile(Tile sourceTile, Tile tile)
    {
        // A null tile sets the area to an empty list and counts as success, so CastSkill then
        // reports false.
        if (null == tile)
        {
            Range = new List<Tile>();
            return true;
        }
        if (null == CurrentSkill)
        {
            return false;
        }

        if (null == Distance)
        {
            return false;
        }

        // Only tiles in the computed reach are accepted; on failure DestinationTile keeps its
        // previous value.
        int index = Distance.IndexOf(tile);


        if (-1 == index)
        {
            return false;
        }

        DestinationTile = tile;

        DetectAttackRange(sourceTile, tile);

        return true;
    }

    public Tile GetDestinationTile()
    {
        return this.DestinationTile;
    }

    /// <summary>
    /// True only once a destination has produced a non-empty area.
    /// </summary>
    public bool CastSkill()
    {
        if (null == Range)
        {
            return false;
        }
        return 0 < Range.Count;
    }

    /// <summary>
    /// Returns a copy, so callers can change the list without touching Distance. On false the
    /// output is an empty list, not null.
    /// </summary>
    public bool GetDistance(out List<Tile> outputDistance)
    {
        outputDistance = new List<Tile>();
        if (null != Distance)
        {
            outputDistance.AddRange(Distance.ToArray());
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Copies Range in the same way as GetDistance, with an empty list on false.
    /// </summary>
    public bool GetRange(out List<Tile> outputRange)
    {
        outputRange = new List<Tile>();
        
        if (null != Range)
        {
            outputRange.AddRange(Range.ToArray());
            return true;
        }
        else
        {
            return false;
        }
        
    }

    /// <summary>
    /// Requires a selected skill, because it reads CurrentSkill.dbf directly.
    /// </summary>
    public List<Tile> GetRealRange()
    {
        return GetRealRange(CurrentSkill.dbf, Range);
    }

    /// <summary>
    /// Keeps, in order, the tiles of range that currentSkill accepts as hit targets. The filter
    /// reads the current selection field.
    /// </summary>
    public List<Tile> GetRealRange(SkillDBF skill, List<Tile> range)
    {
        List<Tile> result = new List<Tile>();
        Tile[] tile_array = range.ToArray();
        foreach (Tile tile in tile_array)
        {
            if (currentSkill.isValidHitTarget(tile, Owner))
            {
                result.Add(tile);
            }
        }
        return result;
    }

    private void AddSkillState(int iD)
    {
        // IDs with no SkillDB entry are skipped silently, so the pool can be shorter than the ID
        // lists.
        SkillDBF dbf = GameDataDB.SkillDB.GetData(iD);
        if (dbf != null)
        {
            SkillPool.Add(new SkillState(dbf));
        }
    }

    private void InitializeSkillPool(int roleGUID, int armyGUID)
    {
        //加入角色技能
        RoleDBF roleDBF = GameDataDB.RoleDB.GetData(roleGUID);
        ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(armyGUID);
        // Army skills are added before the role skill, which fixes the pool order.
        int[] ArmySkillList = armyDBF.GetArmyAbilityDBF().SkillList;
        foreach (int newSkill in ArmySkillList)
        {
            AddSkillState(newSkill);
        }
        AddSkillState(roleDBF.RoleSkill);
    }

    public void Start()
    {
        // The guard makes Start run only once per component; a second run would re-add factory
        // keys, and Dictionary.Add would throw.
        if (null != Owner) { return; }

        Owner = GetComponent<UnitTB>();

        // Without a UnitTB, the pool and the factory stay empty.
        if (null == Owner) { return; }

        InitializeSkillPool(Owner.ability.Role.roleGUID, Owner.ability.Role.armyGUID);

        // One entry for each type that CloneSkill also builds.
        skillFactory.Add(_SkillType.Damage, new DamageSkill(Owner,this));

        skillFactory.Add(_SkillType.Heal, new HealSkill(Owner,this));

        skillFactory.Add(_SkillType.RegainMP, new RegainMPSkill(Owner,this));

        skillFactory.Add(_SkillType.Destroy, new DestroySkill(Owner,this));

        skillFactory.Add(_SkillType.Unlock, new UnlockSkill(Owner,this));

        skillFactory.Add(_SkillType.Purge, new PurgeSkill(Owner,this));

        skillFactory.Add(_SkillType.Summon, new SummonSkill(Owner, this));

        skillFactory.Add(_SkillType.Alchemy, new AlchemySkill(Owner,this));

        skillFactory.Add(_SkillType.Rob, new RobSkill(Owner,this));

        skillFactory.Add(_SkillType.Buff, new BuffSkill(Owner,this));

        skillFactory.Add(_SkillType.Debuff, new DebuffSkill(Owner,this));

        skillFactory.Add(_SkillType.Move, new MoveSkill(Owner,this));

        BuffSys = GetComponent<BuffSystem>();
    }

    /// <summary>
    /// Uses the current skill, DestinationTile and the filtered area from GetRealRange.
    /// </summary>
    public void getRealRangeAndDestination(out GameObject destination, out List<GameObject> range)
    {
        getRealRangeAndDestination(CurrentSkill.dbf, DestinationTile, GetRealRange(), out destination, out range);
    }

    public void getRealRangeAndDestination(SkillDBF skill, Tile dest, List<Tile> tiles, out GameObject destination, out List<GameObject> range)
    {
        range = new List<GameObject>();
        destination = null;
        // Unit-target skills add each tile's unit GameObject once, even if several tiles point at
        // the same unit. Tile targets add every tile, and EmptyTile keeps only tiles without a
        // unit. Other target types leave destination null and range empty.
        switch (skill.TargetType())
        {
            case _AbilityTargetType.AllUnits:
            case _AbilityTargetType.Friendly:
            case _AbilityTargetType.Hostile:
                // destination is the unit standing on DestinationTile, or null if the tile is
                // empty.
                if (null != DestinationTile.unit)
                {
                    destination = DestinationTile.unit.gameObject;
                }
                foreach (Tile tile in tiles)
                {
                    if (!range.Contains(tile.unit.gameObject))
                    {
                        range.Add(tile.unit.gameObject);
                    }
                }
                break;
            case _AbilityTargetType.Tile:
                destination = this.DestinationTile.gameObject;
                foreach (Tile tile in tiles)
                {
                    range.Add(tile.gameObject);
                }
                break;
            case _AbilityTargetType.EmptyTile:
                destination = this.DestinationTile.gameObject;
                foreach (Tile tile in tiles)
                {
                    if (tile.isNoUnit())
                    {
                        range.Add(tile.gameObject);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Heal, RegainMP, Purge, Buff and Move map to heal_easy; every other type, listed or not, maps
    /// to attack_easy.
    /// </summary>
    private string ConvertSkipActName(SkillDBF dbf)
    {
        switch (dbf.skillType)
        {
            case _SkillType.Heal: return "heal_easy";
            case _SkillType.RegainMP: return "heal_easy";
            case _SkillType.Purge: return "heal_easy";
            case _SkillType.Buff: return "heal_easy";
            case _SkillType.Move: return "heal_easy";

            case _SkillType.Damage: return "attack_easy";
            case _SkillType.Destroy: return "attack_easy";
            case _SkillType.Unlock: return "attack_easy";
            case _SkillType.Summon: return "attack_easy";
            case _SkillType.Alchemy: return "attack_easy";
            case _SkillType.Rob: return "attack_easy";
            case _SkillType.Debuff: return "attack_easy";
        }

        return "attack_easy";
    }

    /// <summary>
    /// Coroutine for one attack; counterattacks skip paying MP, the attack count and the cooldown.
    /// Targets are gathered and the type's logic calculated before the animation is pushed. It then
    /// waits a frame, the returned animation time and another frame before clearing, so
    /// CurrentSkill stays set while the animation plays.
    /// </summary>
    public IEnumerator onAttack(bool skipActing, bool CounterAttack)
    {
        if (!CounterAttack) { DoSkillCost(); }
        GameObject destination = null;
        List<GameObject> goList = new List<GameObject>();
        getRealRangeAndDestination(out destination, out goList);
        skillFactory[CurrentSkill.dbf.skillType].Calculate();
        float waitTime = 0;
        // skipActing replaces the skill's own motion with the generic name from
        // ConvertSkipActName.
        if (skipActing)
        {
            string NewActName = ConvertSkipActName(CurrentSkill.dbf);
            waitTime = Owner.pushAttackState(NewActName, destination, goList);
        }
        else
        {
            waitTime = Owner.pushAttackState(CurrentSkill.dbf.MotionAttackID, destination, goList);
        }
        yield return null;
        yield return new WaitForSeconds(waitTime);
        yield return null;

        this.ClearSkill();
    }

    public void OnNewRound(int roundCounter)
    {
        // Each round sets the attack count back to exactly one, whatever was left over.
        Owner.attackRemain = 1; //reset
        foreach (SkillState skill in this.SkillPool)
        {
            // A cooldown only ticks down while isCooldown reports that it is running.
            if (skill.isCooldown())
            {
                skill.cooldown--;
            }
        }
        if (null != BuffSys) { BuffSys.OnNewRound(roundCounter); }
    }

    /// <summary>
    /// Sets the cooldown to the full dbf value; after that, each OnNewRound lowers it by one while
    /// isCooldown holds.
    /// </summary>
    private void DoSkillCost()
    {
        Owner.AddMP(-CurrentSkill.dbf.cost, false);
        Owner.attackRemain--;
        CurrentSkill.cooldown = CurrentSkill.dbf.Cooldown;
    }

    private void NotifyMiss()
    {
        Owner.pushMissState();
        MusicControlSystem.PlaySound("a001_b_005", 1);
    }

    private void NotifyHit(string HitAct)
    {
        Debug.Log("NotifyHit");
        // A destroyed owner gets no hit reaction.
        if (!Owner.IsDestroyed()) { Owner.pushHitState(HitAct); }
    }

    private void NotifySoundTrigger(string soundName) {
        Debug.Log("NotifySoundTrigger");
        MusicControlSystem.PlaySound(soundName, 1);
    }

    private void ShowDamage(GameObject Target)
    {
        Debug.Log("顯示Damage");
        // Has no effect without a selected skill or without a factory entry for its type.
        if (null == this.CurrentSkill) { return; }
        if (skillFactory.ContainsKey(CurrentSkill.dbf.skillType))
        {
            skillFactory[CurrentSkill.dbf.skillType].Implement(Target);
        }
    }

    /// <summary>
    /// Static lookup from a world position to a tile, shared by all instances.
    /// DetectTileByCollider2 adds no tiles while it is null.
    /// </summary>
    public delegate Tile GetTileHandler(Vector3 Position);
    public static GetTileHandler GetTile;
    /// <summary>
    /// Runs the chain of follow-up skills on the target, then restores CurrentSkill and
    /// DestinationTile so the outer attack can still read them. Target may be a Tile or a unit; for
    /// a unit, its occupied tile is used.
    /// </summary>
    private void NextSkill(GameObject Target)
    {
        SkillState current = CurrentSkill;
        Tile destination = DestinationTile;
        SkillDBF skill = GameDataDB.SkillDB.GetData(CurrentSkill.dbf.NextSkill);
        UnitTB unit = Target.GetComponent<UnitTB>();
        Tile tile = Target.GetComponent<Tile>();
        if (null == tile) { tile = unit.occupiedTile; }
        this.DoNextSkill(unit, tile, skill);
        CurrentSkill = current;
        DestinationTile = destination;
    }

    /// <summary>
    /// One chain step: it aims at the owner's tile for Self skills and at tile otherwise, and
    /// recomputes reach and area from the owner's tile into local lists, leaving Distance and Range
    /// alone. It then applies a fresh skill object to each target and recurses with the next linked
    /// skill at every target. A null skill ends the chain.
    /// </summary>
    private void DoNextSkill(UnitTB unit, Tile tile, SkillDBF skill)
    {
        if (null != skill)
        {
            if(skill.targetArea == _TargetArea.Self)
            {
                this.DestinationTile = Owner.occupiedTile;
            }
            else
            {
                this.DestinationTile = tile;
            }
            //建立技能
            BaseSkill baseSkill = CloneSkill(skill.skillType);
            //建立技能 End
            //新增新的Current
            CurrentSkill = new SkillState(skill);

            // Reset Distance & Range
            GameObject Destination = null;
            List<GameObject> Range = new List<GameObject>();

            List<Tile> TempDistance = new List<Tile>();
            DetectAttackDistance(skill, this.Owner.occupiedTile, out TempDistance);
            List<Tile> TempRange = new List<Tile>();
            // For line areas this still overwrites RangeCenter, RangeRotation and
            // UsingRangeCenter.
            DetectAttackRange(skill, this.Owner.occupiedTile, this.DestinationTile, TempDistance, TempRange);
            List<Tile> FinalRange = GetRealRange(skill, TempRange);
            //reset done

            // Prepare Destination & Range
            getRealRangeAndDestination(skill, this.DestinationTile, FinalRange, out Destination, out Range);

            // Calculate
            baseSkill.CalculateAndCheck(skill, Destination, Range);

            foreach (GameObject target in Range)
            {
                baseSkill.Implement(target);
            }

            // Loop
            SkillDBF nextSkill = skill = GameDataDB.SkillDB.GetData(skill.NextSkill);

            foreach (GameObject target in Range)
            {
                UnitTB nextUnit = target.GetComponent<UnitTB>();
                Tile nextTile = target.GetComponent<Tile>();
                if (null == nextTile) { nextTile = nextUnit.occupiedTile; }

                this.DoNextSkill(nextUnit, nextTile, nextSkill);
            }
        }

    }

    /// <summary>
    /// False when no skill is selected or its type has no factory entry; otherwise the type's miss
    /// check decides.
    /// </summary>
    public bool CheckSkillMiss(GameObject target)
    {
        if (currentSkill == null) { return false; }
        if (skillFactory.ContainsKey(currentSkill.dbf.skillType))
        {
            BaseSkill baseSkill = skillFactory[currentSkill.dbf.skillType];
            return baseSkill.CheckMiss(target);
        }
        return false;
    }


    /// <summary>
    /// Copies saved cooldowns by pool index. Extra saved values are ignored, and skills beyond the
    /// saved array keep their current cooldown.
    /// </summary>
    public void SetData(UnitData unitData)
    {
        for (int i = 0; i < SkillPool.Count; i++)
        {
            if (unitData.skill.cooldown.Length > i)
            {
                SkillPool[i].cooldown = unitData.skill.cooldown[i];
            }
        }
    }

    public UnitTB GetCaster()
    {
        return this.Owner;
    }

    /// <summary>
    /// Returns a new logic object for the type, or null for any type not listed.
    /// </summary>
    private BaseSkill CloneSkill(_SkillType type)
    {
        switch (type)
        {
            case _SkillType.Damage:
                return new DamageSkill(Owner, this);
            case _SkillType.Heal:
                return new HealSkill(Owner, this);
            case _SkillType.RegainMP:
                return new RegainMPSkill(Owner, this);
            case _SkillType.Destroy:
                return new DestroySkill(Owner, this);
            case _SkillType.Unlock:
                return new UnlockSkill(Owner, this);
            case _SkillType.Purge:
                return new PurgeSkill(Owner, this);
            case _SkillType.Summon:
                return new SummonSkill(Owner, this);
            case _SkillType.Alchemy:
                return new AlchemySkill(Owner, this);
            case _SkillType.Rob:
                return new RobSkill(Owner, this);
            case _SkillType.Buff:
                return new BuffSkill(Owner, this);
            case _SkillType.Debuff:
                return new DebuffSkill(Owner, this);
            case _SkillType.Move:
                return new MoveSkill(Owner, this);
        }
        return null;
    }

	/// <summary>
	/// Pool index of the first skill with this GUID, or -1 if none has it.
	/// </summary>
	public int GetSkillIndex(int skillGUID){
		for (int i = 0; i < SkillPool.Count; i++) {
			if(SkillPool[i].dbf.GUID == skillGUID){
				return i;
			}
		}
		return -1;
	}

}
