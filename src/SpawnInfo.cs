/*
 * Decides on each NPC spawn round whether a placed unit should vanish, appear or respawn. While
 * enabled it listens to the shared StageSystem's onNPCSpawn event. Before its first round, the
 * unit is killed without counting as a death and moved to the dead-unit layer. On the first round,
 * or on RoundIDofNextSpwan when spawning is on, it copies UnitInfo, itself and AIInfo onto a fresh
 * object and destroys the old unit. The new unit is then rebuilt on a free tile at or near the
 * chosen one, turned to SpawnDirection and added to the NPC list. StartSpawn schedules the next
 * respawn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpawnInfo : MonoBehaviour 
{
    public int  FirstSpawnRoundID = 1;
    public int  RoundIDofNextSpwan;
    public bool EnableSpawn;            
    public int  SpawnRound;             
    public string  TileName = string.Empty;            
    public float SpawnDirection = 0.0f;        
    
    //---------------------------------

    public static StageSystem stageSystem = null;

    private void Initialze()
    {
        RoundIDofNextSpwan = FirstSpawnRoundID;
    }

    private void OnEnable()
    {
        stageSystem.onNPCSpawn += OnNewRound;
    }
    private void OnDisable()
    {
        stageSystem.onNPCSpawn -= OnNewRound;
    }

    public void SetData(UnitData unitData)
    {
        this.RoundIDofNextSpwan = unitData.spawnInfo.RoundIDofNextSpwan;
        this.FirstSpawnRoundID = unitData.spawnInfo.FirstSpawnRoundID;
        this.EnableSpawn = unitData.spawnInfo.EnableSpawn;
        this.SpawnRound = unitData.spawnInfo.SpawnRound;
        this.TileName = unitData.spawnInfo.TileName;
    }

    //-------------------------
    public void OnNewRound(int RoundID, List<UnitTB> NPCs)
    {
        Boolean bSpawn = false;
        // With FirstSpawnRoundID 3, round 1 removes the unit and round 3 spawns it. Later rounds
        // spawn only on RoundIDofNextSpwan when EnableSpawn is true.
        if(FirstSpawnRoundID > RoundID)
        {
            UnitTB unit = this.GetComponent<UnitTB>();
            if(null != unit)
            {
                unit.SetHP(0);
                unit.EnabledDeadCount = false;
                unit.DestroySelf(false, false, true);
                LayerSwitch.changeLayer(unit.gameObject, LayerManager.GetLayerUnitDie(), true);
            }
        }
        else if (FirstSpawnRoundID == RoundID)
        {
            bSpawn = true;
        }
        else if (EnableSpawn && RoundIDofNextSpwan == RoundID)
        {
            bSpawn = true;
        }

        if(bSpawn)
        {
            UnitInfo unitInfo = this.GetComponent<UnitInfo>();
            UnitTB unit = this.GetComponent<UnitTB>();
            if (null != unit)
            {
                GameObject cloneObj = new GameObject(unit.name);
                Utility.CopyComponent(unitInfo, cloneObj);
                Utility.CopyComponent(this, cloneObj);
                AIInfo aiInfo = this.GetComponent<AIInfo>();
                Utility.CopyComponent(aiInfo, cloneObj);
                cloneObj.transform.parent = unit.transform.parent;

                unit.EnabledDeadCount = false;
                unit.DestroySelf(true, false, true);
                unitInfo = cloneObj.GetComponent<UnitInfo>();
            }

            Tile tmpT;
            // The first spawn uses the unit's own tile name. Later spawns use TileName and fall
            // back to that name when TileName is empty.
            if(FirstSpawnRoundID == RoundID)
            {
                tmpT = stageSystem.GetEmptyTile(unitInfo.m_TitleName);
                // tmpT.name is read before the call runs, so it names the empty tile just found;
                // the call then overwrites tmpT with the tile actually taken.
                unitInfo.RestoreGameObject(out tmpT, tmpT.name);
            }
            else
            {
                if(string.IsNullOrEmpty(TileName))
                {
                    TileName = unitInfo.m_TitleName;
                }
                tmpT = stageSystem.GetEmptyTile(TileName);
                unitInfo.RestoreGameObject(out tmpT, tmpT.name);
            }
            // tmpT 就是出生在的格子，或其鄰近的格子

            UnitTB tmpUnit = unitInfo.GetComponent<UnitTB>();
            if (null != tmpUnit)
            {
                tmpUnit.Initialize();
                Tile tmpTile = tmpUnit.occupiedTile;
                tmpUnit.SetOccupiedTile(null);
                // The unit is taken off its tile while it turns to SpawnDirection and then set
                // back on the same tile.
                tmpUnit.transform.eulerAngles = new Vector3(0, SpawnDirection, 0);
                tmpUnit.SetOccupiedTile(tmpTile);
            }
            NPCs.Add(tmpUnit);
        }
    }

    public void StartSpawn()
    {
        if (EnableSpawn)
        {
            // For example, roundID 4 with SpawnRound 3 schedules the next spawn for round 7.
            RoundIDofNextSpwan = stageSystem.roundID + SpawnRound;
        }
    }
};
