/*
 * Strips and rebuilds the unit setup on each direct child of this object, and reports which tiles
 * those units touch. ClearData removes every component except the four data components (UnitInfo,
 * AIInfo, SpawnInfo, LootDrop) and also removes each child's own children. RestoreData asks each
 * child's UnitInfo to rebuild its object. Both methods return the affected tiles through an out
 * list so the caller can refresh them.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitsLoader : MonoBehaviour
{
    /// <summary>
    /// Rebuilds units only in play mode, so edit-mode calls change nothing; the returned tile list
    /// is dropped.
    /// </summary>
    public void Initialize()
    {
        if(Application.isPlaying)
        {
            List<Tile> affectTies;
            RestoreData(out affectTies);
        }
    }
    /// <summary>
    /// Matches exact runtime types, so a subclass of a kept data type is still removed.
    /// </summary>
    public void ClearData(out List<Tile> affectTies)
    {
        Debug.Log("Clear Data " + gameObject.name);
        var childCount = gameObject.transform.childCount;
        List<Object> destroyObjects = new List<Object>();
        List<Object> destroyUnitsObjects = new List<Object>();
        affectTies = new List<Tile>();
        for (int i = 0; i < childCount; i++)
        {
            var child = gameObject.transform.GetChild(i);
            var comps = child.gameObject.GetComponents<Component>();
            for (int j = 0; j < comps.Length; j++)
            {
                if(typeof(UnitInfo) == comps[j].GetType() 
                    || typeof(AIInfo) == comps[j].GetType()
                    || typeof(SpawnInfo) == comps[j].GetType()
                    || typeof(LootDrop) == comps[j].GetType())
                    continue;
                if(typeof(UnitTB) == comps[j].GetType())
                {
                    var u = comps[j] as UnitTB;
                    affectTies.Add(u.occupiedTile);
                }

                // Every GameObject has a Transform, so this queues all of the child's own children
                // (the grandchildren) for removal, while the Transform itself is kept.
                if(typeof(Transform) == comps[j].GetType())
                {
                    var t = comps[j] as Transform;
                    for (int k = 0; k < t.childCount; k++)
                    {
                        destroyObjects.Add(t.GetChild(k).gameObject);
                    }
                }
                else if(typeof(UnitTB) == comps[j].GetType())
                {
                    DestroyImmediate(comps[j]);
                }
                else if (typeof(SkillSystem) == comps[j].GetType())
                {
                    destroyUnitsObjects.Add(comps[j]);
                }
                else
                    destroyObjects.Add(comps[j]);
            }
        }
        // SkillSystem components go to the front of the list, so they are removed before the rest.
        destroyObjects.InsertRange(0,destroyUnitsObjects);
        foreach (var obj in destroyObjects)
        {
            // Destroy only works in play mode; the edit-mode path needs DestroyImmediate.
            if (Application.isPlaying)
                Destroy(obj);
            else
                DestroyImmediate(obj);
        }
        destroyObjects.Clear();
    }

    /// <summary>
    /// Children without UnitInfo are logged and skipped, adding no tile.
    /// </summary>
    public void RestoreData(out List<Tile> affectTiles)
    {
        Debug.Log("Restore Data " + gameObject.name);
        affectTiles = new List<Tile>();

        var u = gameObject;
        
        for (int i = 0, count = u.transform.childCount; i < count; ++i)
        {
            var loader = u.transform.GetChild(i);
            if (IsUnitInfo(loader.gameObject))
            {
                Tile t = RestoreDataForUnit(loader.gameObject);
                affectTiles.Add(t);
                var tb = loader.gameObject.GetComponent<UnitTB>();
            }
            else
            {
                Debug.Log("無法辨識" + loader.name);
            }
        }

    }
    bool IsUnit(GameObject obj)
    {
        return null != obj.GetComponent<UnitTB>();
    }
    bool IsUnitInfo(GameObject obj)
    {
        return null != obj.GetComponent<UnitInfo>();
    }
    /// <summary>
    /// The object's m_TitleName is passed along, and the tile comes back from RestoreGameObject.
    /// </summary>
    Tile RestoreDataForUnit(GameObject Obj)
    {
        var info = Obj.GetComponent<UnitInfo>();
        Tile ttile;
        info.RestoreGameObject(out ttile, info.m_TitleName);
        return ttile;
    }
}
