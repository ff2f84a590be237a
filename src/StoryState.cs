using UnityEngine;
using System.Collections;
using GameFramework;

/// <summary>
/// Plays a story sequence from iStartGUID on a reused or newly created story UI, optionally with a
/// fade-in before and a fade-out after. update ends the state when the UI reports no next story and
/// a finished end, or on Escape outside the UI's cooldown. readyToPopState ensures popStoryState
/// starts only once per begin. Enter, KeypadEnter and background clicks advance the text, and Space
/// toggles the stored autoplay setting.
/// </summary>
public class StoryState : EOA4ScenesState
{
    UIStory uiStory;
    public int iStartGUID; //StoryGUID
    public PlayStoryUIEvent usingEvent;
    public bool needFadeIn = false;
    public bool needFadeOut = false;
    bool readyToPopState = false;
    bool storyStarted = false;

    public StoryState(string name, string sceneName, GameApplication gameApplication) 
        : base(name, sceneName, gameApplication)
    {

    }

    //////////////////////////////////////////////////////////////////

    public override void begin()
    {
        Debug.Log("StoryState BEGIN");

        base.begin();

        // An existing UIStory is reused and hidden; one is created only when none exists.
        uiStory = gameApplication.guiManager.GetGUI(typeof(UIStory).Name) as UIStory;

        if (null == uiStory)
        {
            uiStory = gameApplication.guiManager.AddGUI<UIStory>(typeof(UIStory).Name);
            gameApplication.guiManager.Initialize();
        }
        else
        {
            uiStory.Hide();
        }

        uiStory.AutoPlay = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory;
        
        AddCallback();

        // With fade-in, the story starts inside fadeInBegin. storyStarted stays false until then,
        // so update's end check cannot fire before BeginStory.
        if (needFadeIn)
        {
            gameApplication.StartCoroutine(fadeInBegin());
            storyStarted = false;
        }
        else
        {
            storyStarted = true;
            uiStory.BeginStory(iStartGUID);
            uiStory.StartCoroutine(uiStory.AutoLoadNextStory());
        }

        readyToPopState = false;
    }

    public override void end()
    {
        RemoveCallback();

        uiStory.CloseStory();
        // Marks the event that launched the story as played, then drops the reference so a later
        // end does not touch it again.
        if(usingEvent != null)
        {
            usingEvent.exePlay = true;
            usingEvent = null;
        }

        Debug.Log("StoryState End");
    }

    public override void suspend()
    {
        RemoveCallback();
    }

    public override void resume()
    {
        AddCallback();
    }

    void AddCallback()
    {
        UIEventListener.Get(uiStory.background.gameObject).onClick += this.OnUIBaseMouseClick;
    }

    void RemoveCallback()
    {
        UIEventListener.Get(uiStory.background.gameObject).onClick -= this.OnUIBaseMouseClick;
    }

    public override void update()
    {
        base.update();

        if (readyToPopState == false)
        {
            // Natural end: no next story and the end reached, once the story has actually begun.
            if (uiStory.getNextGUID == 0 && uiStory.getFinishEnd && storyStarted == true)
            {
                readyToPopState = true;
                
                gameApplication.StartCoroutine(popStoryState());
            }
            else if (Input.GetKeyUp(KeyCode.Escape) && uiStory.isCooldown == false)
            {
                readyToPopState = true;  
                
                gameApplication.StartCoroutine(popStoryState());
               
                // ResetInputAxes clears input for the rest of this frame, so the Enter and Space
                // checks below see nothing.
                Input.ResetInputAxes();
            }

            if (Input.GetKeyUp(KeyCode.Return) || 
                Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                MoveNext();
            }

            if (Input.GetKeyUp(KeyCode.Space) &&
                uiStory.isDBFAutoPlay())
            {
                // Flips the persisted setting and mirrors it on the UI. Turning autoplay on after
                // the auto-load coroutine has finished advances once immediately.
                gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory = !gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory;
                uiStory.AutoPlay = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory;
                if (uiStory.AutoPlay == true &&
                    uiStory.isAutoLoadNextStoryFinish())
                {
                    MoveNext();
                }
            }
        }
    }

    void MoveNext()
    {
        // The first press completes the typewriter text; a press after that loads the next entry.
        if (uiStory.isFinishTypeWriteEffect())
        {
            uiStory.ManualLoadNextStory();
        }
        else
        {
            uiStory.speedUpTypeWriteEffect();
        }
    }

    public void OnUIBaseMouseClick(GameObject go)
    {
        MoveNext();
     }

    IEnumerator popStoryState()
    {
        // With fade-out, the screen fades, holds for 1.5 seconds, then fades back as the story
        // state is left.
        if (needFadeOut)
        {
            gameApplication.StartToFade(null, 0f, 1f, 1f, null);
            yield return new WaitForSeconds(1.5f);
            gameApplication.StartToFade(null, 1f, 0f, 1f, null);
            gameApplication.LeaveStoryState();
            yield return new WaitForSeconds(1f);
        }
        else
        {
            gameApplication.LeaveStoryState();
        }
    }

    IEnumerator fadeInBegin()
    {
        gameApplication.StartToFade(null, 0f, 1f, 1f, null);
        yield return new WaitForSeconds(1.5f);
        gameApplication.StartToFade(null, 1f, 0f, 1f, null);
        // The story begins only after the first fade and wait, and storyStarted is set right
        // after.
        uiStory.BeginStory(iStartGUID);
        uiStory.StartCoroutine(uiStory.AutoLoadNextStory());
        storyStarted = true;
        yield return new WaitForSeconds(1f);
    }

}
