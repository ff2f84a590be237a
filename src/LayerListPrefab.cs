/*
 * Keeps layer indices for UI, units, unit AI, tiles and obstacles as inspector fields.
 */
using UnityEngine;

public class LayerListPrefab : MonoBehaviour
{
    public int  ui = 31, unit = 30, unitAI = 29, unitAIInv = 28;
    public int  tile = 8, obstacle = 9 ;
}
