/*
 * Detail view for a codex monster. It reads name and info from the picture record, the story from
 * its linked role record, and the portrait atlas and sprite from its texture record.
 */
using UnityEngine;
public class UIGuideMonsterInfo : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGuideMonsterInfo";

	public UILabel LabelInfoNote;

	public UILabel LabelName;

	public UILabel LabelStory;

	public UILabel LabelStoryName;

	public UISprite SpritePICBox;

    private UIGuideMonsterInfo() : base("UIGuideMonsterInfo")
    {
    }

    public override void Initialize()
    {
        base.Initialize();


        // Uses a different caption from the character view's story heading.
        LabelStoryName.text = GameDataDB.GetString(5552);
    }

    public void SetMonsterInfo(AngelPictureDBF data)
    {
        LabelName.text = GameDataDB.GetString(data.PictureName);
        LabelInfoNote.text = GameDataDB.GetString(data.RoleInfo);

        RoleDBF pDataRole = GameDataDB.RoleDB.GetData(data.RoleID);
        LabelStory.text = GameDataDB.GetString(pDataRole.DynNoteID);

        TextureManagerDBF pData = GameDataDB.TextureManagerDB.GetData(data.TexManager);
        SpritePICBox.atlas = ResourceManager.Instance.GetAtlas(pData.AtlasName, true);
        SpritePICBox.spriteName = pData.TextureName;
    }
}
