/*
 * Runs the picture-guide screen, where the player switches between a role list and a monster list
 * and opens detail panels for single entries. begin adds five UI panels, hooks their buttons
 * through connect, and opens the role list on page 1. NowType records which view is showing, and
 * every click handler branches on it or updates it. The close handlers use it to step back from a
 * detail view to its list, or to pop the whole state from a list. nowChoose carries the id of the
 * picked card into the info and story panels, and isStoryState links a story launch to suspend and
 * resume.
 */
using UnityEngine;
using GameFramework;

/// <summary>
/// 查看图鉴的状态
/// </summary>
public class AngelGuideState : EOA4ScenesState
{
    /// <summary>
    /// Which view is showing: a list (Role, Monster), a role detail tab (CardInfo1, CardInfo2,
    /// CardStory) or a monster detail. The close handlers map the three role tabs back to Role and
    /// MonsterInfo back to Monster.
    /// </summary>
    public enum GuideType
    {
        None = 0,
        Role = 1,
        Monster = 2,
        CardInfo1 = 3,
        CardInfo2 = 4,
        CardStory = 5,
        MonsterInfo = 6,
    }

    // 图鉴系统
    private AngelGuideSystem AngelGuideSystem;

    // UI
    private UIMainGuide MainGuide; //右下角的图鉴
    /// <summary>
    /// Each panel is created in begin and set to null in end, so it can be used only between those
    /// two calls.
    /// </summary>
    private UIGuideCardInfo GuideCardInfo;//角色的卡片资料
    private UIGuideMonsterInfo GuideMonsterInfo;//怪物的卡片资料
    private UIGuideStory GuideStory;//角色故事
    private UIGuideButton GuideButton; //关闭按钮

    // 当前页
    private int nowPage;
    //当前的总页数
    private int MaxPage;
    // 当前选择的图鉴Index
    private int nowChoose;
    // 当前的角色图鉴数据
    private GuideData NowRoleData;
    //当前的角色资料数据
    private RoleDBF NowRoleDBF;
    // 存储角色用的
    private GameObject myAvatar;
    // 角色创建成功的camera
    private Camera avatatCamera;
    // 存储camera的物件
    private GameObject objCamera;
    //当前的状态
    private GuideType NowType;

    /// <summary>
    /// Picks up the guide system from the application instance once. SetMaxPage and
    /// OnGotoCardInfo2Click read their lists and data from it later.
    /// </summary>
    public AngelGuideState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
        AngelGuideSystem = EOA4Application.instance.m_AngelGuideSystem;
    }

    public override void begin()
    {
        Debug.Log("AngelGuideState BEGIN");
        base.begin();

        MainGuide = gameApplication.guiManager.AddGUI<UIMainGuide>(typeof(UIMainGuide).Name);
        GuideCardInfo = gameApplication.guiManager.AddGUI<UIGuideCardInfo>(typeof(UIGuideCardInfo).Name);
        GuideButton = gameApplication.guiManager.AddGUI<UIGuideButton>(typeof(UIGuideButton).Name);
        GuideMonsterInfo = gameApplication.guiManager.AddGUI<UIGuideMonsterInfo>(typeof(UIGuideMonsterInfo).Name);
        GuideStory = gameApplication.guiManager.AddGUI<UIGuideStory>(typeof(UIGuideStory).Name);

        // connect reads buttons from the panels just added, so it has to run after AddGUI and
        // Initialize.
        gameApplication.guiManager.Initialize();

        // 手动连接Connect
        connect();
        // NowType has to be set before SetMaxPage, because SetMaxPage picks the role or monster
        // list from it.
        NowType = GuideType.Role;
        isStoryState = false;

        SetMaxPage();
        nowPage = 1;
        MainGuide.ChangePage(nowPage,NowType);
        MainGuide.Show();
        GuideButton.Show();
        GuideButton.ShowMainRoleGuide();
    }

    public override void end()
    {
        Debug.Log("AngelGuideState End");

        // Panels are removed by the same type-name keys that begin used to add them.
        gameApplication.guiManager.DeleteGUI(typeof(UIMainGuide).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideCardInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideButton).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideMonsterInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIGuideStory).Name);

        nowPage = 0;
        nowChoose = 0;
        MainGuide = null;
        GuideCardInfo = null;
        GuideMonsterInfo = null;
        GuideStory = null;
        GuideButton = null;
    }

    public override void update()
    {
        base.update();
    }
    /// <summary>
    /// Set only when a story id is launched from the story panel. suspend and resume use it to swap
    /// the story panel for the story background and back again.
    /// </summary>
    private bool isStoryState = false;
    /// <summary>
    /// Unhooks every handler so clicks do not reach this state while it is suspended. When a story
    /// was launched, it also hides the card and story panels and shows the story background.
    /// </summary>
    public override void suspend()
    {
        disconnect();

        if (isStoryState)
        {
            GuideButton.SpriteStoryBG.gameObject.SetActive(isStoryState);
            GuideButton.PanelCardInfo.gameObject.SetActive(false);
            GuideStory.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Re-hooks the handlers and, after a story, restores the panels and clears the flag so a later
    /// plain suspend leaves them alone.
    /// </summary>
    public override void resume()
    {
        connect();
        if (isStoryState)
        {
            isStoryState = false;
            GuideButton.SpriteStoryBG.gameObject.SetActive(false);
            GuideButton.PanelCardInfo.gameObject.SetActive(true);
            GuideStory.gameObject.SetActive(true);
        }
    }

    #region Connect & Disconnect

    /// <summary>
    /// Each += here has a matching -= in disconnect. Because delegates stack, hooking twice without
    /// unhooking makes a handler fire twice per click after resume.
    /// </summary>
    private void connect()
    {
        //=== UIGuideButton ===
        GuideButton.onCloseButtonClick += OnClickRightCancel;//返回角色扭曲征库

        //=== MainGuide ===
        UIEventListener.Get(MainGuide.ButtonUpArrow.gameObject).onClick += OnUpArrowClick; //向上按钮
        UIEventListener.Get(MainGuide.ButtonDownArrow.gameObject).onClick += OnDownArrowClick;//向下按钮

        // Every card slot shares one handler, which tells the slots apart by the userData on the
        // clicked card.
        foreach (UIGuideCard item in MainGuide.CardList)
            UIEventListener.Get(item.gameObject).onClick += OnGotoCardInfoByMain;//选到卡片

        //=== UIGuideButton: 资料 ===
        UIEventListener.Get(GuideButton.ButtonClose.gameObject).onClick += OnCloseClick; //返回主界面

        //角色的卡片
        UIEventListener.Get(GuideButton.ButtonInfo1.gameObject).onClick += OnGotoCardInfo1Click;//角色简介
        UIEventListener.Get(GuideButton.ButtonInfo2.gameObject).onClick += OnGotoCardInfo2Click;//主角开机数据
        UIEventListener.Get(GuideButton.ButtonStory.gameObject).onClick += OnGotoRoleStoryClick; //剧情
        UIEventListener.Get(GuideButton.ButtonRole.gameObject).onClick += OnGotoMainRoleClick; //返回主角的列表
        UIEventListener.Get(GuideButton.ButtonMonster.gameObject).onClick += OnGotoMainMonsterClick; //怪物的列表

        // All three story buttons share OnGotoStoryClick, which reads the story id from each
        // button's userData.
        UIEventListener.Get(GuideStory.ButtonStory1.gameObject).onClick += OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory2.gameObject).onClick += OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory3.gameObject).onClick += OnGotoStoryClick;
    }

    private void disconnect()
    {
        //=== UIGuideButton ===
        GuideButton.onCloseButtonClick -= OnClickRightCancel;
        // === MainGuide ===
        UIEventListener.Get(MainGuide.ButtonUpArrow.gameObject).onClick -= OnUpArrowClick; //向上按钮
        UIEventListener.Get(MainGuide.ButtonDownArrow.gameObject).onClick -= OnDownArrowClick;//向下按钮

        foreach (UIGuideCard item in MainGuide.CardList)
            UIEventListener.Get(item.gameObject).onClick -= OnGotoCardInfoByMain;//选到卡片

        //=== UIGuideButton: 资料 ===
        UIEventListener.Get(GuideButton.ButtonClose.gameObject).onClick -= OnCloseClick; //返回主界面

        //角色的卡片
        UIEventListener.Get(GuideButton.ButtonInfo1.gameObject).onClick -= OnGotoCardInfo1Click;//角色简介
        UIEventListener.Get(GuideButton.ButtonInfo2.gameObject).onClick -= OnGotoCardInfo2Click;//主角开机数据
        UIEventListener.Get(GuideButton.ButtonStory.gameObject).onClick -= OnGotoRoleStoryClick; //剧情
        UIEventListener.Get(GuideButton.ButtonRole.gameObject).onClick -= OnGotoMainRoleClick; //返回主角的列表
        UIEventListener.Get(GuideButton.ButtonMonster.gameObject).onClick -= OnGotoMainMonsterClick; //怪物的列表

        UIEventListener.Get(GuideStory.ButtonStory1.gameObject).onClick -= OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory2.gameObject).onClick -= OnGotoStoryClick;
        UIEventListener.Get(GuideStory.ButtonStory3.gameObject).onClick -= OnGotoStoryClick;

    }
    #endregion

    #region Button Click

    /// <summary>
    ///向上
    /// </summary>
    private void OnUpArrowClick(GameObject go)
    {
        // Pages run from 1 to MaxPage. On page 1, or when MaxPage is 0, nothing changes.
        if (nowPage <= MaxPage && nowPage > 1)
        {
            nowPage--;
            MainGuide.ChangePage(nowPage,NowType);
        }
    }
    /// <summary>
    /// 向下
    /// </summary>
    private void OnDownArrowClick(GameObject go)
    {
        // Moves forward only while a later page exists. With 15 entries MaxPage is 3, so page 3 is
        // the last one reached.
        if (nowPage >= 1 && nowPage < MaxPage)
        {
            nowPage++;
            MainGuide.ChangePage(nowPage,NowType);
        }
    }
    /// <summary>
    ///关闭
    /// </summary>
    private void OnCloseClick(GameObject go)
    {
        Debug.Log("OnClickRightCancel");
        // Applies the same back-navigation as OnClickRightCancel. From a list it leaves the state,
        // and from a detail view it returns to the matching list. nowPage is left as it was, so
        // the list reopens on the page it showed before.
        switch (NowType)
        {
            case GuideType.Role:
            case GuideType.Monster:
                //====== 离开采集 ========
                gameApplication.PopState();
                break;
            case GuideType.CardInfo1:
            case GuideType.CardInfo2:
            case GuideType.CardStory:
                GuideCardInfo.Hide();
                GuideStory.Hide();
                MainGuide.Show();
                NowType = GuideType.Role;
                GuideButton.ShowMainRoleGuide();
                SetMaxPage(); //设置最大Page数
                break;
            case GuideType.MonsterInfo:
                GuideMonsterInfo.Hide();
                MainGuide.Show();
                NowType = GuideType.Monster;
                GuideButton.ShowMainMonsterGuide();
                SetMaxPage(); //设置最大Page数
                break;
        }
    }

    /// <summary>
    /// 转换至主角的列表
    /// </summary>
    private void OnGotoMainRoleClick(GameObject go)
    {
        // Switching lists always restarts at page 1. SetMaxPage then recomputes the page count and
        // label for the role list.
        NowType = GuideType.Role;
        nowPage = 1;
        MainGuide.ChangePage(nowPage,NowType);
        GuideButton.ShowMainRoleGuide();
        SetMaxPage();
        MainGuide.Show();
    }
    /// <summary>
    /// 转换至怪物的列表
    /// </summary>
    private void OnGotoMainMonsterClick(GameObject go)
    {
        NowType = GuideType.Monster;
        nowPage = 1;
        MainGuide.ChangePage(nowPage, NowType);
        GuideButton.ShowMainMonsterGuide();
        SetMaxPage();
        MainGuide.Show();
    }
    /// <summary>
    /// 卡片被选
    /// </summary>
    private void OnGotoCardInfoByMain(GameObject go)
    {
        //去角色情报
        nowChoose = (int)go.GetComponent<UIGuideCard>().userData;
        
        // Pictures that are not open are ignored, so a locked card leaves the view and NowType
        // unchanged.
        if(!MainGuide.IsOpenPicture(nowChoose))
        {
            return;
        }
        Debug.Log("nowChoose:" + nowChoose);
        AngelPictureDBF data = GameDataDB.AngelPictureDB.GetData(nowChoose);
        if (NowType == GuideType.Role)
        {
            GuideCardInfo.SetCardInfo1(data);
            GuideCardInfo.OpenCardInfo1();
            GuideButton.ShowCardInfo1Mode();
            GuideCardInfo.Show();
            NowType = GuideType.CardInfo1;
        }
        else if(NowType == GuideType.Monster)
        {
            GuideMonsterInfo.SetMonsterInfo(data);
            GuideMonsterInfo.Show();
            GuideButton.ShowMonsterInfoMode();
            NowType = GuideType.MonsterInfo;
        }
        // Runs after either branch, so the list is hidden once a detail panel has taken over.
        MainGuide.Hide();
    }


    /// <summary>
    /// 卡片情报
    /// </summary>
    private void OnGotoCardInfo1Click(GameObject go)
    {
        NowType = GuideType.CardInfo1;
        // Reloads the picture record for nowChoose, so coming back from another tab shows the same
        // card.
        AngelPictureDBF data = GameDataDB.AngelPictureDB.GetData(nowChoose);
        GuideCardInfo.SetCardInfo1(data);
        GuideCardInfo.OpenCardInfo1();
        GuideCardInfo.Show();
        GuideStory.Hide();
        GuideButton.ShowCardInfo1Mode();
    }
    /// <summary>
    /// 卡片资料2
    /// </summary>
    private void OnGotoCardInfo2Click(GameObject go)
    {
        NowType = GuideType.CardInfo2;
        // Unlike the first tab, this one draws on the guide system's data for the card instead of
        // AngelPictureDB.
        GuideData roleData = AngelGuideSystem.GetGuideData(nowChoose);
        GuideCardInfo.SetCardInfo2(roleData);
        GuideCardInfo.OpenCardInfo2();
        GuideCardInfo.Show();
        GuideStory.Hide();
        GuideButton.ShowCardInfo2Mode();
    }
    /// <summary>
    /// 角色故事
    /// </summary>
    private void OnGotoRoleStoryClick(GameObject go)
    {
        NowType = GuideType.CardStory;
        GuideButton.ShowStoryMode();
        GuideStory.SetStoryData(nowChoose);
        GuideStory.Show();
        GuideCardInfo.Hide();
    }

    /// <summary>
    /// 查看剧情
    /// </summary>
    private void OnGotoStoryClick(GameObject go)
    {
        UIButton bt = go.GetComponent<UIButton>();
        int storyID = (int)bt.userData;
        // Only positive ids start a story. The flag is raised before the launch so that suspend
        // sees it.
        if (storyID > 0)
        {
            isStoryState = true;
            EventCommand.StoryUI(storyID, true);
        }
    }

    /// <summary>
    ///离开
    /// </summary>
    private void OnClickRightCancel()
    {
        Debug.Log("OnClickRightCancel");
        switch (NowType)
        {
            case GuideType.Role:
            case GuideType.Monster:
                //====== 离开采集 ========
                gameApplication.PopState();
                break;
            case GuideType.CardInfo1:
            case GuideType.CardInfo2:
            case GuideType.CardStory:
                GuideCardInfo.Hide();
                GuideStory.Hide();
                MainGuide.Show();
                NowType = GuideType.Role;
                GuideButton.ShowMainRoleGuide();
                SetMaxPage(); //设置最大Page数
                break;
            case GuideType.MonsterInfo:
                GuideMonsterInfo.Hide();
                MainGuide.Show();
                NowType = GuideType.Monster;
                GuideButton.ShowMainMonsterGuide();
                SetMaxPage(); //设置最大Page数
                break;
        } 
    }
    

    #endregion

    /// <summary>
    /// 设置最大Page数
    /// </summary>
    public void SetMaxPage()
    {
        if (NowType == GuideType.Role)
        {
            // The page count is a ceiling over 7 entries per page. For example, 15 roles gives
            // 15/7 = 2 with remainder 1, so MaxPage is 3, while 14 gives exactly 2 and an empty
            // list gives 0. For any other NowType, MaxPage keeps its previous value, but the label
            // is still rewritten.
            MaxPage = AngelGuideSystem.RoleList.Count / 7;

            if (AngelGuideSystem.RoleList.Count % 7 != 0)
                MaxPage++;
        }
        else if (NowType == GuideType.Monster)
        {
            MaxPage = AngelGuideSystem.MonsterList.Count / 7;

            if (AngelGuideSystem.MonsterList.Count % 7 != 0)
                MaxPage++;
        }

        MainGuide.LabelMaxCount.text = MaxPage.ToString();
    }
}
