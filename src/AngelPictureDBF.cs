/*
 * Holds one role's picture record as plain integer IDs: picture type, name, texture info, usable
 * picture count, nickname and role text, plus three fixed story slots. Each slot has a title, a
 * title background, a trigger condition and a story ID, kept as separate numbered fields rather
 * than an array.
 */
using System;

///========================================================
///資料庫天使圖檔 物件名稱:AngelPictureDBF
///檔案名稱:AngelPicture.json
///所屬目錄:DBF/Json/
///備註:
///========================================================
public class AngelPictureDBF : BaseDBF
{
	///<summary>
	///RoleID:對應角色
	///[DBF###以上是自動產生的Deffine，以下是舊格式Deffine]
	///</summary>	
    public int RoleID;

	///<summary>
	///PictureType:圖檔類別
	///</summary>
    public int PictureType;

	///<summary>
	///PictureName:完整路徑
	///</summary>
    public int PictureName;

	///<summary>
	///TexManager:圖檔資訊
	///</summary>
    public int TexManager;

	///<summary>
	///PictureCount:可用圖片數量
	///</summary>
    public int PictureCount;

	///<summary>
	///Nickname:屬性名稱
	///</summary>
    public int Nickname;

	///<summary>
	///RoleInfo:角色資訊
	///</summary>
    public int RoleInfo;

	///<summary>
	///TitleInfo1:故事標題1
	///</summary>
    public int TitleInfo1;

	///<summary>
	///TitlePicture1:標題底圖1
	///</summary>
    public int TitlePicture1;

	///<summary>
	///TriggerCondition1:觸發條件ID1
	///</summary>
    public int TriggerCondition1;

	///<summary>
	///StoryID1:故事ID1
	///</summary>
    public int StoryID1;

	///<summary>
	///TitleInfo2:故事標題2
	///</summary>
    public int TitleInfo2;

	///<summary>
	///TitlePicture2:標題底圖2
	///</summary>
    public int TitlePicture2;

	///<summary>
	///TriggerCondition2:觸發條件ID2
	///</summary>
    public int TriggerCondition2;

	///<summary>
	///StoryID2:故事ID2
	///</summary>
    public int StoryID2;

	///<summary>
	///TitleInfo3:故事標題3
	///</summary>
    public int TitleInfo3;

	///<summary>
	///TitlePicture3:標題底圖3
	///</summary>
    public int TitlePicture3;

	///<summary>
	///TriggerCondition3:觸發條件ID3
	///</summary>
    public int TriggerCondition3;

	///<summary>
	///StoryID3:故事ID3
	///</summary>
    public int StoryID3;

    public AngelPictureDBF(){}

    /// <summary>
    /// Left empty: every value is a plain field and nothing is derived, unlike ArmyAbilityDBF,
    /// which builds SkillList.
    /// </summary>
    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
