/// <summary>
/// Shows a chapter's name and number. Initialize sets two base string IDs, and SetChapterString
/// adds the index to each, so index 2 reads strings 532 and 5509.
/// </summary>
public class UIChangeChapter : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIChangeChapter";

    public UILabel LabelChapterName;
    public UILabel LabelChapterNo;

    int ChapterNameID;
    int ChapterNoID;
    UIChangeChapter() : base(GUI_SMARTOBJECT_NAME) { }


    public override void Initialize()
    {
        base.Initialize();

        ChapterNameID = 530;
        ChapterNoID = 5507;
    }

    public void SetChapterString(int index)
    {
        LabelChapterName.text = GameDataDB.GetString(ChapterNameID + index);
        LabelChapterNo.text = GameDataDB.GetString(ChapterNoID + index);
    }
}
