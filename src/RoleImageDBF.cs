/*
 * The models, materials and the head, bust and army atlases and sprites of one character's look.
 */
using System;

///========================================================
///物件名稱:RoleImageDBF
///檔案名稱:RoleImage.json
///所屬目錄:DBF/Json/
///========================================================
public class RoleImageDBF : BaseDBF
{
    public string Face;
    public string Hair;
    public string Parts1;
    public string Parts2;
    public string Parts3;
    public string DieBody;
    public string DieFace;
    public string FaceMaterial;
    public string HairMaterial;
    public string Parts1Material;
    public string Parts2Material;
    public string Parts3Material;
    public string AtlasHead;
    public string SpriteHead;
    public string SpriteHead2;
    public string AtlasBust;
    public string SpriteBust;
    public string SpriteBustEyeClose;
    public string AtlasArmy;

    public RoleImageDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
