/*
 * Shows one stage button whose label comes from the string table, and hides itself again straight
 * away when QuestID is 0.
 */
using UnityEngine;

class UIStageList : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIStageList";

    public UIStageButton StageButtons;
    public int QuestID;

    public UISprite frame;

    private UIStageList()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Show()
    {
        base.Show();

        StageButtons.buttonName.text = GameDataDB.GetString(5514);

        if (QuestID == 0)
        {
            Hide();
            return;
        }
    }

}
