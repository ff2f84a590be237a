/*
 * Detail view for a codex character with two pages. Page one follows the picture record to its
 * role record for the story text and to its texture record for the atlas and sprite. Page two
 * lists battle statistics from a GuideData. OpenCardInfo1 and OpenCardInfo2 show one page and hide
 * the other.
 */
using System.Text;
using UnityEngine;
public class UIGuideCardInfo : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGuideCardInfo";

	public GameObject PanelInfo1;

	public UILabel LabelInfoNote;

	public UILabel LabelName;

	public UILabel LabelNick;

	public UILabel LabelStory;

	public UILabel LabelStoryName;

	public GameObject PanelInfo2;

	public UILabel LabelGrowingTitle;

	public UILabel LabelInfo2Note;

	public UISprite SpritePICBox;

    private UIGuideCardInfo() : base("UIGuideCardInfo")
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        LabelStoryName.text = GameDataDB.GetString(5550);
        LabelGrowingTitle.text = GameDataDB.GetString(5551);
    }

    public void SetCardInfo1(AngelPictureDBF data)
    {
        LabelName.text = GameDataDB.GetString(data.PictureName);
        LabelNick.text = GameDataDB.GetString(data.Nickname);
        LabelInfoNote.text = GameDataDB.GetString(data.RoleInfo);

        RoleDBF pDataRole = GameDataDB.RoleDB.GetData(data.RoleID);
        // The story comes from the linked role record rather than the picture record itself.
        LabelStory.text = GameDataDB.GetString(pDataRole.DynNoteID);

        TextureManagerDBF pData = GameDataDB.TextureManagerDB.GetData(data.TexManager);
        SpritePICBox.atlas = ResourceManager.Instance.GetAtlas(pData.AtlasName, true);
        SpritePICBox.spriteName = pData.TextureName;
    }

    public void SetCardInfo2(GuideData data)
    {
        // Each of the eight lines is a localised caption immediately followed by its value, with
        // no separator, ending in a newline. For example, a MaxLV of 30 gives the caption then 30.
        // The label text is replaced as a whole.
        LabelInfo2Note.text = string.Empty;
        StringBuilder pBuilder = new StringBuilder();

        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5538), data.MaxLV);
        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5539), data.AllAtkCount);
        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5540), data.MaxAtkCount);
        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5541), data.KillCount);
        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5542), data.AllHealCount);
        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5543), data.UseCount);
        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5544), data.DieCount);
        pBuilder.AppendFormat("{0}{1}\n", GameDataDB.GetString(5545), data.FinalKillCount);
        LabelInfo2Note.text = pBuilder.ToString();
    }

    public void OpenCardInfo1()
    {
        PanelInfo1.SetActive(true);
        PanelInfo2.SetActive(false);
    }

    public void OpenCardInfo2()
    {
        PanelInfo1.SetActive(false);
        PanelInfo2.SetActive(true);
    }
}
