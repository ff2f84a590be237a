/*
 * Plain serializable container whose public fields Unity saves and shows in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class CursorData {
	public Texture2D[] image;
	public Vector2 hotSpot;
	public float duration;
	public bool forever;

	public CursorData () {
	}
}
