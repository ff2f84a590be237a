/*
 * One picture: the atlas and the sprite in it.
 */
using System;

///========================================================
///物件名稱:TextureManagerDBF
///檔案名稱:TextureManager.json
///所屬目錄:DBF/Json/
///========================================================
public class TextureManagerDBF : BaseDBF
{
    public string AtlasName;
    public string TextureName;

    public TextureManagerDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
