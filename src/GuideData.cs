/*
 * One card of the angel guide: the picture it belongs to, the stages whose story bit was won
 * (GuideBits holds stage GUIDs) and the battle records of its role. Saved in system.dat.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GuideData
{
    public int AngelPictureGUID;
    public List<int> GuideBits;
    public int MaxLV;
    public int AllAtkCount;
    public int AllHealCount;
    public int UseCount;
    public int DieCount;
    public int FinalKillCount;
    public int KillCount;
    public int MaxAtkCount;

    public GuideData()
    {
        GuideBits = new List<int>();
    }
}
