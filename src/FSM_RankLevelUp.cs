/*
 * Shows the rank-up screen. It creates the UIRankLevelUp GUI through the GUI manager, sets its
 * stars from the player's troop data, shows it and plays the new-role sound. The close handler is
 * added in begin and resume and removed in suspend and end. end also stops the background music
 * and deletes the GUI, so each begin builds a new screen. Closing replaces this state with
 * EndEventState.
 */
using GameFramework;
using UnityEngine;

public class FSM_RankLevelUp : FSM_State
{
    UIRankLevelUp uiRankLevelUp;

    public FSM_RankLevelUp(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        Debug.Log("FSM_RankLevelUp begin");
        base.begin();

        // The GUI is registered under its type name, which is the same key end uses to delete it.
        uiRankLevelUp = gameApplication.guiManager.AddGUI<UIRankLevelUp>(typeof(UIRankLevelUp).Name,0,true);
        gameApplication.guiManager.Initialize();

        uiRankLevelUp.SetStar(gameApplication.m_GameDataSystem.GetTroop());
        uiRankLevelUp.Show();

        MusicControlSystem.PlaySound(ResourceManager.Instance.GetSound("s_sys_NewRole", true), 1);

        AddCallback();

    }

    public override void update()
    {
    }

    public override void end()
    {
        Debug.Log("FSM_RankLevelUp end");
        RemoveCallback();
        uiRankLevelUp.Hide();

        MusicControlSystem.StopBackgroundMusic();

        gameApplication.guiManager.DeleteGUI(typeof(UIRankLevelUp).Name);
    }

    public override void suspend()
    {
        RemoveCallback();
    }

    public override void resume()
    {
        AddCallback();
    }

    void RemoveCallback()
    {
        EventDelegate.Remove(uiRankLevelUp.CloseRankLevelUp.onClick, onButtonCloseClick);
    }

    void AddCallback()
    {
        EventDelegate.Add(uiRankLevelUp.CloseRankLevelUp.onClick, onButtonCloseClick);
    }

    void onButtonCloseClick()
    {
        // Pops this state, then pushes EndEventState in its place.
        gameApplication.PopState();
        gameApplication.PushState("EndEventState");
    }
}
