/*
 * Path search and distance on the battle grid. Distance counts the steps between two squares of
 * the four-way grid. SearchWalkableTile is an A* search over Tile neighbours: every step costs 1,
 * H is the step distance to the goal, each turn closes the open square with the lowest F and opens
 * its admissible neighbours. The route is read back through the parent links and reversed, so it
 * starts with the origin square and ends with the goal; it is empty when the goal cannot be
 * reached. The search keeps its bookkeeping in its own tables, so the squares need no reset.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AStar
{
	/// <summary>
	/// Steps between two squares: |row difference| + |column difference|; e.g. (1,2) to (4,0)
	/// is 5.
	/// </summary>
	public static int Distance(Tile srcTile, Tile targetTile)
	{
		return System.Math.Abs(srcTile.getRow() - targetTile.getRow()) + System.Math.Abs(srcTile.getColumn() - targetTile.getColumn());
	}

	/// <summary>
	/// Route for owner from originTile to destTile. A square may be entered when owner can stand on
	/// it (walkable, its move type allowed, empty or holding a friend); the goal only needs to be
	/// walkable for that move type, so a route can be found up to an occupied goal. With
	/// onlyWalkThrough the route keeps to the squares of the drawn move range (walkThrough). Unless
	/// ignoreZOC, the route does not go on from a square beside an enemy that exerts a zone of
	/// control (the origin excepted), as the move range is drawn.
	/// </summary>
	public static List<Tile> SearchWalkableTile(UnitTB owner, Tile originTile, Tile destTile, bool onlyWalkThrough, bool ignoreZOC)
	{
		List<Tile> oList = new List<Tile>(); //openList
		HashSet<Tile> cList = new HashSet<Tile>(); //closedList
		Dictionary<Tile, Tile> parent = new Dictionary<Tile, Tile>();
		Dictionary<Tile, int> scoreG = new Dictionary<Tile, int>();
		Dictionary<Tile, int> scoreF = new Dictionary<Tile, int>();

		Tile nowTile = originTile;
		scoreG[originTile] = 0;
		scoreF[originTile] = Distance(originTile, destTile);

		while (true)
		{
			if (nowTile == destTile)
			{
				break;
			}
			cList.Add(nowTile);

			bool expand = ignoreZOC || nowTile == originTile || !nowTile.IsZOCEnemyInNeighbour(owner);
			if (expand)
			{
				foreach (Tile tile in nowTile.neighbours)
				{
					if (cList.Contains(tile) || !IsAdmissible(owner, tile, destTile, onlyWalkThrough))
					{
						continue;
					}

					int tempScoreG = scoreG[nowTile] + 1;
					int oldScoreG;
					if (scoreG.TryGetValue(tile, out oldScoreG))
					{
						// already open: re-parent only when the route through here is cheaper
						if (oldScoreG <= tempScoreG)
						{
							continue;
						}
					}
					else
					{
						oList.Add(tile);
					}

					parent[tile] = nowTile;
					scoreG[tile] = tempScoreG;
					scoreF[tile] = tempScoreG + Distance(tile, destTile);
				}
			}

			// Strict comparison means ties go to the square opened earliest.
			nowTile = null;
			int lowestF = int.MaxValue;
			int lowestIndex = 0;
			for (int i = 0; i < oList.Count; i++)
			{
				if (scoreF[oList[i]] < lowestF)
				{
					lowestF = scoreF[oList[i]];
					nowTile = oList[i];
					lowestIndex = i;
				}
			}
			//The list is empty without finding the goal, path not found
			if (nowTile == null)
			{
				return new List<Tile>();
			}
			oList.RemoveAt(lowestIndex);
		}

		//Get the path by going back through the chain of parents
		List<Tile> wPath = new List<Tile>();
		while (nowTile != null)
		{
			wPath.Add(nowTile);
			Tile p;
			parent.TryGetValue(nowTile, out p);
			nowTile = p;
		}
		wPath.Reverse();
		return wPath;
	}

	private static bool IsAdmissible(UnitTB owner, Tile tile, Tile destTile, bool onlyWalkThrough)
	{
		if (onlyWalkThrough && !tile.walkThrough)
		{
			return false;
		}

		if (tile == destTile)
		{
			return tile.walkable && tile.canWalkThrough(owner.ability.ActionType);
		}

		return owner.canStandHere(tile);
	}
}
