/*
 * Pet detail state. begin builds the pet-army UI from the party roles, the pet and the owned army
 * keys, then wires its events through Connect; end unwires them before deleting the UI. Selecting
 * an army previews it and may enable the change button, which commits the selection to the pet's
 * armyGUID.
 */
using UnityEngine;
using GameFramework;
using System;

public class PetInfoState : EOA4ScenesState 
{
	UIArmyInfoPet uiArmyInfoPet = null;
    UISkillTip uiSkillTip = null;
	/// <summary>
	/// 0 means no army has been picked yet; OnClick does nothing while it is 0.
	/// </summary>
	int SelectedArmyGUID = 0;
	public PetInfoState(string name, string sceneName, GameApplication gameApplication):base(name, sceneName, gameApplication)
    {
	 	
	}

    private void Connect()
    {
        if(null != uiArmyInfoPet) {
            EventDelegate.Add(uiArmyInfoPet.ButtonChangeArmy.onClick, OnClick);
            uiArmyInfoPet.OnSelected += OnSelected;
            EventDelegate.Add(uiArmyInfoPet.ButtonClose.onClick, OnClose);
            uiArmyInfoPet.onCloseButtonClick += OnClose;

            uiArmyInfoPet.OnShowSkillTip += ShowSkillTip;
            uiArmyInfoPet.OnHideSkillTip += HideSkillTip;
        }
    }

    private void Disconnection()
    {
        if(null != uiArmyInfoPet) {
            EventDelegate.Remove(uiArmyInfoPet.ButtonChangeArmy.onClick, OnClick);
            uiArmyInfoPet.OnSelected -= OnSelected;
            EventDelegate.Remove(uiArmyInfoPet.ButtonClose.onClick, OnClose);
            uiArmyInfoPet.onCloseButtonClick -= OnClose;

            uiArmyInfoPet.OnShowSkillTip -= ShowSkillTip;
            uiArmyInfoPet.OnHideSkillTip -= HideSkillTip;
        }
    }

    public override void begin()
	{
		base.begin();
		uiArmyInfoPet = gameApplication.guiManager.AddGUI<UIArmyInfoPet>(typeof(UIArmyInfoPet).Name); 
		
		gameApplication.guiManager.Initialize();

        // The skill tip is looked up, not created, so it belongs to the GUI manager; end only
        // hides it.
        uiSkillTip = gameApplication.guiManager.GetGUI(typeof(UISkillTip).Name) as UISkillTip;

        System.Collections.Generic.Dictionary<int, RoleData> dict = gameApplication.m_GameDataSystem.GetRolesInParty();
        RoleData[] Partys = new RoleData[dict.Values.Count];
        dict.Values.CopyTo(Partys, 0);
		PetData pet = gameApplication.m_GameDataSystem.pet;

		int[] myArmysKey = new int[gameApplication.m_GameDataSystem.GetMyArmys().Count];
		gameApplication.m_GameDataSystem.GetMyArmys().CopyTo(myArmysKey);

		uiArmyInfoPet.Show();
		uiArmyInfoPet.SetData(Partys, pet, myArmysKey);
		
		// Stays disabled until OnSelected finds a changeable army that differs from the current
		// one.
		uiArmyInfoPet.ButtonChangeArmy.isEnabled = false;
		
		Connect();
	}
	
	public override void end()
    {
		// Handlers are removed while uiArmyInfoPet is still set, before the GUI is deleted.
		Disconnection();
		
		base.end();
		gameApplication.guiManager.DeleteGUI(typeof(UIArmyInfoPet).Name);

        uiSkillTip.Hide();
	}

	void OnClick() 
    {
		if(SelectedArmyGUID == 0) {
			return;
		}
		// Writes the choice straight into the game data's pet, then refreshes the UI and disables
		// the button until another selection is made.
		gameApplication.m_GameDataSystem.pet.armyGUID = SelectedArmyGUID;
		// 重新設置
		uiArmyInfoPet.Refresh();
		uiArmyInfoPet.ButtonChangeArmy.isEnabled = false;
	}
	
	void OnSelected(int ArmyGUID, bool canChangeArmy)
    {
		uiArmyInfoPet.SetAvatar(gameApplication.m_GameDataSystem.pet.roleGUID, ArmyGUID);
		
		uiArmyInfoPet.SetInfo(gameApplication.m_GameDataSystem.pet, ArmyGUID);
		
		SelectedArmyGUID = ArmyGUID;
		
		// Example: with the pet already in army 5, selecting 5 keeps the button disabled even when
		// canChangeArmy is true; selecting 7 enables it.
		uiArmyInfoPet.ButtonChangeArmy.isEnabled = canChangeArmy &&
					!(gameApplication.m_GameDataSystem.pet.armyGUID == SelectedArmyGUID);
	}
	
	void OnClose()
    {
		PopState();
	}

    void ShowSkillTip(SkillDBF dbf)
    {
        uiSkillTip.SetSkillTip(dbf.GUID);
        uiSkillTip.Show();
    }

    void HideSkillTip()
    {
        uiSkillTip.Hide();
    }
}
