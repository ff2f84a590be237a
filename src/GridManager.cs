/*
 * Keeps the battle board. Initialize gathers placeable and destination tiles from allTiles and
 * their x/z bounds, and static helpers answer spatial queries: neighbour-ring ranges, rectangles,
 * nearest tile and line of sight. The rest paints tile states and indicator objects for selection,
 * hover and stage events. Static helpers reach the component through instance, which Awake sets.
 * Clear methods reset the walkable, hostile, ability-range and AOE lists to Default at once, while
 * setters only raise a flag so Update repaints on the next frame. Round and battle-start events
 * are received only if stageSystem is assigned before OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridManager : MonoBehaviour {
	/// <summary>
	/// World size of one grid cell; GetTileSize multiplies it by gridToTileSizeRatio, and indicator
	/// particle sizes scale with it.
	/// </summary>
	public float 	gridSize 					= 2.5f;
	public float	width						= 7;
	public float	length						= 11;
	public float	maxHeight					= 50;
	public float	baseHeight;
	
	/// <summary>
	/// Scales gridSize to the tile size used for line-of-sight ray offsets and, times 0.85, for
	/// indicator particle sizes.
	/// </summary>
	public float 	gridToTileSizeRatio			= 1;
	
	public int		tileEffectGUID 				= 0;
	/// <summary>
	/// Filled by Initialize with the x/z bounds of tile centres: x and y are the smallest x and z,
	/// width and height the spans.
	/// </summary>
	public Rect		rect 						= new Rect(0, 0, 0, 0);
	public float	unwalkableRate;
	public bool		useObstacle					= false;
	[HideInInspector]
	public bool		enableVUnwalkable			= true;
	[HideInInspector]
	public bool		enableInvUnwalkable			= false;
	
	[HideInInspector]
	public Transform	indicatorSelect;
	[HideInInspector]
	public Transform	indicatorCursor;
	[HideInInspector]
	public Transform	indicatorHostile;
	
	/// <summary>
	/// Clones of the indicatorHostile template, one per hostile tile placed by PlaceIndicatorH;
	/// ClearIndicatorH and ClearAllIndicatorH destroy and remove them.
	/// </summary>
	private List<Transform> indicatorH = new List<Transform>(); // 指示器的量增減的很頻繁, 故並未與其他指示器統一


	public GameObject		squareTilePrefab;

	/// <summary>
	/// Rectangle in world x/z that GenerateGrid uses to pick deployment tiles and OnDrawGizmos
	/// outlines; a negative width or height is accepted.
	/// </summary>
	public Rect		playerPlacementArea;

	public List<Tile>	walkableList = new List<Tile>();
	public List<Tile>	hostileList = new List<Tile>();
	protected List<Tile>	ColliderTileList = new List<Tile>();
	protected List<Tile>	TestCounterTileList = new List<Tile>();
	
	/// <summary>
	/// Painted with AOETileState by drawTileState and reset to Default by clearAOETileGroup.
	/// </summary>
	private List<Tile> currentAOETileGroup = new List<Tile>();
	private _TileState AOETileState = _TileState.Hostile;

	protected List<Tile>	tempHostileTileList = new List<Tile>();		// enter state時 要顯示 "敵人" 但不能影響到攻擊, 
																		// 所以需要暫時把hostile改掉, 滑出後再改回去
																		// 不然會造成滑過之後就會變成許多敵人都可以攻擊
																		// 但實際並不是

	private List<Tile>	tilesInAbilityRange = new List<Tile>();

	/// <summary>
	/// Set in Awake; every static helper here dereferences it, so none may run before this
	/// component has awoken.
	/// </summary>
	public static GridManager instance;

	/// <summary>
	/// Must be assigned before OnEnable for the battle-start and new-round handlers to be attached.
	/// </summary>
	public static StageSystem stageSystem;

	private Tile	selectedTile;

	[HideInInspector]
	public List<Faction> factionList = new List<Faction>();
	[HideInInspector]
	public List<Tile>	allTiles = new List<Tile>();
	[HideInInspector]
	public List<Tile>	allPlaceableTiles = new List<Tile>();

	/// <summary>
	/// Tiles carrying a Destination component, appended by Initialize; it is never emptied here, so
	/// a second Initialize lists them twice.
	/// </summary>
	public List<Tile> DestinationList = new List<Tile>();

	public bool showGizmo = true;

	// new
	private bool redrawTileState = false;


	/// <summary>
	/// The default tile material captured in Initialize and its line-less alternative;
	/// ToggleGridLineNormal swaps Tile.matNormal between the two.
	/// </summary>
	private Material TileNormal;
	private Material matNormalNoLine;
	// 滑鼠所在位置的Tile
	// mouseInTile get/set
	private Tile m_mouseInTile = null;
	/// <summary>
	/// Tile under the hover cursor: set by showIndicatorCursor, set to null by hideIndicatorCursor.
	/// </summary>
	public Tile mouseInTile {
		get {
			return m_mouseInTile;
		}
		set {
			m_mouseInTile = value;
		}
	}

	private Tile walkableRootTile = null;	// 暫存目前walkable的root

	// -----------------------------------------------
	// Use this for initialization
	private void Awake() {
		instance = this;
	}

	// -----------------------------------------------
	public void Initialize() {
		// These materials are static on Tile, so all tiles share them and each Initialize reloads
		// them.
		Tile.matNormal 		= ResourceManager.Instance.GetMaterial("SqTile_Default", true);
		Tile.matWalkable 	= ResourceManager.Instance.GetMaterial("SqTile_Walkable", true);
		Tile.matUnwalkable 	= ResourceManager.Instance.GetMaterial("SqTile_Unwalkable", true);
		Tile.matHostile 	= ResourceManager.Instance.GetMaterial("SqTile_Target", true);
		Tile.matAbilityRange	= ResourceManager.Instance.GetMaterial("SqTile_AbilityRange", true);
		Tile.matGoodEffect 	= ResourceManager.Instance.GetMaterial("SqTile_GoodEffect", true);
		Tile.matTileEffect 	= ResourceManager.Instance.GetMaterial("SqTile_TileEffect", true);

		// Captured before the toggle below replaces Tile.matNormal, so the grid-line toggle can
		// swap back to it.
		TileNormal = Tile.matNormal;
		matNormalNoLine = ResourceManager.Instance.GetMaterial ("SqTile_InVisible", true);

		InitIndicator();

		// Opposite infinities let the first tile set both corners; with no tiles the rect ends up
		// with infinite values.
		Vector2 leftTopMostPoint = 		new Vector2(float.PositiveInfinity, 		float.PositiveInfinity);
		Vector2 rightBottomMostPoint = 	new Vector2(float.NegativeInfinity,		float.NegativeInfinity);
		
		// Rebuilt from each tile's openForPlacement flag, replacing any list GenerateGrid built
		// earlier.
		instance.allPlaceableTiles = new List<Tile>();
		for(int i=0; i<instance.allTiles.Count; i++) {
			Tile tile = instance.allTiles[i];
			
			// 紀錄可部署的格子
			if(tile.openForPlacement) {
				instance.allPlaceableTiles.Add(tile);
			}
			
			// 算出最左上 與 最右下 的格子座標
			if(leftTopMostPoint.x > tile.transform.position.x) {
				leftTopMostPoint.x = tile.transform.position.x;
			}
			if(leftTopMostPoint.y > tile.transform.position.z) {
				leftTopMostPoint.y = tile.transform.position.z;
			}

			if(rightBottomMostPoint.x < tile.transform.position.x) {
				rightBottomMostPoint.x = tile.transform.position.x;
			}
			if(rightBottomMostPoint.y < tile.transform.position.z) {
				rightBottomMostPoint.y = tile.transform.position.z;
			}

			// get destiation tile
			if(null != tile.GetComponent<Destination>()) {
				DestinationList.Add(tile);
			}
		}
		
		// Example: tile centres spanning x 0 to 25 and z 0 to 10 give a rect at (0,0) of size 25
		// by 10; only centres count, not tile extents.
		rect = new Rect(
			leftTopMostPoint.x, leftTopMostPoint.y, 
			rightBottomMostPoint.x-leftTopMostPoint.x, rightBottomMostPoint.y-leftTopMostPoint.y
		);

		// TileNormal still equals Tile.matNormal here, so the toggle switches default tiles to the
		// line-less material and grid lines start hidden until Alt is released.
		ToggleGridLineNormal();
	}

	/// <summary>
	/// Loads and instantiates the select and cursor indicators, each only while its field is null,
	/// so calls from both OnEnable and Initialize create one of each. Particle start size is
	/// multiplied by gridSize × gridToTileSizeRatio × 0.85, for example 2.5 × 1 × 0.85 = 2.125. If
	/// a prefab fails to load the field stays null, and selectTile or the cursor methods then
	/// throw.
	/// </summary>
	private void InitIndicator() {
		// 方塊中間那一塊
		float indicatorSizeRatio = gridToTileSizeRatio;
		indicatorSizeRatio = gridToTileSizeRatio * 0.85f;
		
		if(indicatorSelect == null) {
			indicatorSelect		= Resources.Load("SquareIndicators/SqIndicatorSelect", typeof(Transform)) as Transform;
			if(indicatorSelect != null) {
				indicatorSelect		= Instantiate(indicatorSelect) as Transform;
				// Parked far above the board until selectTile moves it.
				indicatorSelect.position	= new Vector3(0, 9999, 0);
				
				// 按實際情況去修改粒子特效大小
				ParticleSystem ps = indicatorSelect.gameObject.GetComponent<ParticleSystem>();
				if(ps != null) {
					ps.startSize	*= gridSize * indicatorSizeRatio;
				}
			}
		}

		if(indicatorCursor == null) {
			indicatorCursor		= Resources.Load("SquareIndicators/SqIndicatorCursor", typeof(Transform)) as Transform;
			if(indicatorCursor != null) {
				indicatorCursor		= Instantiate(indicatorCursor) as Transform;
				// Also clears mouseInTile.
				hideIndicatorCursor();
				
				// 按實際情況去修改粒子特效大小
				ParticleSystem ps = indicatorCursor.gameObject.GetComponent<ParticleSystem>();
				if(ps != null) {
					ps.startSize	*= gridSize * indicatorSizeRatio;
				}
			}
		}
	}

	/// <summary>
	/// Creates the hostile-indicator template once and leaves it inactive; CreateIndicatorHostile
	/// only clones it and does nothing until this has run and found the prefab.
	/// </summary>
	public void InitializeindicatorHostile() {
		float indicatorSizeRatio = gridToTileSizeRatio;
		indicatorSizeRatio = gridToTileSizeRatio * 0.85f;

		// 只作一次初始化, 並另外在放物件
		bool initFlag = false;
		if(null == indicatorHostile) {
			
			indicatorHostile		= Resources.Load("SquareIndicators/SqIndicatorHostile", typeof(Transform)) as Transform;
			if(indicatorHostile != null) {
				indicatorHostile		= Instantiate(indicatorHostile) as Transform;
				indicatorHostile.gameObject.SetActive(false);
			}

			initFlag = true;
		}
	}

	/// <summary>
	/// Each clone gets its own particle scaling of 0.85 × gridSize × gridToTileSizeRatio, because
	/// the template itself is left unscaled.
	/// </summary>
	private void CreateIndicatorHostile(Vector3 Position) {
		float indicatorSizeRatio = gridToTileSizeRatio;
		indicatorSizeRatio = gridToTileSizeRatio * 0.85f;
		
		// 只作一次初始化, 並另外在放物件
		if(null != indicatorHostile) {
			Transform trans		= Instantiate(indicatorHostile) as Transform;
			trans.position		= Position;
			trans.gameObject.SetActive(true);
			
			// 按實際情況去修改粒子特效大小
			ParticleSystem ps = trans.gameObject.GetComponent<ParticleSystem>();
			if(ps != null) {
				ps.startSize	*= gridSize * indicatorSizeRatio;
			}
			
			indicatorH.Add (trans);
		}
	}

	/// <summary>
	/// Opens every walkable, unoccupied tile inside playerPlacementArea for deployment, paints it
	/// Walkable and collects it; occupied or unwalkable tiles in the area are left as they are.
	/// </summary>
	public void GenerateGrid() {
		allPlaceableTiles = new List<Tile>();
		List<Tile> placeableTiles = GetTileWithinRect(playerPlacementArea);
		for(int i=0; i<placeableTiles.Count; i++) {
			Tile item = placeableTiles[i];
			
			if(item.walkable && null == item.unit) {
				item.openForPlacement = true;
				item.SetState(_TileState.Walkable);
				
				allPlaceableTiles.Add(item);
			}
		}
	}


	/// <summary>
	/// Attached here and detached in OnDisable; if stageSystem is assigned after this runs, nothing
	/// is attached until the next enable.
	/// </summary>
	private void OnEnable() {
		// 註冊 回合到指示器管理
		if(null != stageSystem) {
			stageSystem.onBattleStart += OnBattleStart;
			stageSystem.onNewRound += OnNextTurn;
		}

		InitIndicator();
	}

	private void OnDisable() {
		if(null != stageSystem) {
			stageSystem.onBattleStart -= OnBattleStart;
			stageSystem.onNewRound -= OnNextTurn;
		}
	}

	// 由於要 "按鈕動作" 所以
	// 這裡的Tile只有左半邊的drag無法手動指定Tile進來
	private void OnBattleStart() {
		// 清除玩家可放置的格子 (因為這時應該所有小人皆已放置完成
		for(int i=0; i<allTiles.Count; i++) {
			Tile tile = allTiles[i];
			
			// Only deployment tiles are reset, so tiles in other states keep them; emptying
			// allPlaceableTiles afterwards leaves resetPlacementUnit nothing to repaint.
			if(tile.openForPlacement) {
				tile.openForPlacement = false;
				tile.SetState(_TileState.Default);
			}
		}
		allPlaceableTiles = new List<Tile>();
	}

	// 變換回合時 取消目前指定的Tile
	private void OnNextTurn(int turnID) {
		// 場上的action都做完之後換成回合結束時的畫面
		if(null != selectedTile) {
			// Clears walkable and hostile highlights and hides the select indicator at each new
			// round.
			deSelectTile();
		}
	}

	public void OnHoverTargetTileExit() {
		// 降級顯示效果
		clearAOETileGroup();
	}

	// 只有一次
	public void PlaceIndicatorH() {
		// One clone per current hostile tile; calling this again without ClearAllIndicatorH places
		// a second set on the same tiles.
		for(int i=0; i<hostileList.Count; i++) {
			CreateIndicatorHostile(hostileList[i].transform.position);
		}
	}

	// 清去所有 indicatorH 並且 remove
	public static void ClearAllIndicatorH() {
		// The null test skips indicators already destroyed, since Unity's null comparison is true
		// for destroyed objects.
		foreach(Transform ts in instance.indicatorH) {
			if(null != ts) {
				Destroy(ts.gameObject);
			}
		}

		instance.indicatorH.Clear();
	}

	// 清去indicatorH depend on tile 並且 remove 避免 hostile state的同時 重覆產生 indicator H
	public static void ClearIndicatorH(Tile tile) {
		// Iterates a copy so the list can change inside the loop; only the first indicator whose
		// position equals tile.pos under Unity's approximate Vector3 equality is removed.
		Transform[] tss = instance.indicatorH.ToArray();
		foreach(Transform ts in tss) {
			if(ts.position == tile.pos) {
				instance.indicatorH.Remove(ts);
				
				Destroy(ts.gameObject);
				break;
			}
		}
	}

	public static bool IsInLOS(Tile targetTile, Tile srcTile) {
		return IsInLOS(targetTile.pos, srcTile.pos, false);
	}

	public static bool IsInLOS(Tile targetTile, Tile srcTile, bool debugging) {
		return IsInLOS(targetTile.pos, srcTile.pos, debugging);
	}

	public static bool IsInLOS(Vector3 pos1, Vector3 pos2) {
		return IsInLOS(pos1, pos2, false);
	}

	/// <summary>
	/// Casts three parallel rays against the obstacle layer: one along the centre line and one on
	/// each side, offset by 0.6 of the tile size in the x/z plane. With gridSize 2.5 and ratio 1
	/// the side rays run 1.5 units from the centre. Sight counts as blocked only when all three
	/// rays hit, so a partly covered target is still visible. With debugging on, each ray is drawn
	/// for 1.5 seconds, red when blocked and white when clear.
	/// </summary>
	public static bool IsInLOS(Vector3 pos1, Vector3 pos2, bool debugging) {
		float distance = Vector3.Distance(pos2, pos1);
		Vector3 dir = (pos2-pos1).normalized;
		// Turns dir 90 degrees about the vertical axis; the vertical part of dir is dropped.
		Vector3 perpendicularDir = (new Vector3(-dir.z, 0, dir.x)).normalized;

		LayerMask mask = (1 << LayerManager.GetLayerObstacle());
		float timer = 1.5f;
		float scale = 0.4f;

		scale = 0.6f;

		RaycastHit[] hits;
		
		// center
		hits = Physics.RaycastAll(pos1, dir, distance, mask);
		bool insight = 0 == hits.Length;
		if(debugging) {
			if(false == insight) {
				Debug.DrawLine(pos1, pos2, Color.red, timer);
			} else {
				Debug.DrawLine(pos1, pos2, Color.white, timer);
			}
		}

		// perpendicular - pos
		hits = Physics.RaycastAll(pos1+perpendicularDir*GetTileSize()*scale, dir, distance, mask);
		bool insight2 = 0 == hits.Length;
		if(debugging) {
			if(false == insight2) {
				Debug.DrawLine(pos1+perpendicularDir*GetTileSize()*scale, pos2+perpendicularDir*GetTileSize()*scale, Color.red, timer);
			} else {
				Debug.DrawLine(pos1+perpendicularDir*GetTileSize()*scale, pos2+perpendicularDir*GetTileSize()*scale, Color.white, timer);
			}
		}

		// perpendicular - neg
		hits = Physics.RaycastAll(pos1-perpendicularDir*GetTileSize()*scale, dir, distance, mask);
		bool insight3 = 0 == hits.Length;
		if(debugging) {
			if(false == insight3) {
				Debug.DrawLine(pos1-perpendicularDir*GetTileSize()*scale, pos2-perpendicularDir*GetTileSize()*scale, Color.red, timer);
			} else {
				Debug.DrawLine(pos1-perpendicularDir*GetTileSize()*scale, pos2-perpendicularDir*GetTileSize()*scale, Color.white, timer);
			}
		}

		bool result = true;
		if(false == insight && false == insight2 && false == insight3) {
			result = false;
		}

		return result;
	}

	/// <summary>
	/// Debug 使用的LOS - 用在inspector上
	/// </summary>
	/// <param name="targetTile">Target tile.</param>
	public static void LOS(Tile targetTile) {
		// 以左下角那格當作搜尋的根
		Tile tile = instance.allTiles[0];
		IsInLOS(targetTile, tile);
	}

	/// <summary>
	/// Same as the three-argument form with rangeMin 0.
	/// </summary>
	public static List<Tile> GetTilesWithinRange(Tile rootHT, int range) {
		return GetTilesWithinRange(rootHT, 0, range);
	}
	
	/// <summary>
	/// Grows rings of neighbours outward from rootHT, one ring per pass, and gathers tiles up to
	/// rangeMax steps away, excluding rootHT. Then every tile whose AStar distance from rootHT is
	/// at most rangeMin is dropped, so rangeMin 1 with rangeMax 3 keeps tiles 2 and 3 steps away.
	/// Neighbour links are followed regardless of walkability or units.
	/// </summary>
	public static List<Tile> GetTilesWithinRange(Tile rootHT, int rangeMin, int rangeMax) {
		if(0 == rangeMin && 0 == rangeMax) {
			return new List<Tile>();
		}
		
		// With rangeMax 1 the neighbours come back as they are, without the rangeMin filter.
		if(1 == rangeMax) {
			List<Tile> ret0 = new List<Tile>();
			
			for(int i=0; i<rootHT.neighbours.Count; ++i) {
				ret0.Add(rootHT.neighbours[i]);
			}
			
			return ret0;
		}
		
		// 準備要返回的list
		List< Tile>	ret = new List<Tile>();
		
		// 這是要過渡用的list, 裡面放的是檢查過且該次檢查link鄰居長出來待檢查的Tile
		List<Tile>	stageTileContainerLast	= new List<Tile>();
		List<Tile>	stageTileContainer		= new List<Tile>();
		
		// rootHT的所有鄰居加碼(遞迴直接從root的四周開始
		foreach(Tile link in rootHT.neighbours) {
			// 如果並不存在暫存list, 就加進去
			if(!stageTileContainer.Contains(link)) {
				stageTileContainer.Add(link);
			}
		}
		
		// 外圈Tile, 包在container裡面, 是要待遞迴的Tile
		for(int i=0; i<rangeMax; i++) {
			// 與 stageTileContainer交換(在遞迴之前, first就是上次的container, container這時是空的
			stageTileContainerLast = stageTileContainer;
			stageTileContainer = new List<Tile>(); // 重置

			// 遞迴, 取得裡圈Tile
			foreach(Tile linkParent in stageTileContainerLast) {
				foreach(Tile link in linkParent.neighbours) {
					if(!ret.Contains(link) && !stageTileContainerLast.Contains(link) && !stageTileContainer.Contains(link)) {
						stageTileContainer.Add(link);
					}
				}
			}

			// 把最新的進過渡所有資料的list 加到返回結果
			foreach(Tile linkParent in stageTileContainerLast) {
				if(linkParent != rootHT && !ret.Contains(linkParent)){
					ret.Add(linkParent);
				}
			}
		}

		// Steps the index back after RemoveAt so the element shifted into slot i is not skipped.
		for(int i=0; i<ret.Count; ++i) {
			Tile item = ret[i];
			if(Distance(item, rootHT) <= rangeMin) {
				ret.RemoveAt(i);
				i--;
			}
		}
		
		return ret;
	}

	// 限定在走的範圍內才會回傳
	public static List<Tile> GetWalkableTilesWithinRange(UnitTB unit, Tile rootHT, int range) {
		// Range 0 gives an empty list, and range 1 gives the neighbours where unit.canStandHere
		// holds.
		if(0 == range) {
			return new List<Tile>();
		}

		if(1 == range) {
			List<Tile> walkableNeighbours = new List<Tile>();

			for(int i=0; i<rootHT.neighbours.Count; ++i) {
				if(unit.canStandHere(rootHT.neighbours[i])) {
					walkableNeighbours.Add(rootHT.neighbours[i]);
				}
			}

			return walkableNeighbours;
		}

		// Same ring growth as GetTilesWithinRange, with no rangeMin filter. The first ring is
		// filtered by canStandHere alone, and later rings also need link.walkable.
		List<Tile>	ret 				= new List<Tile>();

		List<Tile>	stageTileContainerLast	= new List<Tile>();
		List<Tile>	stageTileContainer		= new List<Tile>();

		foreach(Tile link in rootHT.neighbours) {
			// 不考慮根自己
			if(unit.canStandHere(link) && !stageTileContainer.Contains(link)) {
				stageTileContainer.Add(link);
			}
		}

		bool disableZOC = unit.IsDisableZOC();		// 確認單位是否能忽略ZOC

		for(int i=0; i<range; i++) {
			stageTileContainerLast = stageTileContainer;
			stageTileContainer = new List<Tile>();

			foreach(Tile linkParent in stageTileContainerLast) {
				// ZOC效果
				if(!disableZOC && linkParent.IsZOCEnemyInNeighbour(unit)) {
					continue;
				}

				foreach(Tile link in linkParent.neighbours) {
					// walkable意義: 牆面, 障礙物, 池子等
					if(link.walkable && unit.canStandHere(link) && !stageTileContainer.Contains(link)) {
						stageTileContainer.Add(link);
					}
				}
			}

			foreach(Tile linkParent in stageTileContainerLast) {
				if(linkParent != rootHT && !ret.Contains(linkParent)){
					ret.Add(linkParent);
				}
			}
		}

		return ret;
	}

	


	/// <summary>
	/// Negative sizes are flipped first, so x 10 with width -4 becomes x 6 with width 4, covering 6
	/// to 10. Rect is a struct, so the caller's value is unchanged. Tile centres are tested in x/z;
	/// Unity's Rect.Contains includes the minimum edges and excludes the maximum ones.
	/// </summary>
	public List<Tile> GetTileWithinRect(Rect rect) {
		// 先處理長寬為負數對位置造成負面影響, 轉成相對正數結果
		if(rect.width < 0) {
			rect.width *= -1;
			rect.x -= rect.width;
		}
		
		if(rect.height < 0) {
			rect.height *= -1;
			rect.y -= rect.height;
		}
		
		// 返回計算結果
		List<Tile> ret = new List<Tile>();
		
		foreach(Tile link in allTiles) {
			Vector2 pos = new Vector2(link.gameObject.transform.position.x, link.gameObject.transform.position.z);
			
			// Rect的範圍有左上往右下增加
			if(rect.Contains(pos)) {
				ret.Add(link);
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Flattens pos to baseHeight before scanning all tiles; among equally near tiles the first
	/// wins, and null comes back only when there are no tiles.
	/// </summary>
	public static Tile GetNearestTile(Vector3 pos) {
		pos.y	= instance.baseHeight;
		Tile ret 	= null;
		float dist	= float.PositiveInfinity;
		
		foreach(Tile tile in instance.allTiles) {
			float distTile = Vector3.Distance(tile.pos, pos);
			if(distTile < dist) {
				dist = distTile;
				ret  = tile;
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Linear scan returning the first tile with that row and column, or null.
	/// </summary>
	public Tile GetTile(int Row, int Column) {
		foreach(Tile link in allTiles) {
			if( link.getRow() == Row && link.getColumn() == Column ) {
				return link;
			}
		}
		return null;
	}

	public Tile GetTile(string name) {
		foreach(Tile link in allTiles) {
			if( link.name == name ) {
				return link;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Only walkable tiles are considered. A tile matches when the vector to it from HoverPosition
	/// points straight up or down, so x and z must agree within Mathf.Approximately's tiny
	/// tolerance at any height difference. A position exactly at the tile gives a zero vector and
	/// does not match.
	/// </summary>
	public Tile GetTile(Vector3 HoverPosition) 
	{
		foreach(Tile link in allTiles) 
		{
			if(!link.walkable) //只查walkable
				continue;

			Vector3 offset = link.transform.position - HoverPosition;
			float val = Mathf.Abs(Vector3.Dot(offset.normalized,Vector3.down)); //只算Y轴是否一样

			if(Mathf.Approximately(val,1.0f))
			{
				return link;
			}
		}
		return null;
	}

	public static int Distance(Tile srcTile, Tile targetTile) {
		return AStar.Distance(srcTile, targetTile);
	}

	// get all tiles
	public static List<Tile> GetAllTiles() {
		return instance.allTiles;
	}

	// get size of tiles, eq: size * ratio
	public static float GetTileSize() {
		// Example: gridSize 2.5 with ratio 1 gives 2.5.
		return instance.gridSize * instance.gridToTileSizeRatio;
	}

	/// <summary>
	/// Outlines playerPlacementArea at baseHeight in the editor, mapping the rect's y to world z.
	/// </summary>
	private void OnDrawGizmos() {
		if(showGizmo) {
			Gizmos.color = Color.white;
			{
				Vector3 pos1 = new Vector3( playerPlacementArea.x,							baseHeight,	playerPlacementArea.y+playerPlacementArea.height);
				Vector3 pos2 = new Vector3( playerPlacementArea.x+playerPlacementArea.width,	baseHeight,	playerPlacementArea.y+playerPlacementArea.height);
				Vector3 pos3 = new Vector3( playerPlacementArea.x+playerPlacementArea.width,	baseHeight,	playerPlacementArea.y);
				Vector3 pos4 = new Vector3( playerPlacementArea.x,							baseHeight,	playerPlacementArea.y);
				
				Gizmos.DrawLine(pos1, pos2);
				Gizmos.DrawLine(pos2, pos3);
				Gizmos.DrawLine(pos3, pos4);
				Gizmos.DrawLine(pos4, pos1);
			}
		}
	}

	/// <summary>
	/// 關閉格子顯示
	/// </summary>
	public static void HideTiles() {
		// 確認是否有實體物件在
		if(null != instance) {
			// 拿出所有格子
			foreach(Tile tile in instance.allTiles) {
				// setup invisible
                tile.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	/// <summary>
	/// 開啟格子顯示
	/// </summary>
	public static void ShowTiles() {
		// 確認是否有實體物件在
		if(null != instance) {
			// 拿出所有格子
			foreach(Tile tile in instance.allTiles) {
				// setup visible
                tile.GetComponent<Renderer>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Compares by reference; an empty list gives false.
	/// </summary>
	public static bool IsInAttackArea(Tile CheckTile, List<Tile> CheckList)
	{
		bool isHit = false;
		foreach(Tile ht in CheckList)
		{
			if(CheckTile == ht)
			{
				isHit = true;
				break;
			}
		}
		return isHit;
	}

	/// <summary>
	/// Rebuilds the move highlight for unit standing on ht. The old list is always cleared first,
	/// and nothing new is shown for a null unit, a unit that has moved, or a movement range of 0.
	/// </summary>
	public void resetWalkableList(Tile ht, UnitTB unit) {
		// 只要先進來 先清掉 walkableList
		clearWalkableList();

		// 如果empty就不處理
		if(null == unit) {
			return;
		}

		if(false == unit.moved) {
			int unitMovementRange = unit.GetUnitMovementRange();

			if(0 == unitMovementRange) {
				// 先不管能力, 讓函數運作是成功的,
				clearWalkableList();
				return;
			}
			
			// walkableList 由同陣營的人 tile 加上去的 同陣營的單位是不動的
			// 如果要動 就是選到自己了 所以不會有regetfew的問題
			walkableList = GetWalkableTilesWithinRange(unit, ht, unitMovementRange);

			// Every reachable tile is marked walkThrough, but only empty tiles or the unit's own
			// get walkableToSelected and the Walkable colour, so occupied tiles can be crossed but
			// not chosen.
			for(int i=0; i<walkableList.Count; i++) {
				Tile item = walkableList[i];
				
				item.walkThrough = true;
				if(null == item.unit || unit == item.unit)
				{
					item.walkableToSelected = true;
					item.SetState(_TileState.Walkable);
				}
			}
			
			walkableRootTile = ht;
			walkableRootTile.walkThrough = true; // 讓自己站的格子不會照常理(walkable => false)來處理
		}
	}

	/// <summary>
	/// Reselecting the same tile only shows or hides the indicator and keeps the highlights. Any
	/// other tile first clears the previous selection through deSelectTile, then moves the
	/// indicator 0.1 above the new tile. Passing null only deselects.
	/// </summary>
	public void selectTile(Tile ht) {
		if(ht == selectedTile) {
			if(null == ht) {
				indicatorSelect.gameObject.SetActive(false);
			} else {
				indicatorSelect.gameObject.SetActive(true);
			}

			return;
		}

		// 只要先進來 先清掉selectedTile
		if(null != selectedTile) {
			deSelectTile();
		}
		
		selectedTile = ht;


		bool isActive = false;
		if(null != ht) {
			// 方塊中間那一塊
			indicatorSelect.position = ht.thisT.position + new Vector3(0, 0.1f, 0);
			isActive = true;
		}
		indicatorSelect.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// The root is unmarked separately because it is not in walkableList; the list is replaced
	/// rather than emptied, so earlier references still hold the old tiles.
	/// </summary>
	public void clearWalkableList() {
		if(null != walkableRootTile) {
			walkableRootTile.walkThrough = false;
			walkableRootTile = null;
		}

		for(int i=0; i<walkableList.Count; i++) {
			Tile ht = walkableList[i];
			ht.SetState(_TileState.Default);
			ht.walkableToSelected = false;
			ht.walkThrough = false;
		}
		walkableList = new List<Tile>();
	}
	
	/// <summary>
	/// Also destroys all hostile indicators, which mirror hostileList.
	/// </summary>
	public void clearHostileList() {
		ClearAllIndicatorH();

		for(int i=0; i<hostileList.Count; i++) {
			Tile ht = hostileList[i];
			ht.SetState(_TileState.Default);
			ht.attackableToSelected = false;
		}
		hostileList = new List<Tile>();
	}

	/// <summary>
	/// Unlike the walkable and hostile lists, this one is emptied in place.
	/// </summary>
	public void clearTilesInAbilityRange() {
		for(int i=0; i<tilesInAbilityRange.Count; i++) {
			Tile ht = tilesInAbilityRange[i];
			ht.SetState(_TileState.Default);
		}
		tilesInAbilityRange.Clear();
	}

	// 開新地圖重置的時候 所讀的tilelist 都是empty
	// 所以必須特別叫function做redraw
	public void reDrawTile() {
		redrawTileState = true;
	}

	/// <summary>
	/// Copies the tiles, so later changes to the caller's list have no effect; painting waits for
	/// the next Update.
	/// </summary>
	public void setTilesInAbilityRange(List<Tile> distance) {
		tilesInAbilityRange.Clear();
		tilesInAbilityRange.AddRange(distance);
		redrawTileState = true;
	}

	/// <summary>
	/// Resets the selected tile and the walkable and hostile highlights, then hides the select
	/// indicator; does nothing when no tile is selected.
	/// </summary>
	public void deSelectTile() {
		if(null == selectedTile) {
			return;
		}
		
		selectedTile.SetState(_TileState.Default);
		
		clearWalkableList();

		clearHostileList();
		
		selectedTile = null;
		
		indicatorSelect.gameObject.SetActive(false);
	}


	/// <summary>
	/// Repaints deployment tiles as Walkable, leaving tiles currently Hostile as they are.
	/// </summary>
	public void resetPlacementUnit() {
		foreach(Tile ht in allPlaceableTiles) {
			if(_TileState.Hostile != ht.state) {
				ht.SetState(_TileState.Walkable);
			}
		}
	}

	public void OnSelectTargetHoverEnter(Tile tile) {
		showIndicatorCursor(tile);
	}

	public void OnSelectTargetHoverExit() {
		OnHoverTargetTileExit();
		hideIndicatorCursor();
	}

	public void OnSelectTargetHover(Tile rootTile) {
	}

	/// <summary>
	/// Lifts the cursor 0.05 above the tile and records the tile as mouseInTile.
	/// </summary>
	public void showIndicatorCursor(Tile ht) {
		Vector3 pos = new Vector3(ht.transform.position.x, ht.transform.position.y + 0.05f, ht.transform.position.z);
		indicatorCursor.gameObject.SetActive(true);
		indicatorCursor.position = pos;
		mouseInTile = ht;
	}

	public void hideIndicatorCursor() {
		indicatorCursor.gameObject.SetActive(false);
		mouseInTile = null;
	}

	/// <summary>
	/// Shows the cursor on walkable tiles. When the controlled unit has not attacked and can move
	/// to the tile, this previews its basic attack from there: every occupied tile of each enemy
	/// inside the returned area is painted Hostile and remembered in tempHostileTileList.
	/// </summary>
	public void OnMoveStateHoverEnter(Tile tile) {
		if(!tile.walkable) {
			return;
		}
		showIndicatorCursor(tile); // 不考慮是否為hostile, 用共通介面來面對使用者的雙手

		UnitTB unit = GridManager.stageSystem.getControlledUnit();
		if(null != unit) {
			// check state - walkthrough - unit is action
			if(!unit.attacked && tile.walkableToSelected) {
				List<Tile> area;
				
				// walkableToSelected代表指到的東西夠遠, 這個函數由於只是要判斷指標指得到的結果, 所以用walkableToSelected
				SkillState skillState = unit.getSkillSystem().GetSkillByIndex(0); // 一般攻擊
				unit.getSkillSystem().DetectAttackDistance(skillState.dbf, tile, out area); // 可顯示在左下方
				foreach(Tile itArea in area) {
					if(null != itArea.unit && unit.isEnemy(itArea.unit)) {
						Tile[] occupiedTiles = itArea.unit.occupiedTiles;
						foreach(Tile tileTmp in occupiedTiles) {
							if(!tempHostileTileList.Contains(tileTmp)) {
								tempHostileTileList.Add(tileTmp);
								tileTmp.SetState(_TileState.Hostile);
							}
						}
					}
				}
			}
		}
	}

	public void OnMoveStateHoverExit() {
		hideIndicatorCursor();

		// Real targets of the selection, marked attackableToSelected, stay Hostile; the others
		// return to Default.
		foreach(Tile tile in tempHostileTileList) {
			if(tile.attackableToSelected) {
				continue;
			}

			tile.SetState(_TileState.Default);
		}

		tempHostileTileList = new List<Tile>();
	}

	public void OnSelectRolesHoverExit() {
		hideIndicatorCursor();
	}

	public void OnSelectRolesHoverOver(Tile tile) {
	}

	public void OnSelectRolesHoverEnter(Tile tile) {
		showIndicatorCursor(tile);
	}

	/// <summary>
	/// Later loops override earlier ones, so a tile in several lists keeps the last state. A tile
	/// both walkable and hostile shows Hostile, and AOE tiles show AOETileState over everything.
	/// </summary>
	public void drawTileState() {
		foreach(Tile ht in walkableList) {
			ht.SetState(_TileState.Walkable);
		}
		
		foreach(Tile ht in tilesInAbilityRange) {
			ht.SetState(_TileState.AbilityRange);
		}
		
		foreach(Tile ht in hostileList) {
			ht.SetState(_TileState.Hostile);
		}

		foreach(Tile ht in currentAOETileGroup) {
			ht.SetState(AOETileState);
		}
	}

	/// <summary>
	/// 指示員更新
	/// </summary>
	private void Update() {
		// Repaints at most once per frame, however many setters ran since the last frame.
		if(redrawTileState) {
			drawTileState();
			redrawTileState = false;
		}
 
		// 鍵盤左或右alt放開時 切換方塊上格線
		if(Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt)) {
			ToggleGridLineNormal();
		}
	}

	/// <summary>
	/// Swaps the shared default material and repaints only tiles now in Default; tiles in other
	/// states keep their current material.
	/// </summary>
	private void ToggleGridLineNormal() {
		if(matNormalNoLine == Tile.matNormal) {
			Tile.matNormal = TileNormal;
		} else {
			Tile.matNormal = matNormalNoLine;
		}

		foreach(Tile tile in allTiles) {
			if(_TileState.Default == tile.state) {
				tile.GetComponent<Renderer>().material = Tile.matNormal;
			}
		}
	}

	/// <summary>
	/// Same effect as ShowTiles and HideTiles but on this component, without the null-instance
	/// check.
	/// </summary>
	public void ShowGridLine() {
		foreach(Tile tile in allTiles) {
            tile.GetComponent<Renderer>().enabled = true;
		}
	}
	
	public void HideGridLine() {
		foreach(Tile tile in allTiles) {
            tile.GetComponent<Renderer>().enabled = false;
		}
	}

	public bool isInAOETileGroup(Tile targetTile) {
		if(null != currentAOETileGroup) {
			foreach(Tile tile in currentAOETileGroup) {
				if(targetTile == tile) {
					return true;
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Resets the tiles at once rather than through the redraw flag.
	/// </summary>
	public void clearAOETileGroup() {
		foreach(Tile itTile in currentAOETileGroup) {
			itTile.SetState(_TileState.Default);
		}

		currentAOETileGroup.Clear();
	}
	
	/// <summary>
	/// AOETileState is what drawTileState applies to these tiles on the next Update.
	/// </summary>
	public void setAOETileGroup(List<Tile> range, _TileState state) {
		currentAOETileGroup.Clear();
		currentAOETileGroup.AddRange(range);
		
		redrawTileState = true;
		
		// 防止tile所處的狀態被復原, 所以例外處理掉
		AOETileState = state;
	}
}
