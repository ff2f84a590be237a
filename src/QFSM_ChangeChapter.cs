/*
 * Scene state that plays the chapter-change sequence when the quest system flags a chapter change,
 * then hands off to QFSM_ShowNewZone. begin starts the timed sequence as a coroutine on the
 * application, update polls isEndDrama, and end removes the chapter UI and hides the background.
 */
using UnityEngine;
using System.Collections;

public class QFSM_ChangeChapter : EOA4ScenesState
{
    QuestSystem questSystem;

    public QFSM_ChangeChapter(string name, EOA4Application application)
        : base(name, string.Empty, application)
    {
        questSystem = application.m_QuestSystem;
    }

    UIChangeChapter changeChapter;
    bool isEndDrama;
    public override void begin()
    {
        Debug.Log("QFSM_ChangeChapter begin");
        changeChapter = gameApplication.guiManager.AddGUI<UIChangeChapter>(typeof(UIChangeChapter).Name, 0, true);
        gameApplication.guiManager.Initialize();
        isEndDrama = false;
        if (gameApplication.m_QuestSystem.isChangeChapter)
        {
            gameApplication.StartCoroutine(PlayChangeChapter());
        }
        else
        {
            // With no chapter change the flag is set at once, so the next update moves on without
            // showing anything.
            isEndDrama = true;
        }
    }

    public override void update()
    {
        base.update();

        if (isEndDrama)
        {
            gameApplication.PushStateAndPopLastState("QFSM_ShowNewZone");
        }
    }

    public override void end()
    {
        Debug.Log("QFSM_ChangeChapter end");
        gameApplication.guiManager.DeleteGUI(typeof(UIChangeChapter).Name);
        gameApplication.HideBG();
    }

    /// <summary>
    /// Music fades in over 1.0 without looping, and the chapter text shows for 7 seconds. Then come
    /// two StartToFade calls with their 0 and 1 values swapped, each followed by a one-second wait,
    /// with the UI hidden between them. isEndDrama is set after about 9 seconds.
    /// </summary>
    public IEnumerator PlayChangeChapter()
    {
        AudioClip BGM = ResourceManager.Instance.GetMusic("m_NextChapter", true);
        MusicControlSystem.Fade_PlayBackgroundMusic(BGM, 1.0f, false);
        changeChapter.SetChapterString(gameApplication.m_GameDataSystem.Chapter);
        changeChapter.Show();
        yield return new WaitForSeconds(7);
        gameApplication.StartToFade(null, 0f, 1f, 1f, null);
        yield return new WaitForSeconds(1);
        changeChapter.Hide();
        gameApplication.StartToFade(null, 1f, 0f, 1f, null);
        yield return new WaitForSeconds(1);
        isEndDrama = true;
        MusicControlSystem.StopBackgroundMusic();
    }
}
