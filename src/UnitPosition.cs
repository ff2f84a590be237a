/*
 * Pairs a tile with a rotation, storing a component-by-component copy of the quaternion it is
 * given.
 */
using UnityEngine;
using GameFramework;
using GameData;

public class UnitPosition
{
	public Tile tile;
	public Quaternion rotation;
	public UnitPosition(Tile currnetTile, Quaternion currentRotation)
	{
		this.tile = currnetTile;
		this.rotation = new Quaternion (currentRotation.x, currentRotation.y, currentRotation.z, currentRotation.w);
	}
}
