/*
 * Shows one picture of UIShowPic (picID is its tween group: 2 stage clear, 3 + faction ID the
 * phase banner) and pops itself when the picture's tween has finished, or at the latest after the
 * screen's Duration. The state below learns of the end through its resume.
 */
using UnityEngine;

public class FSM_ShowPic : FSM_State
{
    /// <summary>
    /// Set by StageSystem.pushShowPicState before the push.
    /// </summary>
    public int picID;

    UIShowPic uiShowPic;
    float time;

    public FSM_ShowPic(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("ShowPic begin " + picID);

        uiShowPic = gameApplication.guiManager.AddGUI<UIShowPic>(typeof(UIShowPic).Name, 0, true);
        gameApplication.guiManager.Initialize();
        uiShowPic.Show();

        time = 0f;
        uiShowPic.PlayTween(picID, onFinish);
    }

    public override void update()
    {
        base.update();

        time += Time.deltaTime;
        if (time >= uiShowPic.Duration)
        {
            onFinish();
        }
    }

    public override void end()
    {
        uiShowPic.Hide();

        Debug.Log("ShowPic end");
    }

    void onFinish()
    {
        // The tween's finish list keeps the last play's callback until the next play, so only a call
        // made while this state is on top pops it.
        if (gameApplication.GetCurrentGameState() == this)
        {
            gameApplication.PopState();
        }
    }
}
