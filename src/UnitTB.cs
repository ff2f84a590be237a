/*
 * Represents one unit on a tile grid in a turn-based battle, holding its faction, per-turn move
 * and attack allowances, the tiles it covers and its fog-of-war visibility. Awake caches sibling
 * components and anchor points. Initialize registers the unit once with the shared static
 * stageSystem, whose battle-start, round and phase events OnEnable subscribes to. Move hands off
 * to the MoveRoutine coroutine, which walks an A* path step by step with iTween, nudges blocking
 * units aside through MoveAway, then claims the destination with SetOccupiedTile and raises
 * onMoveDone. SetOccupiedTile raycasts down from the points of a boundary-box model, loaded once,
 * to find every tile the unit covers. Damage flows through AddHP into DestroySelf and the stage's
 * dead event, while AI units swap layers to show or hide themselves when a player unit moves or is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SkillSystem))]
[RequireComponent(typeof(UnitStateManager))]
[RequireComponent(typeof(UnitAnimation))]
public class UnitTB : MonoBehaviour
{
	/// <summary>
	/// Set by ActionCompleted, cleared by ClearAllFlag and read back through IsActionCompleted.
	/// </summary>
	[HideInInspector]
	private bool UnitActionfinished = false;
	/// <summary>
	/// Faction 0 is treated as the player side throughout: it gets the unit layer, skips fog checks
	/// and is the list AI visibility is tested against. Values 1 to 4 only matter through the
	/// relation tables in isEnemy, isFriend and isNeutral and the faction-4 cases in GetBoundaryBox
	/// and FixedUpdate.
	/// </summary>
	public int factionID = 0;
	//attack
	public int attackRangeMin = 1;
	/// <summary>
	/// Initialize clears attacked when both this and attackRangeMin are zero or below.
	/// </summary>
	public int attackRangeMax = 4;
	//形状設定と、アニメーション設定が必要

	//移動アニメーション設定はインスペクタで設定もしくは制御
	//UnitAnimationを、現在の武器や役職を使ってスクリプト使ったほうが便利

    private UnitAnimation unitAnimation;
    
    private SkillSystem skillSystem;
    private BuffSystem buffSystem;
    /// <summary>
    /// Move refuses to run while this is true; ClearAllFlag resets it at the start of each round
    /// after the first.
    /// </summary>
    [HideInInspector]
	public bool moved = false;
	[HideInInspector]
	public bool attacked = false;


    /// <summary>
    /// Built lazily by GetBoundaryBox the first time tiles are claimed and destroyed in OnDisable.
    /// </summary>
    private Transform BoundBox;//permission boundary box

	[HideInInspector]
	public Transform thisT = null;
	[HideInInspector]
    public GameObject thisObj = null;

	/// <summary>
	/// Must be assigned before Initialize and before any tile, HP or fog logic runs, since most
	/// methods dereference it without a null check.
	/// </summary>
	public RoleAbility ability = null;

    /// <summary>
    /// Read only by Initialize; the range reported by GetUnitMovementRange comes from ability.AP
    /// instead.
    /// </summary>
    public int movementRange = 3;//unit can move less than this value tiles per turn
    /// <summary>
    /// ClearAllFlag copies this, clamped at zero, into moveRemain; Move and canMoveable both need
    /// moveRemain above zero.
    /// </summary>
    public int movePerTurn = 1;
    public int moveRemain = 1;

    /// <summary>
    /// ClearAllFlag copies this, clamped at zero, into attackRemain.
    /// </summary>
    public int attackPerTurn = 1;
    public int attackRemain = 1;
    /// <summary>
    /// Compared in AIUnitCheckFogOfWar against the grid distance from this player unit to an AI
    /// unit's tile.
    /// </summary>
    public int sight = 5;//視界

    /// <summary>
    /// Shared by every unit. Initialize calls addUnit on it without a null check, and OnEnable only
    /// subscribes to its events if it is already set when the unit is enabled.
    /// </summary>
    public static StageSystem stageSystem;

    /// <summary>
    /// Tiles currently claimed by this unit; a large unit can cover several. The first entry serves
    /// as its main tile.
    /// </summary>
    private List<Tile> allOccupiedTiles = new List<Tile>();

    /// <summary>
    /// Snapshot of tile and rotation for undoing a move, taken by ActionCompleted and consumed by
    /// restoreLastPosition.
    /// </summary>
    protected UnitPosition lastPosition = null;

  /// <summary>
  /// Per-instance event raised once a walk finishes; the static events below are shared by all
  /// units.
  /// </summary>
  public delegate void MoveDoneHandler(UnitTB unit);
  public event MoveDoneHandler onMoveDone;
  public delegate void ActionCompletedHandler(UnitTB unit);
  public static event ActionCompletedHandler onActionCompletedE;
  public delegate void NewPositionHandler(UnitTB unit);
  /// <summary>
  /// Raised only by a player unit stepping onto a waypoint while fog is on; every enabled unit
  /// listens through OnCheckFogOfWar.
  /// </summary>
  public static event NewPositionHandler onNewPositionE;
  public delegate void UnitDestroyedHandler(UnitTB unit);
  /// <summary>
  /// Raised by DestroySelf before tiles are released; every enabled unit listens through
  /// OnCheckFogOfWar.
  /// </summary>
  public static event UnitDestroyedHandler onUnitDestroyedE;
  public delegate void UnitCreatedHandler(UnitTB unit);
  public static event UnitCreatedHandler onUnitCreatedE;

  private UnitStateManager stateManager;//state manager
  /// <summary>
  /// Used both for walk timing and the sidestep in MoveAway. For example, a 7-unit step takes 7 /
  /// 14 = 0.5 seconds.
  /// </summary>
  private float moveSpeed = 14.0f;//unity unit / second

	/// <summary>
	/// Returned as-is by canSwitch.
	/// </summary>
	public bool switchPlacemnet = false;

	public bool StolenMoney = false;

	[HideInInspector]
	public bool EnabledDeadCount = true;
    
	/// <summary>
	/// Null when the unit covers no tiles, as after SetOccupiedTile(null) on death. OnNewRound,
	/// OnNewPhase and AIUnitCheckFogOfWar use that null to mean off the field.
	/// </summary>
	public Tile occupiedTile
	{
		get
		{
			if (0 < allOccupiedTiles.Count)
			{
				return allOccupiedTiles[0];
			}
			return null;
		}
	}

    /// <summary>
    /// List.ToArray returns a new array, so callers cannot change the claimed-tile list through it.
    /// </summary>
    public Tile[] occupiedTiles
    {
        get
        {
            return allOccupiedTiles.ToArray();
        }
    }

  //===============================================================================
	public void keepLastPosition(Tile tile, Quaternion direction)
	{
		lastPosition = new UnitPosition(tile, direction);
		// If the tile stored in the snapshot is null, the snapshot is dropped, so
		// canRestoreLastPosition and restoreLastPosition see nothing to restore.
		if (null == lastPosition.tile)
		{
			lastPosition = null;
		}
	}
    //===============================================================================
  public void keepLastPosition()
  {
    // Snapshots the current main tile and facing.
    keepLastPosition(occupiedTile, transform.rotation);
  }
    //===============================================================================
  public void restoreLastPosition()
  {
    // Re-claims the saved tiles, restores the facing and snaps to the tile centre, then clears the
    // snapshot so a second call does nothing.
    if (null != lastPosition)
    {
        SetOccupiedTile(lastPosition.tile);
        transform.rotation = lastPosition.rotation;
        transform.position = lastPosition.tile.transform.position;
        lastPosition = null;
    }
  }
    //===============================================================================
  public UnitPosition getLastPosition()
  {
      return lastPosition;
  }
  //===============================================================================
  public void clearLastPosition()
  {
    lastPosition = null;
  }    

public bool canSwitch(){
		return switchPlacemnet;
	}

	/// <summary>
	/// Anchor child transforms found by name in Awake. After Awake, each one falls back to the
	/// unit's own transform when no child has that name, so the getters do not return null.
	/// </summary>
	private Transform Point000;
	private Transform Point003;
	private Transform Point001;
	
	public Transform getPoint000(){ return Point000; }
	public Transform getPoint003(){ return Point003; }
	public Transform getPoint001(){ return Point001; }
	  
  //===============================================================================
  void Awake()
  {
	// Cached here because most other methods read thisT and thisObj directly.
	thisT = transform;
	thisObj = gameObject;

    unitAnimation = thisObj.GetComponent<UnitAnimation>();
    stateManager = GetComponent<UnitStateManager>();
    skillSystem = GetComponent<SkillSystem>();
    buffSystem = GetComponent<BuffSystem>();

    // Lets UnitAnimation call the SkillSystem miss check as a delegate without holding the
    // SkillSystem itself.
    unitAnimation.ChekcSkillMiss = skillSystem.CheckSkillMiss;

		// GetComponentsInChildren includes this object and its active descendants. If several
		// share a name, the last one visited is kept.
		Transform[] ts = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in ts)
		{
			if(t.name == "point000")
			{
				Point000 = t;
			}
			else if(t.name == "point003")
			{
				Point003 = t;
			}
			else if(t.name == "point001")
			{
				Point001 = t;
			}
		}

		if(null == Point000)
		{
			Point000 = transform;
		}
		
		if(null == Point003)
		{
			Point003 = transform;
		}

		if(null == Point001)
		{
			Point001 = transform;
		}
        
  }

  //===============================================================================
    private bool Initialized = false;
  public void Initialize()
  {
	  	// The flag is set before any work is done, so later calls return straight away even though
	  	// OnDisable has removed the unit from the stage.
	  	if(Initialized)
			return;

		Initialized = true;

		// A player unit just gets the unit layer. Other factions start hidden when fog of war is
		// on and shown otherwise, and are left as they are when stageSystem is not set.
		if(0 == this.factionID)//attack role is this faction
			thisObj.layer = LayerManager.GetLayerUnit();
		else if(null != stageSystem)
		{
			if(stageSystem.EnableFogOfWar())
				SetToInvisible();
			else
				SetToVisible();
		}
        // Clears the moved flag for a unit with no movement range.
        if (movementRange <= 0)
        {
            moved = false;
        }
        if (attackRangeMin <= 0 && attackRangeMax <= 0)
        {
            attacked = false;
        }
        //待機中アニメに設定
        stateManager.changeToPreFight();

    // Listeners hear about the unit before the stage adds it to its lists.
    if(null != UnitTB.onUnitCreatedE)
      UnitTB.onUnitCreatedE(this);//notice of creation

    //add to round manager
    stageSystem.addUnit(this);

	// GetAIInfo searches the children on each call, so the lookup runs twice here.
	if(null != GetAIInfo())
	{
	    GetAIInfo().Initialize();
	}
  }
  //===============================================================================
  private void OnEnable()
  {
    //add event
    //ラウンド開始時コールバック登録
    if (null != stageSystem)
    {
      // Paired with the removals in OnDisable so a disabled unit stops reacting to stage events.
      stageSystem.onBattleStart += OnBattleStart;
      stageSystem.onNewRound += OnNewRound;
      stageSystem.onNewPhase += OnNewPhase;
    }
    // Every unit, player or AI, subscribes; OnCheckFogOfWar filters out what does not apply.
    UnitTB.onNewPositionE += OnCheckFogOfWar;
    UnitTB.onUnitDestroyedE += OnCheckFogOfWar;
    if(null != stateManager)
      stateManager.changeToPreFight();
  }
  //===============================================================================
  private void OnDisable()
  {
    if (null != stageSystem)
    {
      stageSystem.onBattleStart -= OnBattleStart;
      stageSystem.onNewRound -= OnNewRound;
      stageSystem.onNewPhase -= OnNewPhase;
      // Disabling also unregisters the unit from the stage. Only Initialize adds it back, and
      // Initialize runs its body just once.
      stageSystem.removeUnit(this);
    }
    UnitTB.onNewPositionE -= OnCheckFogOfWar;
    UnitTB.onUnitDestroyedE -= OnCheckFogOfWar;
	if(null != BoundBox)
	{
		// Destroy is deferred to the end of the frame; afterwards BoundBox compares equal to null
		// under Unity's equality, so GetBoundaryBox would build a new one.
		Destroy(BoundBox.gameObject);
	}
  }
  
    private void OnBattleStart()
	{
		// Gives AI units their first visibility state once the battle begins.
		if(stageSystem.EnableFogOfWar() && 0 != factionID)
		{
			AIUnitCheckFogOfWar();
		}
	}
  
  //===============================================================================
  //new Round event
	public void OnNewRound(int roundCounter)
	{
        // Unity's overloaded equality makes this true for a destroyed component that a stale event
        // subscription still reaches.
        if (null == this)
        {
            return;
        }

		// Dead or off-field units ignore the round entirely, including the AI reset.
		if(!IsDestroyed() && null != occupiedTile)
		{
            //ラウンド開始時AI情報をリセット
            AIInfo ai = GetAIInfo();
            if (null != ai)
            {
                ai.OnNewRound(roundCounter);
            }

            // Round 1 (or lower) only resets the AI. From round 2 onward the unit also restores
            // ability values, advances skills and refreshes its per-turn flags.
            if (1 >= roundCounter)
            {
                return;
            }

            //回復
            ability.restore();

			// Skills advance after ability.restore and before the flags are cleared.
			getSkillSystem().OnNewRound(roundCounter);

            //flag　reset
            ClearAllFlag();
		}
	}
  //===============================================================================
  //new Phase event
	public void OnNewPhase(int currentFactionID)
	{
      //プレフェイズでは破壊ユニットは処理を飛ばす
        if (null == occupiedTile)
        {
            // Units off the field or dead skip phase handling.
            return;
        }
        if (IsDestroyed())
        {
            return;
        }

		// Only units of the faction whose phase is starting reset their AI state.
		if(factionID == currentFactionID)
		{
			//このフェイズのフェイズ開始時のリセットを行う。
            AIInfo ai = GetAIInfo();
            if (null != ai)
            {
                ai.OnNewPhase();
            }
        }
	}
    //===============================================================================
    
    public void ClearAllFlag()
    {
        //初期状態に戻す
        moveRemain = GetMovePerTurn();
        // Refills the per-turn counters from the clamped per-turn values.
        attackRemain = GetAttackPerTurn();

        moved = false;
        attacked = false;

        UnitActionfinished = false;

        // Starts false on a new unit and becomes true here.
        canStopControl = true;

        // A dead unit keeps its die state instead of going back to the pre-fight pose.
        if (!IsDestroyed())
        {
            stateManager.changeToPreFight();
        }
    }
  //===============================================================================
  //now move the character, he ll go throught all the waypoints
  public bool Move(Tile newTile)
  {
	  // Returns false without side effects when the unit has moved already or has no moves left.
	  if(moved)
		  return false;

      //ムーブ残量が足りない場合は移動出来ない
      if (moveRemain <= 0)
      {
          return false;
      }

      int movecnt = AStar.Distance(occupiedTile, newTile);

	  // Only the main tile is released here, and the claimed list is not touched, so occupiedTile
	  // still returns it and it becomes the path origin.
	  occupiedTile.SetUnit(null);

      // Returns true as soon as the walk starts; the walk's end is signalled through onMoveDone.
      StartCoroutine(MoveRoutine(occupiedTile, newTile));

    return true;
  }
  //===============================================================================
  private IEnumerator MoveRoutine(Tile origin, Tile target)
  {
      // The path starts with the origin tile. Each pass drops the front tile and walks to the new
      // front, so for A, B, C the unit steps to B and then to C and stops with one tile left. An
      // empty or one-tile path skips the walk, but the target is still claimed.
      List<Tile> path = AStar.SearchWalkableTile(this, origin, target, true, IsDisableZOC());

    stateManager.changeToMove();

	  // The camera tracks the unit for the whole walk and is released after onMoveDone.
	  CameraControl.instance.FollowTarget(gameObject);

      while(path.Count > 1)
      {
        //auto rotation
        Quaternion wantedRot = Quaternion.LookRotation(path[1].pos - path[0].pos);
      
        // Remove the current tile from the list of way points
        Tile currnetTile = path[0];
        path.RemoveAt(0);
        
        // Compute the remaining distance
        float remainDistance = Vector3.Distance(thisT.position, path[0].pos);
    
        Vector3 lastPosition = new Vector3( thisT.position.x, thisT.position.y, thisT.position.z);

        // Walk time scales with distance, so 3.5 units at speed 14 takes 0.25 seconds.
        float MoveDuration = remainDistance / moveSpeed;
        float RotationDuration = 0.2f;
        
        // If the unit already faces the next step, the turn is skipped.
        if( (wantedRot.eulerAngles - transform.rotation.eulerAngles).magnitude < 0.1f)
        {
        	RotationDuration = 0.0f;
        }
        else
        {
        	iTween.RotateTo( gameObject , wantedRot.eulerAngles , RotationDuration );
        }
        
		// A unit standing on the next waypoint is asked to step aside. It is told the tile the
		// mover came from and the one it heads to next (null on the last step), so it leans away
		// from both.
		if(null != path[0].unit)//下がる
		{
			Tile toTile = null;
			if(1 < path.Count)
				toTile = path[1];
			path[0].unit.StartCoroutine(path[0].unit.MoveAway(currnetTile, toTile));
		}
  
        // Translate to the first waypoint in the list   
        iTween.MoveTo(gameObject, 
        		iTween.Hash("easetype", iTween.EaseType.linear, 
        			"position", path[0].pos,
        			"time", MoveDuration)
        			);
        
        //wait untill animation is finish
        yield return new WaitForSeconds(MoveDuration);

        // Snaps exactly onto the waypoint after the wait, so small tween timing errors do not add
        // up over the path.
        thisT.position = path[0].pos;

	  	//プレイヤー勢力なら表示、AI勢力なら判定
      	if(stageSystem.EnableFogOfWar())
      	{
			// A player unit broadcasts its new position so every AI unit rechecks; an AI unit only
			// rechecks its own visibility.
			if(0 == factionID)
			{
              if (null != UnitTB.onNewPositionE)
                UnitTB.onNewPositionE(this);
			}
			else
			{
        	  //enemy faction check
        	  AIUnitCheckFogOfWar();
			}
		}
      }
      
    // Claims the full footprint at the destination; the return value is not checked.
    SetOccupiedTile(target);

      // Wait 1/4 second after the arrival to the target
      //ピッタリ着く前にifで処理抜けが発生する。数秒待たせないと、攻撃出来ない状態だった。
      yield return new WaitForSeconds(0.25f);
      
      // The short wait before this lets the arrival settle before the unit goes back to the
      // pre-fight state.
      stateManager.changeToPreFight();

    if(null != onMoveDone)
      onMoveDone(this);


	  CameraControl.instance.FollowTarget(null);
  }

    /// <summary>
    /// ClearAllFlag sets this to true; it starts false.
    /// </summary>
    public bool canStopControl = false;
  //===============================================================================
  private IEnumerator MoveAway(Tile fromTile, Tile toTle)
  {
	//get neighbor group

	//get current position
      Tile destTile = null;
	  // Free neighbours go to the front and occupied ones to the back, skipping the mover's
	  // previous and next tiles. Because each free tile is inserted at index 0, the last free
	  // neighbour in neighbour order is chosen. With no candidates the unit leans back toward the
	  // mover's origin.
	  List<Tile> destTiles = new List<Tile>();
	  for(int i = 0; i < occupiedTile.neighbours.Count; i++)
	  {
		  if(occupiedTile.neighbours[i] == fromTile)
			  continue;

		  if(occupiedTile.neighbours[i] == toTle)
			  continue;
		  
		  //空いているならば、優先
		  if(null == occupiedTile.neighbours[i].unit)
		  {
			destTiles.Insert(0, occupiedTile.neighbours[i]);
		  }
		  else
		  {
			destTiles.Add(occupiedTile.neighbours[i]);
		  }
	  }
	  
	  if(0 < destTiles.Count)
	  {
		destTile = destTiles[0];
	  }
	  else
	  {
		destTile = fromTile;
	  }
  
	  // The unit moves only halfway toward the chosen tile and then returns, so it never changes
	  // tiles. For example, from (0,0,0) toward a tile at (2,0,0) it goes to (1,0,0) and back.
	  Vector3 TargetPosition = (thisT.position + destTile.transform.position) / 2.0f;
	  Vector3 SourcePosition = thisT.position;
  
	  float remainDistance = Vector3.Distance(thisT.position, TargetPosition);
	  Vector3 direction = (TargetPosition-thisT.position).normalized;
	  
	  while(true)
	  {
		  float distance = Vector3.Distance(thisT.position, SourcePosition);
		  // Stops once the distance covered reaches the goal or less than 0.1 is left, then snaps.
		  // The Min in the step keeps a single frame from overshooting.
		  if (remainDistance <= distance || 0.1f > (remainDistance - distance))
		  {
			  thisT.position = TargetPosition;
			  break;
		  }
  
		  thisT.Translate(direction * Mathf.Min(moveSpeed * Time.deltaTime, remainDistance - distance), Space.World);
		  yield return null;
	  }

	//ちょっと待機
	yield return new WaitForSeconds(0.1f);

	// The return leg mirrors the outward one, measured from the halfway point.
	remainDistance = Vector3.Distance(thisT.position, SourcePosition);
	direction = (SourcePosition-thisT.position).normalized;
	
	while(true)
	{
		float distance = Vector3.Distance(thisT.position, TargetPosition);
		if (remainDistance <= distance || 0.1f > (remainDistance - distance))
		{
			thisT.position = SourcePosition;
			break;
		}

		thisT.Translate(direction * Mathf.Min(moveSpeed * Time.deltaTime, remainDistance - distance), Space.World);
		yield return null;
	}
  }

    //===============================================================================
    //destroy
    //「now」にtrueの場合、アニメーション終了後に経験値計算して死亡。
    //通常時、HPが0になると死亡予定状態になり、stageSystemにて管理。全滅によるゲームオーバー判定に利用される。
    //stageSystemで、死亡予定を消化し、実際の死亡時にtrueになる。
    public void DestroySelf(bool now, bool afterDieState, bool changState)
  {
    // Raised while the unit still holds its tiles, so listeners can still read its position.
    if(null != onUnitDestroyedE)
      onUnitDestroyedE(this);

	// Releasing all tiles makes occupiedTile null, which the round, phase and fog handlers treat
	// as off the field.
	SetOccupiedTile(null);

	// afterDieState is passed to the state manager as its destroy argument.
	if(changState)
		changeDieState(afterDieState);
	  
    // The GameObject is destroyed here only when now is true and afterDieState is false; otherwise
    // it stays in the scene.
    if(now && !afterDieState)
      Destroy(gameObject);
  }
    //===============================================================================
    public void changeDieAvatar()
    {
        // Needs a UnitInfo on this object, whose first child is replaced by the new avatar.
        UnitInfo ui = gameObject.GetComponent<UnitInfo>();
        if (null != ability)
        {
            RoleDBF roleDbf = ability.Role.getRole();
            if (null != roleDbf)
            {
                ArmyDBF army = ability.Role.getArmy();
                RoleImageDBF roleImage = GameDataDB.RoleImageDB.GetData(roleDbf.RoleImage);
                string tmpBody = roleImage.DieBody;
                string tmpFace = roleImage.DieFace;
                // A missing die body falls back to the army body, and a missing die face to the
                // normal face. If both die entries are empty the avatar is left unchanged, so a
                // die face alone is enough to trigger the swap.
                if (0 == roleImage.DieBody.Length)
                {
                    tmpBody = army.Body;

                }
                if (0 == roleImage.DieFace.Length)
                {
                    tmpFace = roleImage.Face;
                }
                //明示的に顔か体が指定されていない場合は処理停止
                if (0 == roleImage.DieBody.Length && 0 == roleImage.DieFace.Length)
                {
                    return;
                }
                GameObject clonedAvatar = Avatar.GenerateAvatar(tmpBody, tmpFace, roleImage.Hair, army.Parts1, army.Parts2, army.Parts3, roleImage.Parts1, roleImage.Parts2, roleImage.Parts3, string.Empty, string.Empty, army.isAvatar);

                AvatarInfo info = clonedAvatar.GetComponent<AvatarInfo>();
                info.replaceMaterial(string.Empty, string.Empty, roleImage.HairMaterial, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

                //既存のアバターを破棄して新規アバターに置き換え
                GameObject.Destroy(ui.gameObject.transform.GetChild(0).gameObject);
                clonedAvatar.transform.parent = ui.gameObject.transform;
                clonedAvatar.transform.localPosition = Vector3.zero;
                clonedAvatar.transform.localRotation = Quaternion.identity;
            }
        }
    }
  //===============================================================================
  //on different unit change position.
  //check that the new position is within someone sight is we need to display him
  private void OnCheckFogOfWar(UnitTB unit)
  {
  	// Moves by units of this unit's own faction are ignored.
  	if(factionID == unit.factionID)
      return;
    
  	if(stageSystem.EnableFogOfWar())
  	{
  		// Only a player unit moving or being destroyed makes an AI unit recheck its visibility.
  		if(0 == unit.factionID)
  		{
	      //player move, check who need to be checked
	      AIUnitCheckFogOfWar();
  		}
  	}
  }
  //===============================================================================
  //check if we need to be displayed or not
  private void AIUnitCheckFogOfWar()
  {
    // Player units and units off the field keep their current layer.
    if(0 == factionID || null == occupiedTile)//if player unit, or dead (off the field), no check
      return;
      
    List<UnitTB> playerUnit = stageSystem.getFaction(0).allUnitList;
    bool showUnit = false;
    for (int count = 0; count < playerUnit.Count; count++)
    {
      UnitTB unit = playerUnit[count];
      // Dead player units cannot reveal anything.
      if (unit.ability.HP > 0)
      {
          int distance = GridManager.Distance(unit.occupiedTile, this.occupiedTile);

          // Visible when any living player unit has line of sight and is within its own sight.
          // With sight 5, a distance of 5 reveals the unit and 6 does not.
          showUnit = GridManager.IsInLOS(unit.thisT.position, this.occupiedTile.pos) &&
              distance <= unit.sight;

          if (showUnit)
          {
              break;
          }
      }
    }

    if (showUnit)
        SetToVisible();
    else
        SetToInvisible();

  }
    //===============================================================================
    public void SetToVisible()
    {
        if (0 == factionID)
        {
            // The layer change and the recursive relayer run only when the root's layer differs.
            // Children are assumed to match the root, so this does nothing if the root already has
            // the target layer.
            if (thisObj.layer != LayerManager.GetLayerUnit())
            {
                thisObj.layer = LayerManager.GetLayerUnit();
                Utility.SetLayerRecursively(thisT, LayerManager.GetLayerUnit());
            }
        }
        else
        {
            if (thisObj.layer != LayerManager.GetLayerUnitAI())
            {
                thisObj.layer = LayerManager.GetLayerUnitAI();
                Utility.SetLayerRecursively(thisT, LayerManager.GetLayerUnitAI());
            }
        }
    }
    //===============================================================================
    public void SetToInvisible()
    {
        // Every faction, player included, uses the AI-invisible layer here.
        if (thisObj.layer != LayerManager.GetLayerUnitAIInvisible())
        {
            thisObj.layer = LayerManager.GetLayerUnitAIInvisible();
            Utility.SetLayerRecursively(thisT, LayerManager.GetLayerUnitAIInvisible());
        }
    }
    //===============================================================================
    public bool IsVisibleToPlayer()
    {
        if (0 == factionID)
            return true;
        // Any layer other than the visible AI layer, such as the invisible one, counts as hidden
        // for non-player units.
        if (thisObj.layer == LayerManager.GetLayerUnitAI())
            return true;

        return false;
    }
    //===============================================================================
    //output the unit movement
    public int GetUnitMovementRange()
    {
        // Negative AP is reported as 0.
        return (Mathf.Max(0, ability.AP));
    }

    public int GetMovePerTurn()
    {
        return (Mathf.Max(0, movePerTurn));
    }

    public int GetAttackPerTurn()
    {
        return (Mathf.Max(0, attackPerTurn));
    }

    //===============================================================================
    public bool IsDestroyed()
    {
    	// Reads HP directly, so a unit at 0 HP counts as destroyed before any death animation
    	// ends.
    	return ability.HP <= 0 ? true : false;
    }
    
    //===============================================================================
    public void HideThisUnit()
    {
        // Hides the unit by turning off its renderers, apart from the layer-based fog; inactive
        // children are not included in the search.
        Renderer[] renders = this.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renders)
        {
            r.enabled = false;
        }

    }

    public void ShowThisUnit()
    {
        Renderer[] renders = this.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renders)
        {
            r.enabled = true;
        }

    }
    
    //===============================================================================
    public void ActionCompleted()
    {
        //keep where we will be saved between rounds
        keepLastPosition();

		// The snapshot is taken first so restoreLastPosition can bring the unit back to where it
		// finished this action.
		UnitActionfinished = true;
		
		stateManager.changeToStand();
		
    	if(null != onActionCompletedE)
			onActionCompletedE(this);
    }
    //===============================================================================
    public bool IsActionCompleted()
    {
    	return UnitActionfinished;
    }
    //===============================================================================
    public bool isEnemy(UnitTB targetUnit)
    {
    	// The pairs (own faction, target faction) that return true are (0,2), (1,2), (2,0), (2,1)
    	// and (0,4). The table is not symmetric: faction 4 targeting faction 0 returns false.
    	if(targetUnit.factionID == 2)//target unit is neutral
    	{
    		if(factionID == 0)
    		{
    			return true;
    		}
    		else if(factionID == 1)
    		{
    			return true;
    		}
    	}

    	if(targetUnit.factionID == 0 &&factionID == 2)
    	{
			return true;
    	}
    	
    	if(targetUnit.factionID == 1 && factionID == 2)
    	{
			return true;
    	}
    	
		if(targetUnit.factionID == 4 && factionID == 0)
		{
			return true;
		}

    	return false;
    }
    //===============================================================================
    public bool isFriend(int TargetfactionId)
    {
    	// Factions 0 and 1 are friends with each other and themselves, 2 only with 2, and 3 only
    	// with 3. Faction 4 is friends with nobody, not even itself.
    	if(TargetfactionId == 2 && factionID == 2)
    	{
    		return true;
    	}
    	
    	if(TargetfactionId == 0)
    	{
    		if(factionID == 0)
    		{
    			return true;
    		}
    			
    		if(factionID == 1)
    		{
    			return true;
    		}
    	}
    	
    	if(TargetfactionId == 1)
    	{
    		if(factionID == 0)
    		{
    			return true;
    		}
    			
    		if(factionID == 1)
    		{
    			return true;
    		}
    	}

		//中立の援軍
    	if(TargetfactionId == 3 && factionID == 3)
    	{
    		return true;
    	}

    	return false;
    }
    //===============================================================================
    public bool isFriend(UnitTB targetUnit)
    {
    	return isFriend(targetUnit.factionID);
    }
    //===============================================================================
    public bool isNeutral(UnitTB targetUnit)
    {
    	// A faction-3 unit sees factions 0, 1 and 2 as neutral, and any unit outside faction 3
    	// sees faction 3 as neutral. Faction 3 against 3 or 4 returns false.
    	if(targetUnit.factionID == 2 && factionID == 3)
    	{
    		return true;
    	}

    	if(targetUnit.factionID == 0 && factionID == 3)
    	{
    		return true;
    	}
    	
    	if(targetUnit.factionID == 1 && factionID == 3)
    	{
    		return true;
    	}
    	
    	if(targetUnit.factionID == 3 && factionID != 3)
    	{
    		return true;
    	}
    	


    	return false;
    }

    //===============================================================================
    public bool canMoveable(Tile tile)
    {
      bool ret = false;

	  //移動可能状態であることが前提
	  if(0 < moveRemain)
	  {
		  //移動可能パネルであることと、重複パネルであることが前提
		  if (tile.walkableToSelected || tile == occupiedTile)
		  {
			  ret = true;
		  }
	  }


      return ret;
    }
    
    //===============================================================================
    public bool isPlayerFaction()
    {
        return (0 == factionID);
    }
    //===============================================================================
    public int GetRoleID()
    {
    	return ability.Role.roleGUID;
    }    

    //===============================================================================
    //interact with UnitAnimation
    public float playActData(int actID)
    {
        // Returns the clip duration so callers can wait for it, or 0 when there is no
        // UnitAnimation.
        float duration = 0.0f;
        if (null != unitAnimation)
        {
            duration = unitAnimation.Play(actID);
        }
        return duration;
    }
    //===============================================================================
    //interact with UnitAnimation
    public float playActData(string actName, GameObject destination, List<GameObject> targetList)
    {
        float duration = 0.0f;
        if (null != unitAnimation)
        {
            duration = unitAnimation.Play(actName, destination, targetList);
        }
        return duration;
    }
    //===============================================================================
    public float playActData(string actName)
    {
        float duration = 0.0f;
        if (null != unitAnimation)
        {
            duration = unitAnimation.Play(actName);
        }
        return duration;
    }
    //===============================================================================
    //interact with UnitAnimation
    public float playActData(int actID, GameObject destination, List<GameObject> targetList)
    {
        float duration = 0.0f;
        if (null != unitAnimation)
        {
            duration = unitAnimation.Play(actID, destination, targetList);
        }
        return duration;
    }
    //===============================================================================
    public void changeToPreFightState()
    {
        stateManager.changeToPreFight();
    }
    //===============================================================================
    //攻撃ステートを再生
    public float pushAttackState(int motionAttack, GameObject destination, List<GameObject> targetList)
    {
        stateManager.pushAttack(motionAttack, destination, targetList);
        // Returns the duration of whichever state is current after the push.
        return stateManager.getCurrentStateDuration();
    }
    //===============================================================================
    //攻撃ステートを再生
    public float pushAttackState(string motionAttackName, GameObject destination, List<GameObject> targetList)
    {
        stateManager.pushAttack(motionAttackName, destination, targetList);
        return stateManager.getCurrentStateDuration();
    }
    //===============================================================================
    //to play it when being hit
    public void pushHitState(string name)
    {
        stateManager.pushHit(name);
    }
    //===============================================================================
    public void pushMissState()
    {
        stateManager.pushMiss();
    }
    //===============================================================================
    public string getCurrentState()
    {
        return stateManager.CurrentState;
    }
    //===============================================================================
    public SkillSystem getSkillSystem()
    {
        return this.skillSystem;
    }
    //===============================================================================
    public BuffSystem getBuffSystem()
    {
        return this.buffSystem;
    }

    //===============================================================================
    public float Hit()
    {
        return ability.Hit;
    }
    //===============================================================================
    public float AVE()
    {
        return ability.AVE;
    }
    //===============================================================================
    public int HP()
    {
        return ability.HP;
    }
    //===============================================================================
    public int MaxHP()
    {
        return ability.MaxHP;
    }
    //===============================================================================
    public float Heal()
    {
        return ability.Heal;
    }
    //===============================================================================
    public float Critical()
    {
        return ability.Critical;
    }
    //===============================================================================
    public float ATK()
    {
        return ability.ATK;
    }
    //===============================================================================
    public void SetHP(int i)
    {
        // Turns the absolute value into a delta, so HP 30 with SetHP(10) becomes AddHP(-20).
        ability.AddHP(i - ability.HP);
    }
    //===============================================================================
    public void AddHP(int value, bool showNumber, bool Critical)
    {
		ability.AddHP(value);

		if(showNumber)
		{
			if(0 > value)
			{
				// Damage is shown as a positive number in the hurt colour, so -15 shows "15"; 0 or
				// more shows in the heal colour.
				stageSystem.DisplayDamageOverlay(transform.position, (value * -1).ToString(), GameDefine.HurtColor, Critical);
			}
			else
			{
				stageSystem.DisplayDamageOverlay(transform.position, value.ToString(), GameDefine.HealColor, false);
			}
		}

        //ＨＰ０以下の場合は死亡処理
        if (ability.HP <= 0)
        {
            // Pets and purged units die fast. A SpawnInfo starts respawning and decides instead,
            // dying fast only when respawn is disabled. Without one, every non-player unit dies
            // fast, while a player unit depends on the pet and purge checks.
            bool fastdie = IsPet() || IsPurge();
            SpawnInfo spawnInfo = GetSpawnInfo();
            if (null != spawnInfo)
            {
                spawnInfo.StartSpawn();
                fastdie = !spawnInfo.EnableSpawn;
            }
            else if (!isPlayerFaction())
            {
                fastdie = true;
            }
            // now is false, so the object is never destroyed here; showNumber also decides whether
            // the die state is played.
            DestroySelf(false, fastdie, showNumber);
            RunDeadEvent();
        }
        // The AI hears about every negative change, lethal hits included, after any death
        // handling.
        if (0 > value)
        {
            AIInfo ai = GetAIInfo();
            if (null != ai)
            {
                ai.OnHit();
            }
        }
    }

    //===============================================================================
    public void AddMP(int value, bool showNumber)
    {
		ability.AddMP(value);

		if(showNumber)
		{
            // The value is shown as given, with no sign handling.
            stageSystem.DisplayDamageOverlay(transform.position, (value).ToString(), GameDefine.MPColor, false);
		}
    }

    //===============================================================================
    private void changeDieState(bool destroy)
    {
		stateManager.changeToDie(destroy);
    }
    //===============================================================================
  	//add money
    public void AddMoney(int money)
    {
        // Money goes to the global game data, not to this unit.
        EOA4Application.instance.m_GameDataSystem.AddMoney(money);
    }
    //===============================================================================
    public void RunDeadEvent()
    {
        if (null != stageSystem)
        {
            stageSystem.runDeadEvent(this);
        }
    }
    //===============================================================================
    public bool IsPet()
    {
        return ability.IsPet();
    }
    //===============================================================================
    public bool IsPurge()
    {
        return ability.IsPurge();
    }
    //===============================================================================
    public bool CanBePurge()
    {
        return ability.Role.getRole().CanbePurge();
    }
    //===============================================================================
    public AIType GetAIType()
    {
        AIInfo ai = GetAIInfo();
        // Units without AIInfo report TypeA.
        return (null == ai) ? AIType.TypeA : ai.Type;
    }
	
	//===============================================================================
    public AIInfo GetAIInfo()
    {
			return this.GetComponentInChildren<AIInfo>();
    }

    //===============================================================================
    public SpawnInfo GetSpawnInfo()
    {
        return this.GetComponentInChildren<SpawnInfo>();
    }

    
    //===============================================================================
    private Transform GetBoundaryBox()
    {
        // On first use this loads the body model, parents it at the unit's origin and strips every
        // non-Transform component, keeping BoxColliders only for faction 4. That leaves mostly the
        // child points SetOccupiedTile raycasts from. DestroyImmediate is used because those
        // points are read in the same frame.
        if (null == BoundBox)
        {
            RoleDBF role = ability.Role.getRole();
            GameObject obj = ResourceManager.Instance.GetFightObject(role.GetBodyName(), true);//load asset

            //ペアレント設定と座法設定
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            Component[] cs = obj.GetComponentsInChildren<Component>();
            foreach (Component c in cs)
            {
                // Uses an exact type match, so only plain Transforms are kept.
                if (typeof(Transform) == c.GetType())
                {
                    //移動バウンダリ判定用オブジェクトを破壊されると移動のレイキャストができないので、破壊から除外。
                    continue;
                }
                //モデルでBOX Colliderを定義している場合は置き換えないと衝突判定が 不具合発起の可能性あり
                if (4 == factionID)
                {
                    if (typeof(BoxCollider) == c.GetType())
                    {
                        continue;
                    }
                }
                //移動判定に無用なデータを破壊
                DestroyImmediate(c);
            }
            LayerSwitch.changeLayer(obj, 2, true);

            BoundBox = obj.transform;
        }
        return BoundBox;
    }
    //===============================================================================
    public bool SetOccupiedTile(Tile rootTile)
    {
        //占有タイルリストのリリース
        if (null == rootTile)
        {
            // A null tile releases every claimed tile and always succeeds.
            foreach (Tile tile in allOccupiedTiles)
            {
                tile.ClearUnit();
            }
            this.allOccupiedTiles.Clear();
            return true;
        }

        //仮位置を作る
        Vector3 temp = transform.position;
        // The unit is moved onto the root tile so the boundary points sit over the tiles it would
        // cover. On success it stays there; on failure the old position is restored.
        transform.position = rootTile.transform.position;
        Quaternion tempQ = rootTile.transform.rotation;

        //バウンダリ情報取得
        Transform bounder = GetBoundaryBox();
        //バウンダリ情報から接地判定ポイント取得
        Transform[] pos = bounder.GetComponentsInChildren<Transform>();

        bool isHit = false;

        List<Tile> tList = new List<Tile>();

        foreach (Transform tt in pos)
        {
            //レイ発射
            Vector3 stPos = tt.transform.position + (new Vector3(0, 2, 0));//マスに乗ってるかどうか。

            // Each ray starts 2 units above a point and runs 4 units down, so for a point at y=0
            // it covers y=2 down to y=-2. Only the first Tile hit by each ray is looked at.
            RaycastHit[] hits = Physics.RaycastAll(stPos, Vector3.down, 4f);
            foreach (RaycastHit temphit in hits)
            {
                Tile tile = temphit.collider.GetComponent<Tile>();
                if (null == tile)
                {
                    continue;
                }

                // Tiles are recorded before the checks, and the same tile can appear more than
                // once when several points land on it.
                tList.Add(tile);

                //タイルをチェックするがタイルが指定するタイルのみとなる。
                if (tile.isNoUnit())
                {
                    break;
                }
                if (this == tile.unit)
                {
                    break;
                }

                isHit = true;
                break;
            }

            if (isHit)
            {
                break;
            }

        }

        // On failure the old claims stay as they were and false is returned.
        if (isHit)
        {
            transform.position = temp;
            return false;
        }

        //占有タイルリストのリリース
        foreach (Tile tile in allOccupiedTiles)
        {
            // Old claims are released only after the new footprint is known to be free.
            tile.SetUnit(null);
        }
        this.allOccupiedTiles.Clear();

        allOccupiedTiles.AddRange(tList);

        //占有タイルリストの生成
        foreach (Tile tile in allOccupiedTiles)
        {
            tile.SetUnit(this);
        }

        return true;
    }
    //===============================================================================
    public bool canStandHere(Tile neighbour)
    {
        // Checks run in order: walkable, passable for this unit's action type, then either empty
        // or held by a unit that counts this unit as a friend.
        if (!neighbour.walkable)//道か否か
            return false;//can't stay here

        if (!neighbour.canWalkThrough(ability.ActionType))//移動可否判定（已占有場所・他兵種禁止場所）
            return false;//can't stay here

        if (null == neighbour.unit )
            return true;//can stay here

        if (neighbour.unit.isFriend(this))
            return true;//can stay here

        return false;//can't stay here

    }

	//===============================================================================
    public LootDrop GetLootDrop()
    {
        return GetComponent<LootDrop>();
    }
    //===============================================================================
    public bool IsDisableZOC()
    {
        return ability.getArmyType().DisableZOC();
    }
    //===============================================================================
    public bool IsEnableZOC()
    {
        return ability.getArmyType().EnableZOC();
    }

    
    //===============================================================================
    void FixedUpdate() 
    {
        //敵勢力
        if(4 != factionID)
        {
            return;
        }

        if (null != BoundBox)
        {
            // For faction 4 only, every physics step calls changeLayer on the boundary box when
            // its root layer is not 4.
            if (BoundBox.gameObject.layer != 4)
            {
                LayerSwitch.changeLayer(BoundBox.gameObject, 2, true);
            }
        }
    }
    //===============================================================================
    public bool isShowTitleBar()
    {
        RoleDBF role = this.ability.Role.getRole();
        return role.isShowTitleBar();
    }

    public void PlaySuperSkillOS()
    {
        // Plays the super-skill voice only when the role has a database entry with a non-empty
        // clip name that loads; otherwise it stays silent.
        BattleOSDBF data = GameDataDB.BattleOSDB.GetData(ability.Role.getRole().BattleOs);
        if (null != data)
        {
            if (string.IsNullOrEmpty(data.SuperSkill))
            {
                return;
            }
            AudioClip clip = ResourceManager.Instance.GetOS(data.SuperSkill, true);
            if (null != clip)
            {
                MusicControlSystem.PlaySpeech(clip);
            }
        }
    }

    public bool Buffed(int skillGUID)
    {
        return this.getBuffSystem().isBuffed(skillGUID);
    }

	public void DisplayMessage(string msg, Color buffColor)
	{
		Vector3 adjustOfsset = Vector3.zero;
        // Each axis gets a random offset of 0 to 1.5, so several popups on one unit do not land in
        // the same spot; the other Display methods below do the same.
        adjustOfsset.x = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.y = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.z = UnityEngine.Random.Range(0.0f, 1.5f);


		
        stageSystem.DisplayMessage(this.gameObject.transform.position + adjustOfsset, msg, buffColor);
	}

	public void DisplayBuff(string msg)
	{
		Vector3 adjustOfsset = Vector3.zero;
        adjustOfsset.x = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.y = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.z = UnityEngine.Random.Range(0.0f, 1.5f);


		
        stageSystem.DisplayBuff(this.gameObject.transform.position + adjustOfsset, msg);
	}

	public void DisplayDeBuff(string msg)
	{
		Vector3 adjustOfsset = Vector3.zero;
        adjustOfsset.x = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.y = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.z = UnityEngine.Random.Range(0.0f, 1.5f);


		
        stageSystem.DisplayDeBuff(this.gameObject.transform.position + adjustOfsset, msg);

	}

    public void DisplayMiss()
    {
        Vector3 adjustOfsset = Vector3.zero;
        adjustOfsset.x = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.y = UnityEngine.Random.Range(0.0f, 1.5f);
        adjustOfsset.z = UnityEngine.Random.Range(0.0f, 1.5f);

        stageSystem.DisplayMiss(this.gameObject.transform.position + adjustOfsset);
    }

	public bool canRestoreLastPosition()
	{
		//status check
		if(null == lastPosition)
		{
			//no saved place..
			return false;
		}
		
		// Returns false when the saved tile is the main tile the unit stands on now, since
		// restoring there would change nothing.
		if(lastPosition.tile == occupiedTile)
		{
			//already moved
			return false;
		}
		
		return true;
	}


}
