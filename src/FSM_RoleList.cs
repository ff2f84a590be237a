/*
 * A game state that shows a role roster next to a unit-detail panel and lets the player choose
 * which roles stand on the stage. begin creates both GUIs, locks the first role into the panel and
 * wires input through AddCallback. suspend and resume unhook and rehook the same handlers, and end
 * unhooks them before deleting the GUIs. Hovering a toggle previews a role, clicking locks it and
 * places or removes its unit, and OK unwinds the state stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

public class FSM_RoleList : FSM_State
{
    private UIRoleList uiRoleList = null;
    private UIUnitInfo uiUnitInfo = null;
    private UISkillTip uiSkillTip = null;

    /// <summary>
    /// Role the detail panel falls back to whenever no toggle is hovered.
    /// </summary>
    private RoleAbility LockRoleAB = null;
    private List<UnitTB> allUnit = new List<UnitTB>();

    public FSM_RoleList(string name,
                      EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        Debug.Log("Role List begin");
        base.begin();
        uiRoleList = gameApplication.guiManager.AddGUI<UIRoleList>(typeof(UIRoleList).Name, 0, true);

        uiUnitInfo = gameApplication.guiManager.AddGUI<UIUnitInfo>(typeof(UIUnitInfo).Name, 0, true);
        uiUnitInfo.enableTween = false;
        uiUnitInfo.enableCommonBackground = false;
        gameApplication.guiManager.Initialize();
        uiRoleList.Show();
        // Index 0 locks the first role, and SetLockRoleList(0) marks the same entry so the list
        // and the panel agree.
        LockRoleAB = uiRoleList.GetRoleAbility(0);
        uiUnitInfo.setUnit(LockRoleAB, UIUnitInfo.UITYPE.ADVANCE);
        uiRoleList.SetLockRoleList(0);
        uiUnitInfo.Show();
        // The skill tip is looked up, not added, so end only hides it and never deletes it.
        uiSkillTip = gameApplication.guiManager.GetGUI(typeof(UISkillTip).Name) as UISkillTip;

        AddCallback();
    }

    public override void end()
    {
        // Handlers come off first because RemoveCallback still reads uiRoleList and uiUnitInfo.
        RemoveCallback();
        gameApplication.guiManager.DeleteGUI(typeof(UIUnitInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIRoleList).Name);
        uiSkillTip.Hide();
        uiSkillTip = null;
        uiUnitInfo.Hide();
        uiUnitInfo = null;
        Debug.Log("Role List end");
    }

    public override void suspend()
    {
        base.suspend();
        RemoveCallback();
    }

    /// <summary>
    /// Each += in AddCallback has a matching -= here, so repeated suspend and resume cycles never
    /// stack duplicate handlers.
    /// </summary>
    public void RemoveCallback()
    {
        uiUnitInfo.enableTween = true;
        UIEventListener.Get(uiRoleList.ok.gameObject).onClick -= OnOKClick;

        foreach (UIToggleObject toggle in uiRoleList.toggleList)
        {
            UIEventListener.Get(toggle.m_main.gameObject).onClick -= OnToggleMouseClick;
            UIEventListener.Get(toggle.m_main.gameObject).onHover -= OnToggleMouseHover;
        }
        uiUnitInfo.OnShowTip -= OnShowTip;
        uiUnitInfo.OnHideTip -= OnHideTip;
        CameraControl.controled(true);
        deinitDelegate();
    }

    public override void resume()
    {
        base.resume();
        AddCallback();
    }

    public void AddCallback()
    {
        uiUnitInfo.enableTween = false;
        UIEventListener.Get(uiRoleList.ok.gameObject).onClick += OnOKClick;

        foreach (UIToggleObject toggle in uiRoleList.toggleList)
        {
            UIEventListener.Get(toggle.m_main.gameObject).onClick += OnToggleMouseClick;
            UIEventListener.Get(toggle.m_main.gameObject).onHover += OnToggleMouseHover;
        }
        uiUnitInfo.OnShowTip += OnShowTip;
        uiUnitInfo.OnHideTip += OnHideTip;
        initDelegate();
        // Camera input stays off while the roster is active and is handed back in RemoveCallback.
        CameraControl.controled(false);
    }

    /// <summary>
    /// The toggle's value after the click decides placement: on replaces a switchable unit or
    /// creates a missing one, off removes a switchable unit. A unit whose canSwitch is false is
    /// left untouched.
    /// </summary>
    public void OnToggleMouseClick(GameObject go)
    {
        RoleAbility role = uiRoleList.OnToggleMouseClick(go);
        var toggle = go.GetComponent<UIToggle>();
        LockRoleAB = role;
        uiUnitInfo.setUnit(LockRoleAB, UIUnitInfo.UITYPE.ADVANCE);
        // userData holds the toggle's index in the list.
        uiRoleList.SetLockRoleList(((int)(toggle.userData)));
        if (toggle.value == true)
        {
            UnitTB unit = stageSystem.getUnit(role.Role.roleGUID);
            if (null != unit)
            {
                if (unit.canSwitch())
                {
                    Tile tile = unit.occupiedTile;
                    unit.DestroySelf(true, false, true);
                    // Destroying the unit does not free its tile here, so the tile is reset to
                    // Walkable explicitly.
                    tile.SetState(_TileState.Walkable);
                    stageSystem.createChooseUnit(role, true);
                }
            }
            else
            {
                stageSystem.createChooseUnit(role, true);
            }
        }
        else
        {
            UnitTB unit = stageSystem.getUnit(role.Role.roleGUID);
            if ((null != unit)&& (unit.canSwitch()))
            {
                Tile tile = unit.occupiedTile;
                unit.DestroySelf(true, false, true);
                tile.SetState(_TileState.Walkable);
            }
        }
    }

    /// <summary>
    /// state is true on hover-in and false on hover-out, which restores LockRoleAB.
    /// </summary>
    public void OnToggleMouseHover(GameObject go, bool state)
    {
        if (state == true)
        {
            RoleAbility role = uiRoleList.onToggleMouseHover(go);
            uiUnitInfo.setUnit(role, UIUnitInfo.UITYPE.ADVANCE);
        }
        else
        {
            uiUnitInfo.setUnit(LockRoleAB, UIUnitInfo.UITYPE.ADVANCE);
        }
        uiUnitInfo.Show();
    }

    public void OnOKClick(GameObject go)
    {
        if (!uiRoleList.OnEventClick(go))
        {
            return;
        }
        // Every state above "RoleListState" is popped, then the final PopState removes it too; for
        // a stack Stage, RoleListState, A, B this pops B, A, then RoleListState, leaving Stage.
        GameState gs = gameApplication.GetGameStateByName("RoleListState");
        if(gs != null)
        {
            GameState cur = gameApplication.GetCurrentGameState();
            while (cur != null)
            {
                if (gs == cur)
                {
                    break;
                }
                else
                {
                    gameApplication.PopState();
                }
                cur = gameApplication.GetCurrentGameState();
            }
            gameApplication.PopState();
        }
    }

    private void OnShowTip(int GUID)
    {
        // The GUID raised by the detail panel selects which skill the tip shows.
        uiSkillTip.SetSkillTip(GUID);
        uiSkillTip.Show();
    }

    private void OnHideTip()
    {
        uiSkillTip.Hide();
    }
}
