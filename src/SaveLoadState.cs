/*
 * Runs the save/load screen as one game state; the mode comes from state, which SetState must set
 * before begin, and it decides the titles, which click handlers are wired and whether empty slots
 * can be picked. Slots are shown six per page. Clicking a slot selects it: its button is raised by
 * a tween offset and the detail panel is filled from the file's header. A second click on the same
 * slot, or the action button, saves or loads it. Overwriting an existing file goes through a
 * pushed OK/cancel state, whose OK callback reuses the stored fileName and SelectBtnIndex. end
 * keeps the page and the selected column in resetSaveLoadData, so later begins restore them, while
 * the first begin jumps to the slot from GetSaveNewSlot.
 */
using UnityEngine;
using System.IO;
using GameFramework;

public class SaveLoadState : EOA4ScenesState
{
    /// <summary>
    /// Marks the autosave entry in SelectBtnIndex. It is kept apart from -1, which means no
    /// selection, and from slot indices, which start at 0.
    /// </summary>
    const int autoSaveIndex = -2;
    /// <summary>
    /// Slot buttons per page. A slot's absolute index is pageIndex * OneFilePage + button column,
    /// so page 2, column 3 gives slot 15.
    /// </summary>
    const int OneFilePage = 6;
    /// <summary>
    /// True until the first begin has run. After that, begin restores the previous page and
    /// selection instead of jumping to the new-save slot.
    /// </summary>
    bool IsFirst;

    UISaveLoad saveLoad;

    /// <summary>
    /// Add and Remove callbacks both branch on this value. If it changed between begin and end,
    /// Remove would detach a different handler set from the one attached.
    /// </summary>
    SLState state;

    int pageIndex;
    /// <summary>
    /// Absolute slot index of the selection, -1 for none, or autoSaveIndex for the autosave entry.
    /// </summary>
    int SelectBtnIndex;

    /// <summary>
    /// Target of a pending overwrite, kept in a field because SaveFile runs later from the
    /// confirmation box callback.
    /// </summary>
    string fileName;

    /// <summary>
    /// The currently raised button and its resting local position. The old button must be tweened
    /// back to mPos before mPos is overwritten.
    /// </summary>
    GameObject moveButton;
    Vector3 mPos;
    /// <summary>
    /// Overwritten from the UI in begin.
    /// </summary>
    float duration = 0.1f;
    Vector3 selected = Vector3.zero;

    /// <summary>
    /// Lives as long as this state object, so what end writes here is still there for ResetSaveLoad
    /// on the next begin.
    /// </summary>
    ResetSaveLoadData resetSaveLoadData = new ResetSaveLoadData();

    public SaveLoadState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
        IsFirst = true;
    }

    //////////////////////////////////////////////////////////////////

    public override void begin()
    {
        Debug.Log("SaveLoadState begin");
        base.begin();

        saveLoad = gameApplication.guiManager.AddGUI<UISaveLoad>(typeof(UISaveLoad).Name);
        gameApplication.guiManager.Initialize();

        pageIndex = 0;
        // Tween time and raise offset come from the UI and replace the field defaults.
        duration = saveLoad.duration;
        selected = saveLoad.selected;

        // Reads state, so the mode must already be set at this point.
        InitialUIByState();
        
        UISaveLoadAddCallBack();

        saveLoad.ShowNow();
        
        
        // Fills the current page; the first-begin branch below refreshes again after moving to
        // another page.
        RefreshFileList();
        
        
        
        // The autosave (Continue) button is turned off when saving and on when loading.
        if (state == SLState.Save)
        {
            saveLoad.SetButtonContinue(false);
        }
        else
        {
            saveLoad.SetButtonContinue(true);
        }

        
        
        if (IsFirst == true)
        {            
            // Slot 14, for example, gives page 14 / 6 = 2 and button column 14 % 6 = 2.
            int vSaveNewSlot = gameApplication.m_SaveloadSystem.GetSaveNewSlot();
            pageIndex = vSaveNewSlot / OneFilePage;
            RefreshFileList();
            ClearUIValue();

            string FileName = gameApplication.m_SaveloadSystem.GetSaveFileName(vSaveNewSlot);
            // Only a slot that already has a file is raised and selected; SetButtonSave below
            // shows the action button either way.
            if (File.Exists(FileName))
            {
                moveButton = saveLoad.getButton(vSaveNewSlot % OneFilePage).gameObject;
                mPos = moveButton.transform.localPosition;

                TweenPosition.Begin(moveButton, duration, mPos + selected).method = UITweener.Method.EaseInOut;
                SelectBtnIndex = vSaveNewSlot;

                SetUIValue(FileName, vSaveNewSlot);
            }

            SetButtonSave();

            IsFirst = false;
        }
        else
        {
            // Later begins restore the page and selection recorded by end.
            ResetSaveLoad();
        }

    }

    public override void end()
    {
        // Must run before DeleteGUI because it reads userData from moveButton's UIButton.
        SetSaveLoadData();

        UISaveLoadRemoveCallBack();

        gameApplication.guiManager.DeleteGUI(typeof(UISaveLoad).Name);
        Debug.Log("SaveLoadState End");

    }

    public override void update()
    {
        base.update();
    }

    public override void suspend()
    {
        // While suspended, handlers are detached so clicks cannot change the selection or fileName
        // until resume reattaches them.
        UISaveLoadRemoveCallBack();
    }

    public override void resume()
    {
        UISaveLoadAddCallBack();
    }

    //-------------------------------------------------

    public void SetState(SLState value)
    {
        state = value;
    }

    public SLState GetState()
    {
        return state;
    }

    public int GetStateforInt()
    {
        return (int)state;
    }

    //-------------------------------------------------

    void OnClickButtonSave(GameObject go)
    {
        // SelectBtnIndex is an absolute slot index here.
        fileName = gameApplication.m_SaveloadSystem.GetSaveFileName(SelectBtnIndex);
        OKCancelBoxState okCancelBoxState = gameApplication.gameStateService.getState("OKCancelBoxState") as OKCancelBoxState;

        // An empty slot is saved at once; an existing file needs confirmation first.
        if (File.Exists(fileName) == false)
        {
            gameApplication.m_SaveloadSystem.Save(fileName);

            SetUIValue(fileName, SelectBtnIndex);
            RefreshFileList();
        }
        else
        {
            okCancelBoxState.SetBoxType(BoxStyle.OK_OR_CANCEL);
            okCancelBoxState.SetDisplayMsg(GameDataDB.GetString(6252));

            okCancelBoxState.SetButtonOK(GameDataDB.GetString(6057));
            okCancelBoxState.SetButtonCancel(GameDataDB.GetString(6060));

            // Drops handlers left on the shared box from earlier uses, so OK fires only SaveFile.
            okCancelBoxState.ClearCallBack();
            okCancelBoxState.ClickButtonOK += new OKCancelBoxState.OKCancelCallBack(SaveFile);

            gameApplication.PushState("OKCancelBoxState");
        }

        RefreshFileList();

    }

    /// <summary>
    /// Called by the confirmation box's OK button. It overwrites the file in fileName, then
    /// refreshes the panel and the list.
    /// </summary>
    void SaveFile()
    {
        Debug.Log("SaveFile ");
        gameApplication.m_SaveloadSystem.Save(fileName);
        SetUIValue(fileName, SelectBtnIndex);
        RefreshFileList();
    }

    void OnClickButtonLoad(GameObject go)
    {
        string FileName;
        // Loads the autosave when that entry is selected, otherwise the selected slot. A missing
        // file does nothing.
        if (SelectBtnIndex == autoSaveIndex)
        {
            FileName = gameApplication.m_SaveloadSystem.GetAutoSaveFileName();
        }
        else
        {
            FileName = gameApplication.m_SaveloadSystem.GetSaveFileName(SelectBtnIndex);
        }

        if (File.Exists(FileName) == true)
        {
            gameApplication.m_SaveloadSystem.Load(FileName);

            // After loading, this screen stops reacting to clicks. Removing absent delegates is
            // harmless, so the second removal in end is fine.
            UISaveLoadRemoveCallBack();
        }      
    }

    void OnClickButtonClose(GameObject go)
    {
        gameApplication.PopState();
    }

    void OnClickRightClose()
    {
        // Unlike the close button, this path pops only while isPlaying is true.
        if (isPlaying == false)
            return;

        gameApplication.PopState();
    }

    void OnClickButtonUpArrow(GameObject go)
    {

        // Stops at page 0. Lowers any raised button, changes page, then clears the panel and the
        // selection.
        if (pageIndex <= 0)
            return;

        if (moveButton != null)
        {
            TweenPosition.Begin(moveButton, duration, mPos).method = UITweener.Method.EaseInOut;
            moveButton = null;
        }

        pageIndex--;
        RefreshFileList();
        ClearUIValue();

        SelectBtnIndex = -1;
    }

    void OnClickButtonDownArrow(GameObject go)
    {
        // The last page is 120 / 6 - 1 = 19, so slots run from 0 to 119.
        if (pageIndex >= ((120 / OneFilePage) - 1))
            return;

        if (moveButton != null)
        {
            TweenPosition.Begin(moveButton, duration, mPos).method = UITweener.Method.EaseInOut;
            moveButton = null;
        }

        pageIndex++;
        RefreshFileList();
        ClearUIValue();

        SelectBtnIndex = -1;
    }

    void OnClickButtonFileSave(GameObject go)
    {
        UIButton gButton = go.GetComponentInChildren<UIButton>();

        // userData holds the column, 0 to 5, assigned in UISaveLoadAddCallBack.
        int serNumber = (int)gButton.userData;
        int selectPage = pageIndex * OneFilePage + serNumber;

        // For a different slot, the previous button goes back to its stored mPos before this
        // button's position is recorded and raised.
        if (selectPage != SelectBtnIndex)
        {
            if (moveButton != null)
                TweenPosition.Begin(moveButton, duration, mPos).method = UITweener.Method.EaseInOut;

            moveButton = go;
            mPos = go.transform.localPosition;

            TweenPosition.Begin(moveButton, duration, mPos + selected).method = UITweener.Method.EaseInOut;
        }

        // A second click on the selected slot saves it. Otherwise the slot is selected and its
        // header shown, or the panel is cleared if empty; the action button is shown either way,
        // so empty slots can be saved.
        if (SelectBtnIndex == selectPage)
        {
            OnClickButtonSave(saveLoad.ButtonSave.gameObject);
        }
        else
        {
            SelectBtnIndex = selectPage;
            string fileName = gameApplication.m_SaveloadSystem.GetSaveFileName(SelectBtnIndex);

            if (File.Exists(fileName) == true)
            {
                SetUIValue(fileName, SelectBtnIndex);
            }
            else
            {
                ClearUIValue();
            }

            SetButtonSave();
        }
    }

    void OnClickButtonFileLoad(GameObject go)
    {

        UIButton gButton = go.GetComponentInChildren<UIButton>();

        int serNumber = (int)gButton.userData;
        int selectPage = pageIndex * OneFilePage + serNumber;


        if (selectPage != SelectBtnIndex)
        {
            if (moveButton != null)
                TweenPosition.Begin(moveButton, duration, mPos).method = UITweener.Method.EaseInOut;

            moveButton = go;
            mPos = go.transform.localPosition;

            TweenPosition.Begin(moveButton, duration, mPos + selected).method = UITweener.Method.EaseInOut;
        }

        string FileName = gameApplication.m_SaveloadSystem.GetSaveFileName(selectPage);

        // A missing file is logged and SelectBtnIndex is left unchanged; in Load mode empty slot
        // buttons are already disabled by RefreshFileList.
        if (File.Exists(FileName) == false)
        {
            Debug.LogError(string.Format("{0} not exist", FileName));
            return;
        }

        // A second click on the selected slot loads it through OnClickButtonLoad.
        if (SelectBtnIndex == selectPage)
        {
            OnClickButtonLoad(saveLoad.ButtonSave.gameObject);
        }
        else
        {
            SelectBtnIndex = selectPage;
            SetUIValue(FileName, selectPage);
            SetButtonSave();
        }
    }

    void OnClickButtonContinue(GameObject go)
    {
        // Clicking the autosave button while it is already raised loads it; OnClickButtonLoad
        // picks the autosave file because SelectBtnIndex equals autoSaveIndex.
        if (go == moveButton)
        {
            OnClickButtonLoad(saveLoad.ButtonSave.gameObject);
            return;
        }

        UIButton gButton = go.GetComponentInChildren<UIButton>();

        if (moveButton != null)
            TweenPosition.Begin(moveButton, duration, mPos).method = UITweener.Method.EaseInOut;

        moveButton = go;
        mPos = go.transform.localPosition;

        TweenPosition.Begin(moveButton, duration, mPos + selected).method = UITweener.Method.EaseInOut;

        string FileName = gameApplication.m_SaveloadSystem.GetAutoSaveFileName();

        if (File.Exists(FileName) == false)
        {
            Debug.LogError(string.Format("{0} not exist", FileName));
            return;
        }

        // With autoSaveIndex selected, SetSaveLoadData records no column.
        SelectBtnIndex = autoSaveIndex;
        SetUIValue(FileName, autoSaveIndex);

        SetButtonSave();
    }

    ///////////////////////////////////////////////////////////////////

    void InitialUIByState()
    {
        // The action button stays hidden until a slot is selected; SetButtonSave shows it.
        saveLoad.ButtonSave.gameObject.SetActive(false);

        // Titles and the action label depend on the mode. Neither branch runs for any other value.
        if (state == SLState.Save)
        {
           
            saveLoad.LabelTitle.text = GameDataDB.GetString(6255);
            saveLoad.LabelInfoTitle.text = GameDataDB.GetString(6256);
            saveLoad.LabelButtonSave.text = GameDataDB.GetString(6257);
        }
        else if (state == SLState.Load)
        {
            saveLoad.LabelTitle.text = GameDataDB.GetString(6258);
            saveLoad.LabelInfoTitle.text = GameDataDB.GetString(6259);
            saveLoad.LabelButtonSave.text = GameDataDB.GetString(6260);
        }
        saveLoad.LabelButtonClose.text = string.Empty;

        saveLoad.LabelListTitle.text = GameDataDB.GetString(6261);

        saveLoad.LabelSaveTimeTitle.text = GameDataDB.GetString(6262);
        saveLoad.LabelLocationTitle.text = GameDataDB.GetString(6263);
        saveLoad.LabelPlayTimeTitle.text = GameDataDB.GetString(6264);

        // Detail values start empty.
        saveLoad.LabelChapter.text = string.Empty;
        saveLoad.LabelQuestName.text = string.Empty;

        saveLoad.LabelSaveTimeValue.text = string.Empty;
        saveLoad.LabelLocationValue.text = string.Empty;
        saveLoad.LabelPlayTimeValue.text = string.Empty;
    }

    void SetUIValue(string fileName, int index)
    {
        // Reads only the header. If it is missing, the error is logged and the panel keeps its
        // previous values.
        SaveHeader gHeader = gameApplication.m_SaveloadSystem.LoadHeader(fileName);

        if (gHeader == null)
        {
            Debug.LogError("Save " + index + " Header error");
            return;
        }

        // Quest name and picture both come from the header's quest, and each is skipped when its
        // lookup fails.
        QuestDBF gQuest = GameDataDB.QuestDB.GetData(gHeader.m_QuestGUID);
        if (gQuest != null)
        {
            StringTableDBF gTable = GameDataDB.StringTableDB.GetData(gQuest.QuestNameID);

            if (gTable != null)
            {
                saveLoad.LabelQuestName.text = gTable.Data;
            }

        }

        if (gQuest != null)
        {
            TextureManagerDBF gTextManagerData = GameDataDB.TextureManagerDB.GetData(gQuest.SchedulePicture);
            if (gTextManagerData != null)
                Utility.ChangeAtlasSprite(saveLoad.SpriteFilePic, gTextManagerData.AtlasName, gTextManagerData.TextureName);
        }

        // m_Chapter is used 1-based (chapter 1 reads strChapter[0]), while m_ChapterPart indexes
        // strChapterPart directly.
        saveLoad.LabelChapter.text = saveLoad.strChapter[gHeader.m_Chapter - 1] + saveLoad.strChapterPart[gHeader.m_ChapterPart];

        // Parts are not zero-padded: month 3 and day 7 end in "/3/7".
        saveLoad.LabelSaveTimeValue.text = gHeader.m_SaveTime.m_Year.ToString() + "/" +
                                            gHeader.m_SaveTime.m_Month.ToString() + "/" +
                                            gHeader.m_SaveTime.m_Day.ToString();

        // A positive round ID shows the stage name plus the round number wrapped in two
        // string-table entries; otherwise the zone name is shown.
        if (gHeader.m_RoundID > 0)
        {
            string gLocationName = string.Empty;
            string gRoundName = string.Empty;

            StageDBF gStage = GameDataDB.StageDB.GetData(gHeader.m_StageID);
            if (gStage != null)
            {
                gLocationName = GameDataDB.StringTableDB.GetData(gStage.StageName).Data;
            }
            gRoundName = string.Format("{0}{1}{2}", GameDataDB.GetString(6265), gHeader.m_RoundID, GameDataDB.GetString(6266));
            saveLoad.LabelLocationValue.text = string.Format("{0} {1}", gLocationName, gRoundName);
        }
        else
        {
            ZoneDBF gZone = GameDataDB.ZoneDB.GetData(gHeader.m_ZoneGUID);
            if (gZone != null)
            {
                StringTableDBF gStringTable = GameDataDB.StringTableDB.GetData(gZone.ZoneName);
                if (gStringTable != null)
                    saveLoad.LabelLocationValue.text = gStringTable.Data;
            }
        }

        // Play time is in seconds. For example, 3725 gives 1 hour, 125 / 60 = 2 minutes and 5
        // seconds, shown "1:2:5".
        int hour = (int)gHeader.m_PlayTimes / 3600 ;
        int min = (int)(gHeader.m_PlayTimes % 3600) / 60;
        int sec = (int)(gHeader.m_PlayTimes % 3600) % 60;
        saveLoad.LabelPlayTimeValue.text = hour.ToString() + ":" + min.ToString() + ":" + sec.ToString();

    }

    void ClearUIValue()
    {
        // Also hides the action button. Callers that want it visible call SetButtonSave
        // afterwards.
        Utility.ChangeAtlasSprite(saveLoad.SpriteFilePic, 0);

        saveLoad.LabelQuestName.text = string.Empty;
        saveLoad.LabelChapter.text = string.Empty;

        saveLoad.LabelSaveTimeValue.text = string.Empty;
        saveLoad.LabelLocationValue.text = string.Empty;
        saveLoad.LabelPlayTimeValue.text = string.Empty;

        saveLoad.ButtonSave.gameObject.SetActive(false);

    }

    void RefreshFileList()
    {
        SetLabelPage(pageIndex);
        // Absolute index of the first slot on this page, for example 18 on page 3.
        int gFileIndex = pageIndex * OneFilePage;

        for (int i = 0; i < OneFilePage; i++)
        {
            string FileName = gameApplication.m_SaveloadSystem.GetSaveFileName(gFileIndex + i);

            // Indices from 120 up hide their button; with pages limited to 0..19 this case arises
            // only for an out-of-range pageIndex.
            if ((gFileIndex + i) < 120)
            {
                saveLoad.ButtonList[i].gameObject.SetActive(true);
                // Slot labels are shown 1-based.
                saveLoad.LabelFileNumberList[i].text = (gFileIndex + i + 1).ToString();
            }
            else
            {
                saveLoad.ButtonList[i].gameObject.SetActive(false);
                continue;
            }


            // Empty slots get the empty-slot sprites. Only in Load mode are they disabled; in Save
            // mode isEnabled is left as it was.
            if (File.Exists(FileName) == false)
            {
                saveLoad.ButtonList[i].normalSprite = GameDataDB.GetString(6267);
                saveLoad.ButtonList[i].hoverSprite = GameDataDB.GetString(6268);
                saveLoad.ButtonList[i].pressedSprite = GameDataDB.GetString(6269);
                saveLoad.ButtonList[i].disabledSprite = GameDataDB.GetString(6270);


                if (state == SLState.Load )
                {
                    saveLoad.ButtonList[i].isEnabled = false;

                }


                saveLoad.LabelFileChapterList[i].text = string.Empty;
            }
            else
            {
                saveLoad.ButtonList[i].normalSprite = GameDataDB.GetString(6271);
                saveLoad.ButtonList[i].hoverSprite = GameDataDB.GetString(6272);
                saveLoad.ButtonList[i].pressedSprite = GameDataDB.GetString(6273);
                saveLoad.ButtonList[i].disabledSprite = GameDataDB.GetString(6274);

                // Buttons are reused across pages, so filled slots are reset to Normal and
                // re-enabled, undoing a disable from another page.
                saveLoad.ButtonList[i].state = UIButtonColor.State.Normal;
                saveLoad.ButtonList[i].isEnabled = true;

                SaveHeader gHeader = gameApplication.m_SaveloadSystem.LoadHeader(FileName);
                // A header that fails to load leaves that button's chapter label as it was.
                if (gHeader == null)
                {
                    Debug.LogError("Save " + (gFileIndex + i) + " Header error");
                    continue;
                }

                saveLoad.LabelFileChapterList[i].text = saveLoad.strChapter[gHeader.m_Chapter - 1] + saveLoad.strChapterPart[gHeader.m_ChapterPart];
            }

        }//for (int i = 0; i < OneFilePage; i++ )
    }

    void UISaveLoadAddCallBack()
    {
        // The close, arrow and Continue handlers are shared by both modes. The action button and
        // slot buttons get save or load handlers by state, and userData is set to each column
        // index, which the slot handlers and SetSaveLoadData read.
        UIEventListener.Get(saveLoad.ButtonClose.gameObject).onClick += this.OnClickButtonClose;
        saveLoad.onCloseButtonClick += this.OnClickRightClose;
        UIEventListener.Get(saveLoad.ButtonUpArrow.gameObject).onClick += this.OnClickButtonUpArrow;
        UIEventListener.Get(saveLoad.ButtonDownArrow.gameObject).onClick += this.OnClickButtonDownArrow;

        UIEventListener.Get(saveLoad.ButtonContinue.gameObject).onClick += this.OnClickButtonContinue;

        if (state == SLState.Save)
        {
            UIEventListener.Get(saveLoad.ButtonSave.gameObject).onClick += this.OnClickButtonSave;

            for (int i = 0; i < OneFilePage; i++)
            {
                saveLoad.ButtonList[i].userData = i;
                UIEventListener.Get(saveLoad.ButtonList[i].gameObject).onClick += this.OnClickButtonFileSave;
            }
        }
        else if (state == SLState.Load)
        {
            UIEventListener.Get(saveLoad.ButtonSave.gameObject).onClick += this.OnClickButtonLoad;


            for (int i = 0; i < OneFilePage; i++)
            {
                saveLoad.ButtonList[i].userData = i;
                UIEventListener.Get(saveLoad.ButtonList[i].gameObject).onClick += this.OnClickButtonFileLoad;
            }
        }

    }

    void UISaveLoadRemoveCallBack()
    {
        // Mirrors UISaveLoadAddCallBack and depends on the same state value to find the handlers
        // it detaches.
        UIEventListener.Get(saveLoad.ButtonClose.gameObject).onClick -= this.OnClickButtonClose;
        saveLoad.onCloseButtonClick -= this.OnClickRightClose;

        UIEventListener.Get(saveLoad.ButtonUpArrow.gameObject).onClick -= this.OnClickButtonUpArrow;
        UIEventListener.Get(saveLoad.ButtonDownArrow.gameObject).onClick -= this.OnClickButtonDownArrow;

        UIEventListener.Get(saveLoad.ButtonContinue.gameObject).onClick -= this.OnClickButtonContinue;

        if (state == SLState.Save)
        {
            UIEventListener.Get(saveLoad.ButtonSave.gameObject).onClick -= this.OnClickButtonSave;

            for (int i = 0; i < OneFilePage; i++)
            {
                saveLoad.ButtonList[i].userData = i;
                UIEventListener.Get(saveLoad.ButtonList[i].gameObject).onClick -= this.OnClickButtonFileSave;
            }
        }
        else if (state == SLState.Load)
        {
            UIEventListener.Get(saveLoad.ButtonSave.gameObject).onClick -= this.OnClickButtonLoad;
            for (int i = 0; i < OneFilePage; i++)
            {
                saveLoad.ButtonList[i].userData = i;
                UIEventListener.Get(saveLoad.ButtonList[i].gameObject).onClick -= this.OnClickButtonFileLoad;
            }
        }

    }

    void ResetSaveLoad()
    {
        // Page saved by the last end.
        pageIndex = resetSaveLoadData.LastClickPage;

        RefreshFileList();
        ClearUIValue();

        SelectBtnIndex = -1;

        // If no button is found for the stored column, the selection stays cleared.
        UIButton gButton = saveLoad.getButton(resetSaveLoadData.ButtonIndex);

        if (gButton != null)
        {
            
            // For example, page 3 with column 4 gives slot 22.
            SelectBtnIndex = pageIndex * OneFilePage + resetSaveLoadData.ButtonIndex;

            string FileName = gameApplication.m_SaveloadSystem.GetSaveFileName(SelectBtnIndex);

            // The file may have disappeared since end. In that case the stored column is forgotten
            // too.
            if (File.Exists(FileName) == false)
            {
                SelectBtnIndex = -1;
                resetSaveLoadData.ButtonIndex = -1;

                Debug.LogError(string.Format("{0} not exist", FileName));
                return;
            }
        
            
            mPos = gButton.transform.localPosition;
            TweenPosition.Begin(gButton.gameObject, duration, mPos + selected).method = UITweener.Method.EaseInOut;

            SelectBtnIndex = pageIndex * OneFilePage + resetSaveLoadData.ButtonIndex;
            moveButton = gButton.gameObject;

            SetUIValue(FileName, SelectBtnIndex);
            SetButtonSave();
        }
    }

    void SetSaveLoadData()
    {
        // Defaults to no column.
        resetSaveLoadData.ButtonIndex = -1; 

        resetSaveLoadData.LastClickPage = pageIndex;

        // Only a real slot with a raised button records its column. Autosave or no selection
        // leaves -1, so the next begin restores just the page.
        if (SelectBtnIndex != -1 && SelectBtnIndex != autoSaveIndex && moveButton != null)
            resetSaveLoadData.ButtonIndex = (int)moveButton.GetComponentInChildren<UIButton>().userData;
    }

    void SetButtonSave()
    {
        // Shows the action button with the label for the current mode.
        if(state == SLState.Save)
        {
            saveLoad.ButtonSave.gameObject.SetActive(true);
            saveLoad.LabelButtonSave.text = GameDataDB.GetString(6257);
        }
        else if (state == SLState.Load)
        {
            saveLoad.ButtonSave.gameObject.SetActive(true);
            saveLoad.LabelButtonSave.text = GameDataDB.GetString(6260);
        }
    }

    public void SetLabelPage(int page)
    {
        // pageIndex is zero-based and the total is fixed at 20 (120 / 6), so page 0 shows "1/20".
        int PageNumber = 20;

        saveLoad.LabelPage.text = string.Format("{0}/{1}", page + 1, PageNumber);
    }
}
