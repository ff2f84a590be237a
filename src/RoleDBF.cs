/*
 * One character: name, looks, default army and level, side, voice, own skill, class trees, guide card and display flags.
 * Flag bits: 0x1 can be purged, 0x2 and 0x8 pick a body effect, 0x4 hides the title bar.
 */
using System;

///========================================================
///物件名稱:RoleDBF
///檔案名稱:Role.json
///所屬目錄:DBF/Json/
///========================================================
public class RoleDBF : BaseDBF
{
    public int RoleName;
    public int RoleImage;
    public int ArmyID;
    public int Level;
    public int FactionID;
    public int BattleOs;
    public int RoleSkill;
    public int ArmyTreeID1;
    public int ArmyTreeID2;
    public int ArmyTreeID3;
    public int AngelpictureID;
    public int DynNoteID;
    public int Flag;
    public string CloseUpShot;

    public RoleDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }

    public bool CanbePurge()
    {
        return (Flag & 0x1) != 0;
    }

    public bool isShowTitleBar()
    {
        return (Flag & 0x4) == 0;
    }

    /// <summary>
    /// The fight object of the role's body: the body model of its default army.
    /// </summary>
    public string GetBodyName()
    {
        return GameDataDB.ArmyDB.GetData(ArmyID).Body;
    }
}
