/*
 * Holds the materials a tile shows in its normal, walkable, unwalkable, hostile, ability-range,
 * good-effect and tile-effect looks, all set in the inspector.
 */
using UnityEngine;

public class TileMaterial : MonoBehaviour {

    public Material  matNormal;             
    public Material  matWalkable;           
    public Material  matUnwalkable;           
    public Material  matHostile;            
    public Material  matAbilityRange;       
    public Material  matGoodEffect;         
    public Material  matTileEffect;         
};
