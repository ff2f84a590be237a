/*
 * Rolls a drop chance for a defeated unit and awards either an angel guide card or money through
 * the shared StageSystem, then plays a short pickup animation where this object stands. The card
 * is tried first when AngelGuide is set. If AngelGuide is zero or the stage refuses the card,
 * money is tried instead. SetData copies the drop table from UnitData.
 */
using System;
using UnityEngine;

public class LootDrop : MonoBehaviour
{
    public float Rate = 0.0f;

    public int AngelGuide = 0;

    public int MinMoney = 0;
    public int MaxMoney = 0;

    /// <summary>
    /// Static and shared by every LootDrop, so it must be assigned before any DropItem call.
    /// </summary>
    public static StageSystem stageSystem;

    public void DropItem(UnitTB unit)
    {
        // Rate is a percentage: 25 gives 0.25, so a roll of 0.2 drops and 0.3 does not. Rate 100
        // always drops, because the roll never exceeds 1.
        float persent = Rate / 100.0f;
        float roll = UnityEngine.Random.Range(0.0f, 1.0f);
        if(roll <= persent)
        {
            bool dropRet = false;
            if(0 < AngelGuide)
            {
                dropRet = stageSystem.AddAngelGuide(AngelGuide);
            }

            if(dropRet == true)
            {
                AngelPictureDBF angelData = GameDataDB.AngelPictureDB.GetData(AngelGuide);

                // 生成物件與動畫
                GameObject actPlayer = new GameObject("ActPlayer");
                actPlayer.transform.position = this.transform.position;
                actPlayer.transform.rotation = this.transform.rotation;
                UnitAnimation unitAct = actPlayer.AddComponent<UnitAnimation>();
                float time = unitAct.Play("Chest_GetCard");
                // The temporary object lives only as long as the clip length that Play returned.
                GameObject.Destroy(actPlayer, time);
            }

            if(dropRet == false)
            {
                // The integer Range excludes its upper bound, so MinMoney 10 and MaxMoney 20 give
                // 10 to 19.
                int money = UnityEngine.Random.Range(MinMoney, MaxMoney);
                dropRet = stageSystem.AddMoney(money);

                if(dropRet == true)
                {
                    // 生成物件與動畫
                    GameObject actPlayer = new GameObject("ActPlayer");
                    actPlayer.transform.position = this.transform.position;
                    actPlayer.transform.rotation = this.transform.rotation;
                    UnitAnimation unitAct = actPlayer.AddComponent<UnitAnimation>();
                    float time = unitAct.Play("Chest_GetMoney");
                    GameObject.Destroy(actPlayer, time);
                }
            }
        }
    }

    public void SetData(UnitData unitData)
    {
        this.Rate = unitData.lootDrop.Rate;
        this.AngelGuide = unitData.lootDrop.AngelGuide;
        this.MinMoney = unitData.lootDrop.MinMoney;
        this.MaxMoney = unitData.lootDrop.MaxMoney;
    }
}
