/*
 * Holds inspector-set role and army ID arrays plus a level.
 */
using UnityEngine;

public class TestGameData : MonoBehaviour {

    public int[] roleID;
    public int[] armyID;
    public int Level;
}
