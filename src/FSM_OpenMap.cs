/*
 * Shows the stage map overlay as a state pushed on top of the battle. On begin it sizes the map
 * grid from the grid manager, loads the stage texture, gives the map every unit and opens it. The
 * close button is hooked in two ways: through the NGUI onClick delegate list and through the map's
 * own onCloseButtonClick event. Every place that hooks or unhooks it (begin and end, resume and
 * suspend) handles both. Closing pops this state and returns to whatever state pushed it.
 */
using System.Collections.Generic;
using GameDataEditor;
using GameFramework;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class FSM_OpenMap : FSM_State
{
    private UIStageMap uiMap;

    public FSM_OpenMap(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("OpenMap begin");

        uiMap = stageSystem.uiMap;

        // Width and length are cast to int for the square count, so any fractional part is
        // dropped.
        uiMap.CreateSquares((int)stageSystem.gridManager.width, (int)stageSystem.gridManager.length);
        uiMap.SetMapTexture(stageSystem.stageGUID);
        var path = new List<int>();
        foreach (Tile tile in stageSystem.gridManager.allTiles)
        {
            if (tile.walkable)
            {
                // The index is row-major: row times width plus column. For example, row 2, column
                // 3 on a 10-wide grid gives 23.
                path.Add(tile.getRow() * (int)stageSystem.gridManager.width + tile.getColumn());
            }
        }

        uiMap.setPlayer(stageSystem.allUnits);

        //關閉按鈕
        EventDelegate.Add(uiMap.ButtonClose.onClick, OnClick);
        uiMap.onCloseButtonClick += OnClick;


        uiMap.Show();
    }

    public override void end()
    {
        base.end();

        Debug.Log("OpenMap end");

        EventDelegate.Remove(uiMap.ButtonClose.onClick, OnClick);
        // This unhooks the same handler that begin added, so a later begin does not leave two
        // subscriptions to the close event.
        uiMap.onCloseButtonClick -= OnClick;


        uiMap.Hide();

    }

    public override void suspend()
    {


        // While another state is on top, the close button must not pop the stack, so both hooks
        // stay detached until resume.
        EventDelegate.Remove(uiMap.ButtonClose.onClick, OnClick);
        uiMap.onCloseButtonClick -= OnClick;

    }

    public override void resume()
    {

        EventDelegate.Add(uiMap.ButtonClose.onClick, OnClick);
        uiMap.onCloseButtonClick += OnClick;


    }

    public void OnClick()
    {
        // This pops only this state, and end then unhooks the button and hides the map.
        gameApplication.PopState();
    }
}
