/*
 * Lays out one class tree as eleven army IDs in a flat array read as four layers: index 0 is the
 * root, 1-2 the next tier, then 3-6 and 7-10. ParseJson packs Army1 to Army11 into Armys, which
 * every other method reads, so it must run first. LayerOf finds an ID's layer, GetSiblingArmy
 * lists a layer and GetChildArmy the whole next layer. GetSameSideChildArmy narrows that by each
 * record's NeedArmy and recurses.
 */
using System;
using System.Collections.Generic;

///========================================================
///資料庫轉職51 物件名稱:ArmyTreeDBF
///檔案名稱:ArmyTree.json
///所屬目錄:DBF/Json/
///備註:
///========================================================
public class ArmyTreeDBF : BaseDBF
{
    public int Army1;
    public int Army2;
    public int Army3;
    public int Army4;
    public int Army5;
    public int Army6;
    public int Army7;
    public int Army8;
    public int Army9;
    public int Army10;
    public int Army11;
    public int[] Armys = null;
    public ArmyTreeDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
        Armys = new int[11];
        Armys[0] = this.Army1;
        Armys[1] = this.Army2;
        Armys[2] = this.Army3;
        Armys[3] = this.Army4;
        Armys[4] = this.Army5;
        Armys[5] = this.Army6;
        Armys[6] = this.Army7;
        Armys[7] = this.Army8;
        Armys[8] = this.Army9;
        Armys[9] = this.Army10;
        Armys[10] = this.Army11;
    }

    /// <summary>
    /// 通過兵科ID 判斷屬於哪一個層級
    /// </summary>
    /// <param name="armyID"></param>
    /// <returns>層級</returns>
    public int LayerOf(int armyID)
    {
        // Layer i covers indices layerStart[i] through layerStart[i]+layerRange[i]-1; the same
        // tables appear in GetSiblingArmy and must stay equal. An ID stored twice reports its
        // lowest layer, and an absent one gives -1.
        int[] layerStart = new int[]{0,1,3,7};
        int[] layerRange = new int[] { 1, 2, 4, 4 };
        for (int i = 0; i < layerStart.Length; i++)
        {
            for (int j = layerStart[i]; j < layerStart[i] + layerRange[i]; j++)
            {
                if (this.Armys[j] == armyID) return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 使用兵科ID 取得其子層
    /// 在表中位於此兵科的非左側相鄰兵科
    /// </summary>
    /// <param name="armyID"></param>
    /// <returns>位於此兵科的非左側相鄰兵科</returns>
    public int[] GetChildArmy(int armyID)
    {
        // Returns every ID in the next layer regardless of branch; the last layer and unknown IDs
        // yield an empty array.
        int layer = LayerOf(armyID);
        if (layer != -1)
        {
            return GetSiblingArmy(layer + 1);
        }
        return new int[0];
    }

    /// <summary>
    /// 取得下一層可以轉職的兵科
    /// </summary>
    /// <param name="armyID"></param>
    /// <returns></returns>
    public List<int> GetSameSideChildArmy(int armyID)
    {
        // For the root, layer 1 candidates whose NeedArmy equals the root are kept, then each kept
        // ID's own results are appended after them. Candidates missing from ArmyDB are skipped.
        List<int> sameSideArmies = new List<int>();
        var childData = GetChildArmy(armyID);
        for (int i = 0, max=childData.Length; i < max; i++)
        {
            var armyDBF = GameDataDB.ArmyDB.GetData(childData[i]);
            if (armyDBF == null)
                continue;
            if (armyID == armyDBF.NeedArmy)
                sameSideArmies.Add(childData[i]);
        }
        if (sameSideArmies.Count>0)
        {
            // max is fixed before the loop, so appended descendants are not walked again here; the
            // recursion already covers them.
            for (int i = 0, max = sameSideArmies.Count; i <  max; i++)
            {
                sameSideArmies.AddRange(GetSameSideChildArmy(sameSideArmies[i]));
            }
        }
        
        return sameSideArmies;
    }

    /// <summary>
    /// 通過兵科ID取得表中相鄰兵科ID
    /// </summary>
    /// <param name="ArmyID"></param>
    /// <returns>相鄰兵科ID</returns>
    public int[] GetSiblingArmyByArmyID(int ArmyID)
    {
        List<int> sibling = new List<int>();
        
        // An unknown ID gives layer -1 and so an empty result; Remove drops only the first copy of
        // ArmyID.
        sibling.AddRange(GetSiblingArmy(LayerOf(ArmyID)));
        sibling.Remove(ArmyID);

        return sibling.ToArray();
    }

    /// <summary>
    /// 取得表中指定層級的兵科
    /// </summary>
    /// <param name="layer"></param>
    /// <returns>指定層級的兵科ID</returns>
    public int[] GetSiblingArmy(int layer)
    {
        List<int> sibling = new List<int>();
        int[] layerStart= new int[] { 0, 1, 3, 7 };
        int[] layerRange= new int[] { 1, 2, 4, 4 };

        // Out-of-range layers return an empty array, which is how GetChildArmy stops at the last
        // layer.
        if (layer < 0) return sibling.ToArray();
        if (layer >= layerStart.Length) return sibling.ToArray();
        for (int i = layerStart[layer]; i < layerStart[layer] + layerRange[layer]; i++)
        {
            sibling.Add(this.Armys[i]);
        }
        
        return sibling.ToArray();
    }

    /// <summary>
    /// 確認表中是否有指定兵科
    /// </summary>
    /// <param name="armyID"></param>
    /// <returns></returns>
    public bool Contains(int armyID)
    {
        for (int i = 0; i < this.Armys.Length; i++)
        {
            if (this.Armys[i] == armyID)
            {
                return true;
            }
        }
        return false;
    }
}
