/*
 * Holds the save and load screen's widgets and fills their text. Initialize caches ten chapter
 * names from string ids 6201 to 6210 and twenty chapter-part names from 6221 to 6240.
 * SetButtonContinue reads the auto save header and shows its chapter and part from those caches.
 * The continue button is enabled only when a readable auto save file exists.
 */
using UnityEngine;
using System.IO;

internal class UISaveLoad : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UISaveLoad";

    #region.Inspector.

    public float duration = 0.1f;

    public UILabel LabelListTitle;
    public UIButton[] ButtonList;
    public UILabel[] LabelFileNumberList;
    public UILabel[] LabelFileChapterList;
    public UIButton ButtonUpArrow;
    public UIButton ButtonDownArrow;
    public UIButton ButtonContinue;
    public UILabel LabelButtonContinue;
    public UILabel LabelContinueChapter;

    public UILabel LabelInfoTitle;
    public UISprite SpriteFilePic;
    public UILabel LabelQuestName;
    public UILabel LabelChapter;
    public UILabel LabelSaveTimeTitle;
    public UILabel LabelSaveTimeValue;
    public UILabel LabelLocationTitle;
    public UILabel LabelLocationValue;
    public UILabel LabelPlayTimeTitle;
    public UILabel LabelPlayTimeValue;
    public UIButton ButtonSave;
    public UILabel LabelButtonSave;
    public UILabel LabelButtonClose;
    public UILabel LabelPage;
    #endregion

    public Vector3 selected = Vector3.zero;

    /// <summary>
    /// These sizes must match the loops in Initialize, 10 and 20.
    /// </summary>
    [HideInInspector]
    public string[] strChapter = new string[10];
    [HideInInspector]
    public string[] strChapterPart = new string[20];

    private UISaveLoad()
        : base(GUI_SMARTOBJECT_NAME)
    { }

    public override void Initialize()
    {
        base.Initialize();

        for (int i = 0; i < 10; i++)
        {
            strChapter[i] = GameDataDB.GetString(6201 + i);
        }

        for (int i = 0; i < 20; i++)
        {
            strChapterPart[i] = GameDataDB.GetString(6221 + i);
        }
    }

    public UIButton getButton(int Index)
    {
        // -1 means no button. Otherwise the first button whose userData equals the index is
        // returned, or null. Each button's userData must hold a boxed int for the cast to work.
        if (Index == -1)
        {
            return null;
        }

        foreach (UIButton button in ButtonList)
        {
            if ((int)button.userData == Index)
            {
                return button;
            }
        }

        return null;
    }

    public void SetButtonContinue(bool state)
    {
        // Cleared first, so the button stays disabled with empty labels unless a readable auto
        // save exists.
        ClearButtonContinue();

        string autoSaveName = EOA4Application.instance.m_SaveloadSystem.GetAutoSaveFileName();

        LabelButtonContinue.text = GameDataDB.GetString(6247);

        if (File.Exists(autoSaveName) == true)
        {
            
            SaveHeader autoHeader = EOA4Application.instance.m_SaveloadSystem.LoadHeader(autoSaveName);

            // A null header logs an error and leaves the button disabled.
            if (autoHeader == null)
            {
                Debug.LogError("autoSaveName Header error");
                return;
            }

            // m_Chapter is one-based and m_ChapterPart zero-based: chapter 2, part 3 reads
            // strChapter[1] + strChapterPart[3].
            LabelContinueChapter.text = strChapter[autoHeader.m_Chapter - 1] + 
                strChapterPart[autoHeader.m_ChapterPart];

            // state takes effect only when the auto save file exists.
            ButtonContinue.isEnabled = state;
        }
        else
        {
            Debug.Log("autoSave == null");
            // With no auto save file, the button's four sprite names are replaced with names read
            // from the string table.
            ButtonContinue.normalSprite = GameDataDB.GetString(6248);
            ButtonContinue.hoverSprite = GameDataDB.GetString(6249);
            ButtonContinue.pressedSprite = GameDataDB.GetString(6250);
            ButtonContinue.disabledSprite = GameDataDB.GetString(6251);
            return;
        }
    }

    public void ClearButtonContinue()
    {
        LabelButtonContinue.text = string.Empty;
        LabelContinueChapter.text = string.Empty;
        ButtonContinue.isEnabled = false;
    }

    public void ClearFileListText()
    {
        // Only the first six chapter labels are cleared, so LabelFileChapterList needs at least
        // six entries.
        for (int i = 0; i < 6; i++)
        {
            LabelFileChapterList[i].text = string.Empty;
        }
    }

}
