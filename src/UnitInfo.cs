/*
 * Holds the role, army, level and tile name for a battle unit and turns them into a live unit.
 * RestoreGameObject looks up the role and army records and fills army and level from the role when
 * they are zero. It then builds the avatar as a child, adds a UnitTB with a RoleAbility, and
 * places the unit on the named tile or a free tile nearby. The fields come from SetData, from
 * setLevel and setArmy, or from RestoreGameObjectByRoleAbility, which fills them from a
 * RoleAbility and then restores.
 */
using UnityEngine;
using System;


public class UnitInfo : MonoBehaviour 
{
    public int m_GUID;
    public string m_TitleName;
    public int m_Group;
    public int m_ArmyGUID;
    private int m_Level;
    private UnitType m_Type;

    public int Level
    {
        get
        {
            return this.m_Level;
        }
    }

    public void Set( UnitInfo unitInfo )
    {
        m_GUID = unitInfo.m_GUID;
        m_TitleName = unitInfo.m_TitleName;
    }
	
	/************************************************
	 * 設定 GUID、Level 後
	 * 要執行此動作才會依照設定產生模型
	 * 			
	 ************************************************/		
	public void RestoreGameObject(out Tile outTile, string TileName)
	{
        outTile = null;
		// A zero GUID means there is nothing to build, and outTile stays null. outTile also stays
		// null when either database lookup fails.
		if(m_GUID == 0)
        {
            return;
        }

        RoleDBF roleDBF = GameDataDB.RoleDB.GetData(m_GUID);
		if( roleDBF == null ) 
		{
			return;
		}

		// Zero army and zero level each mean "take the role's default".
		if(m_ArmyGUID == 0)
        {
			m_ArmyGUID = roleDBF.ArmyID;
		}
		
		ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(m_ArmyGUID);
		if( armyDBF == null ) 
		{
			return;
		}

        if (m_Level == 0)
        {
            m_Level = roleDBF.Level;
        }
		
		// -------- Init GridManager ----------------
		GridManager gm;
		// In the editor the grid is found by object name; during play the GridManager.instance
		// singleton is used.
		if( !Application.isPlaying )
		{
            GameObject go_gm = GameObject.Find("GridManager");
			gm = go_gm.GetComponent<GridManager>();
		}
		else
		{
			gm = GridManager.instance;		
		}
		
		// -------- Init Avatar ----------------
		GameObject unit = Avatar.GenerateAvatar(roleDBF, armyDBF);
		unit.transform.parent = this.gameObject.transform;	
		unit.name = armyDBF.Body;
		unit.transform.localPosition = Vector3.zero;			
		unit.transform.localRotation = Quaternion.identity;
		
		InitUnitTB(
			gameObject.AddComponent<UnitTB>(),
			roleDBF,
			armyDBF,
			m_Level );

        // -------- Init Position ----------------
        Tile[] tiles = gm.GetComponentsInChildren<Tile>();

        // Only the first tile whose name matches is used, because the loop breaks after handling
        // it.
        foreach (Tile tile in tiles)
        {
            if (tile.name == TileName)
            {
		        UnitTB uAI = this.gameObject.GetComponent<UnitTB>();
		        
		        // Tiles open for placement set the unit's facing before it is placed.
		        if( tile.openForPlacement )
		        {
			        transform.eulerAngles = new Vector3(0, tile.angleForPlacement, 0);
		        }
		
		        if( uAI.SetOccupiedTile(tile) )
		        {
                    outTile = tile;
		        }
		        else
		        {
			        // 向附近尋找空格
			        Tile t = tile;
                    // Searches at most 20 steps. Each step tries the current tile's neighbours in
                    // order; if none can be taken, it moves to a random neighbour and tries again.
                    for (int moveCount = 0; moveCount < 20; moveCount++)
                    {
				        for( int i = 0; i < t.neighbours.Count; i++ )
				        {
					        if( uAI.SetOccupiedTile(t.neighbours[i]) )
					        {
						        break;
					        }
				        }
                        outTile = uAI.occupiedTile;
				        if( null != outTile)
				        {
					        break;
				        }
				        
                        int randTile = UnityEngine.Random.Range(0, t.neighbours.Count);
                        // With no neighbours, Range(0, 0) returns 0, this check fails, and t stays
                        // where it is.
                        if (t.neighbours.Count > randTile)
                        {
                            t = t.neighbours[randTile];
                        }
			        }			
		        }
                break;
            }
        }
	}
	
	// 使用 RoleAbility重新建立 UnitInfo 
	public void RestoreGameObjectByRoleAbility( RoleAbility rAB , string tileName)
	{		
		m_TitleName = tileName;
		// m_Type is set only here and is passed into the RoleData built in InitUnitTB.
		m_Level = rAB.Role.Lv;
		m_GUID = rAB.Role.roleGUID;
		m_ArmyGUID = rAB.Role.armyGUID;
		m_Type = rAB.Role.Type;
		
		Tile tile;
		RestoreGameObject(out tile, m_TitleName);
	}
	
	// Debug 資訊
	private string debugString( string name, string message )
	{
		return "["+name+"]"+message;
	}
	
	private void InitUnitTB(
		UnitTB unitTB, 
		RoleDBF roleDBF, 
		ArmyDBF armyDBF,
		int level )
	{		
		unitTB.factionID = roleDBF.FactionID;	
				
		RoleData role = new RoleData( roleDBF.GUID, armyDBF.GUID, m_Type );
		role.Lv = level;
		// The unit starts at the given level with zero experience.
		role.exp = 0;
		
		unitTB.ability = new RoleAbility( role );
	}

    public void setLevel(int lv)
    {
        m_Level = lv;
    }

    public void setArmy(int armyGUID)
    {
        m_ArmyGUID = armyGUID;
    }

    public void SetData(UnitData unitData)
    {
        this.m_GUID = unitData.unitInfo.GUID;
        this.m_ArmyGUID = unitData.unitInfo.ArmyGUID;
        this.m_Level = unitData.unitInfo.Level;
        this.m_Group = unitData.unitInfo.Group;
        this.m_TitleName = unitData.unitInfo.TileName;
    }
}
