/*
 * Shows the unit information panel for one unit as a pushed state. The panel compares the unit's
 * current ability with a newly created baseline for the same role, army and level. A caller must
 * set the unit with SetUnit before the state begins, and may also set the display mode with
 * SetUIType. The panel and skill tip GUIs are fetched rather than created, so end only hides them.
 * suspend and resume detach and reattach the four event handlers.
 */
using UnityEngine;

public class UnitInfoState : EOA4ScenesState
{
	UIUnitInfo				uiUnitInfo;
	UnitTB					uiUnit;
	UIUnitInfo.UITYPE		uiType = UIUnitInfo.UITYPE.FULL;
	UISkillTip				uiSkillTip;
	public UnitInfoState(string name,string sceneName,GameFramework.GameApplication gameApplication):
	base(name,sceneName,gameApplication)
    {
    }

	public override void begin ()
	{
		Debug.Log("UnitInfoState begin");
		base.begin();

		uiUnitInfo = gameApplication.guiManager.GetGUI(typeof(UIUnitInfo).Name) as UIUnitInfo;
		uiSkillTip = gameApplication.guiManager.GetGUI(typeof(UISkillTip).Name) as UISkillTip;

		gameApplication.guiManager.Initialize();

		RoleAbility	newRoleAbility = uiUnit.ability;
		// begin reads uiUnit here, so SetUnit has to run before this state begins.
		RoleAbility	oriRoleAbility = gameApplication.m_GameDataSystem.CreateRoleAbility(uiUnit.ability.Role.roleGUID, uiUnit.ability.Role.armyGUID, uiUnit.ability.Role.Lv);

		uiUnitInfo.CompareTwoArmy(oriRoleAbility,newRoleAbility,uiType);

		uiUnitInfo.OnClickButtonCloseDelegate += OnClickButtonClose;
		// Both the panel's close delegate and its close button lead to OnClickButtonClose, which
		// pops this state.
		uiUnitInfo.onCloseButtonClick += OnClickButtonClose;
		uiUnitInfo.OnShowTip += OnShowTip;
		uiUnitInfo.OnHideTip += OnHideTip;
		
		uiUnitInfo.Show();
	}

	public override void end ()
	{
		Debug.Log("UnitInfoState End");
		uiUnitInfo.Hide();
		uiSkillTip.Hide();

		uiUnitInfo.OnClickButtonCloseDelegate -= OnClickButtonClose;
		uiUnitInfo.onCloseButtonClick -= OnClickButtonClose;
		uiUnitInfo.OnShowTip -= OnShowTip;
		uiUnitInfo.OnHideTip -= OnHideTip;
	}

	public override void suspend ()
	{
		uiUnitInfo.OnClickButtonCloseDelegate -= OnClickButtonClose;
		uiUnitInfo.onCloseButtonClick -= OnClickButtonClose;
		uiUnitInfo.OnShowTip -= OnShowTip;
		uiUnitInfo.OnHideTip -= OnHideTip;
    }

	public override void resume ()
	{
		uiUnitInfo.OnClickButtonCloseDelegate += OnClickButtonClose;
		uiUnitInfo.onCloseButtonClick += OnClickButtonClose;
		uiUnitInfo.OnShowTip += OnShowTip;
        uiUnitInfo.OnHideTip += OnHideTip;
    }

	public override void update ()
	{
		base.update ();
	}

	public void SetUnit(UnitTB unit)
	{
		uiUnit = unit;
	}
	public void SetUIType(UIUnitInfo.UITYPE type)
	{
		uiType = type;
	}

	public void OnClickButtonClose()
	{
		Debug.Log("OnClickButtonClose ");
		gameApplication.PopState();
	}

	void OnShowTip(int GUID)
	{
		// The GUID picks which skill the tip describes. The tip stays shown until OnHideTip or end
		// hides it.
		uiSkillTip.SetSkillTip(GUID);
		uiSkillTip.Show();
	}

	void OnHideTip()
	{
		uiSkillTip.Hide();
	}
}
