/*
 * Fills the three story slots of a codex entry and shows a placeholder when nothing is unlocked.
 */
using UnityEngine;
public class UIGuideStory : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIGuideStory";


	public UIButton ButtonStory1;

	public UISprite SpriteStory1;

	public UILabel LabelStoryName1;

	public UIButton ButtonStory2;

	public UISprite SpriteStory2;

	public UILabel LabelStoryName2;

	public UIButton ButtonStory3;

	public UISprite SpriteStory3;

	public UILabel LabelStoryName3;

	public UISprite SpriteNoStory;

	public UILabel LabeleNoStory;

    private UIGuideStory() : base("UIGuideStory")
    {
    }

    public override void Initialize()
    {
        base.Initialize();

        LabeleNoStory.text = GameDataDB.GetString(5553);
    }

    /// <summary>
    /// Looks up the picture record by GuideID. Each slot is unlocked when the angel-guide system
    /// reports its trigger quest finished and its story ID is nonzero. An unlocked slot takes its
    /// atlas and button sprite from the title-picture texture record, and the button's userData
    /// carries the story ID. A locked slot has its UIButton component disabled and its sprite and
    /// title cleared.
    /// </summary>
    public void SetStoryData(int GuideID)
    {
        
        AngelPictureDBF pData = GameDataDB.AngelPictureDB.GetData(GuideID);
        //判斷是否有內容與是否有任務
        if (EOA4Application.instance.m_AngelGuideSystem.IsFinishQuest(pData.TriggerCondition1) && pData.StoryID1 != 0)
        {
            TextureManagerDBF pTexData = GameDataDB.TextureManagerDB.GetData(pData.TitlePicture1);
            SpriteStory1.atlas = ResourceManager.Instance.GetAtlas(pTexData.AtlasName, true);
            LabelStoryName1.text = GameDataDB.GetString(pData.TitleInfo1);
            ButtonStory1.enabled = true;
            ButtonStory1.normalSprite = pTexData.TextureName;
            SpriteStory1.gameObject.SetActive(true);
            ButtonStory1.userData = pData.StoryID1;
            
        }
        else
        {
            ButtonStory1.enabled = false;
            ButtonStory1.normalSprite = string.Empty;
            SpriteStory1.gameObject.SetActive(false);
            LabelStoryName1.text = string.Empty;
        
        }

        if (EOA4Application.instance.m_AngelGuideSystem.IsFinishQuest(pData.TriggerCondition2) && pData.StoryID2 != 0)
        {
            TextureManagerDBF pTexData = GameDataDB.TextureManagerDB.GetData(pData.TitlePicture2);
            SpriteStory2.atlas = ResourceManager.Instance.GetAtlas(pTexData.AtlasName, true);
            LabelStoryName2.text = GameDataDB.GetString(pData.TitleInfo2);
            ButtonStory2.enabled = true;
            ButtonStory2.normalSprite = pTexData.TextureName;
            SpriteStory2.gameObject.SetActive(true);
            ButtonStory2.userData = pData.StoryID2;
        }
        else
        {
            ButtonStory2.enabled = false;
            ButtonStory2.normalSprite = string.Empty;
            SpriteStory2.gameObject.SetActive(false);
            LabelStoryName2.text = string.Empty;
        }

        if (EOA4Application.instance.m_AngelGuideSystem.IsFinishQuest(pData.TriggerCondition3) && pData.StoryID3 != 0)
        {
            TextureManagerDBF pTexData = GameDataDB.TextureManagerDB.GetData(pData.TitlePicture3);
            SpriteStory3.atlas = ResourceManager.Instance.GetAtlas(pTexData.AtlasName, true);
            LabelStoryName3.text = GameDataDB.GetString(pData.TitleInfo3);
            ButtonStory3.enabled = true;
            ButtonStory3.normalSprite = pTexData.TextureName;
            SpriteStory3.gameObject.SetActive(true);
            ButtonStory3.userData = pData.StoryID3;
    
        }
        else
        {
            ButtonStory3.enabled = false;
            ButtonStory3.normalSprite = string.Empty;
            SpriteStory3.gameObject.SetActive(false);
            LabelStoryName3.text = string.Empty;
        }

        // The placeholder appears only when none of the three slots is unlocked.
        if (ButtonStory1.enabled == false
            && ButtonStory2.enabled == false
            && ButtonStory3.enabled == false)
        {
            SpriteNoStory.gameObject.SetActive(true);
        }
        else
        {
            SpriteNoStory.gameObject.SetActive(false);
        }

    }
    
}
