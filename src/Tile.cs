/*
 * One square of the battle grid, a scene object under the GridManager with a collider and a
 * renderer. Its row, column, neighbours (the four squares beside it) and walkable flag are scene
 * data; the unit standing on it and the selection flags are set as the battle runs. SetState
 * shows the shared material of the given look.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour {

	public static Material matNormal;
	public static Material matWalkable;
	public static Material matUnwalkable;
	public static Material matHostile;
	public static Material matAbilityRange;
	public static Material matGoodEffect;
	public static Material matTileEffect;

	public int row;
	public int column;

	public List<Tile> neighbours = new List<Tile>();

	public bool walkable = true;

	/// <summary>
	/// TileDB id of the square's effect; 0 is the plain ground (TileDB row 1).
	/// </summary>
	public int tileEffectGUID = 0;

	public bool openForPlacement = false;
	public float angleForPlacement = 0;

	[HideInInspector]
	public UnitTB unit;
	[HideInInspector]
	public _TileState state = _TileState.Default;
	[HideInInspector]
	public bool walkThrough = false;		// in the controlled unit's move range (its own square included)
	[HideInInspector]
	public bool walkableToSelected = false;	// the controlled unit may end its move here
	[HideInInspector]
	public bool attackableToSelected = false;
	[HideInInspector]
	public Transform thisT;
	[HideInInspector]
	public Vector3 pos;

	/// <summary>
	/// The square a click last pointed at.
	/// </summary>
	private static Tile pointedTile;

	void Awake() {
		thisT = transform;
		pos = thisT.position;
	}

	/// <summary>
	/// Caches the transform and position and shows the normal look; the unit and neighbours the
	/// scene gave are kept.
	/// </summary>
	public void Initialize() {
		thisT = transform;
		pos = thisT.position;
		SetState(_TileState.Default);
	}

	public int getRow() {
		return row;
	}

	public int getColumn() {
		return column;
	}

	public void SetUnit(UnitTB u) {
		unit = u;
	}

	public void ClearUnit() {
		unit = null;
	}

	public bool isNoUnit() {
		return null == unit;
	}

	/// <summary>
	/// False when the square's effect is marked not walkable; no square tells move types apart.
	/// </summary>
	public bool canWalkThrough(UnitActionType actionType) {
		if(0 != tileEffectGUID) {
			TileDBF tileDBF = GameDataDB.TileDB.GetData(tileEffectGUID);
			if(null != tileDBF && !tileDBF.IsWalk()) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// True when a square beside this one holds a living enemy of owner that exerts a zone of
	/// control.
	/// </summary>
	public bool IsZOCEnemyInNeighbour(UnitTB owner) {
		foreach(Tile tile in neighbours) {
			UnitTB other = tile.unit;
			if(null == other || other == owner || other.IsDestroyed()) {
				continue;
			}

			if(owner.isEnemy(other) && other.IsEnableZOC()) {
				return true;
			}
		}

		return false;
	}

	public void SetState(_TileState newState) {
		state = newState;

		Material mat = matNormal;
		switch(newState) {
		case _TileState.Walkable:
			mat = matWalkable;
			break;
		case _TileState.Unwalkable:
			mat = matUnwalkable;
			break;
		case _TileState.Hostile:
			mat = matHostile;
			break;
		case _TileState.AbilityRange:
			mat = matAbilityRange;
			break;
		case _TileState.GoodEffect:
			mat = matGoodEffect;
			break;
		case _TileState.TileEffect:
			mat = matTileEffect;
			break;
		}

		Renderer r = GetComponent<Renderer>();
		if(null != r && null != mat) {
			r.material = mat;
		}
	}

	/// <summary>
	/// A click on the square, as NGUI's camera sends it: the pointer moves onto it (leaving the
	/// square it was on, or the menu it clicked in between, even when that was over this square),
	/// then the left button goes down and up over it.
	/// </summary>
	void OnClick() {
		StageSystem stageSystem = GridManager.stageSystem;
		if(null == stageSystem) {
			return;
		}

		if(null != pointedTile) {
			stageSystem.RaiseTileMouseExit(pointedTile);
		}
		pointedTile = this;
		stageSystem.RaiseTileMouseEnter(this);

		stageSystem.RaiseTileMouseDown(this, 0);
		stageSystem.RaiseTileMouseUp(this, 0);
	}
}
