/*
 * Drives the battle HUD's unit roster for the player faction. Units are split into petList (IsPet
 * or IsPurge) and playerList (everything else), and each unit's portrait, army-type icon,
 * action-done or dead mask, and selection mark is painted into parallel sprite lists at the same
 * index. GetPlayerDataAll is the full refresh, and GetPlayerDataPet rebuilds only the pet side.
 * Initialize must run first: it numbers the buttons, fetches the UIMemberList used for army icons,
 * and appends one pet slot per player button.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class UIHUD : NGUIChildGUI {

	const string GUI_SMARTOBJECT_NAME = "UIHUD";
	
	public UIButton Option;
	public UIButton EndTurn;
	public UIButton RoundRecord;
	public UIButton StageInfo;
	public UILabel LabelTurnNumber;
	public UILabel LabelEndTurn;
	
    public List<UISprite> SpriteIcons;
    public List<UISprite> SpriteMasks;
    public List<UIButton> Buttons;
    public List<UISprite> SpriteSelectMarks;
    public List<UISprite> SpriteArmyIcons;

	/// <summary>
	/// Fetched in Initialize and used only to draw army-type icons through SetJobPicSmallByIconID.
	/// </summary>
	private UIMemberList member;

	public UISprite SpritePetListBG;
	public List<UISprite> PetIcons;
	public List<UISprite> PetMasks;
	public GameObject petBtnGO;
	public List<UIButton> PetBtns;
	public List<UISprite> PetSelectMarks;
	public List<UISprite> PetArmyIcons;

	private int m_addPetFlag;
	
	private List<UnitTB> playerList = new List<UnitTB>();	// 玩家的部隊單位
	private List<UnitTB> petList = new List<UnitTB>();		// 召喚獸、怪物等部隊單位

	/// <summary>
	/// The complete mask covers any unit that has finished its action, and the dead mask covers
	/// destroyed player units; empty names blank a mask.
	/// </summary>
	public string maskAtlasName = "Atlas_UIVS01";
	public string completeMaskSpriteName = "Scrollbar_HP";
	public string deadMaskSpriteName = "SystemBtn_H";

	private bool m_infoFlag = true;
	
	// dont touch this.
	private UIHUD() : base(GUI_SMARTOBJECT_NAME){ }

	private int AddPetFlag {
		get { return m_addPetFlag; }
		set { m_addPetFlag = value; }
	}

	public bool showInfoFlag {
		get { return m_infoFlag; }
		set { m_infoFlag = value; }
	}
	
    public override void Initialize()
    {
        base.Initialize();

		LabelEndTurn.text = GameDataDB.GetString(2007);
        for (int i = 0; i < Buttons.Count; i++)
        {
            // Each button stores its slot index, which is the same index used for playerList and
            // every player sprite list.
            Buttons[i].userData = i;
        }

		member = ResourceManager.Instance.GetGUI("UIMemberList", true).GetComponent<UIMemberList>();

        // Needs SpritePetListBG and petBtnGO in place, and sizes the pet slots from Buttons.Count.
        CreatPetBtns();
    }
	
	public void showCommands() {
		Option.gameObject.SetActive(true);
		EndTurn.gameObject.SetActive(true);
		StageInfo.gameObject.SetActive(true);
		RoundRecord.gameObject.SetActive(true);
		Show();
	}
	
	public void SetRoundNumber(int round) {
		LabelTurnNumber.text = round.ToString();
	}
	
	public void ClearSpriteIcons(){
		
        // The loop runs to Buttons.Count but indexes SpriteIcons (and SpriteMasks below), so those
        // lists need at least as many entries as Buttons.
        for (int i = 0; i < Buttons.Count; i++)
        {
            Utility.ChangeAtlasSprite(SpriteIcons[i], string.Empty, string.Empty);
        }
		for (int i = 0; i < SpriteArmyIcons.Count; i++)
		{
            Utility.ChangeAtlasSprite(SpriteArmyIcons[i], string.Empty, string.Empty);
		}
	}
	
	public void ClearSpriteMasks(){
		
        for (int i = 0; i < Buttons.Count; i++)
        {
            Utility.ChangeAtlasSprite(SpriteMasks[i], string.Empty, string.Empty);
        }
        // Pet masks are cleared together with player masks.
        ClearPetMasks();
	}
	// 得到玩家 單位的 (頭像/兵種/是否已經做過)
	public void GetPlayerDataAll(){
		
		// Both lists are emptied before the faction check, so a missing faction leaves the lists
		// empty rather than stale.
		petList.Clear();
		playerList.Clear();
		Faction faction = EOA4Application.instance.m_StageSystem.getFaction ((int)Faction.FACTION.PLAYER);
		if( faction == null ){
			Debug.LogError("getFaction null");
			return;
		}

		for (int i = 0; i < faction.allUnitList.Count; i++){
			if (faction.allUnitList[i].IsPet() || faction.allUnitList[i].IsPurge())
			{
				//pet
				petList.Add(faction.allUnitList[i]);
			}
			else{
				//player
				playerList.Add(faction.allUnitList[i]);
			}
		}

		// Players are ordered by ascending roleGUID. For GUIDs 12 and 5 the comparator gives 12 -
		// 5 = 7, which puts the unit with 5 first. Pets keep the faction's order.
		playerList.Sort((UnitTB unitA, UnitTB unitB) => {
			int guidA = unitA.ability.Role.roleGUID;
			int guidB = unitB.ability.Role.roleGUID;
			return guidA - guidB;
		});

		// The pet background appears only when there is at least one pet.
		if (petList.Count > 0)
		{
			SpritePetListBG.gameObject.SetActive(true);
		}
		else
		{
			SpritePetListBG.gameObject.SetActive(false);
		}

		SetSpriteIconsAll();
		// Masks are drawn after icons; SetPetMasks then clears and redraws the pet masks from the
		// rebuilt petList.
		SetSpriteMasksAll();
		ClearPetIcons();
		SetPetIcons();
		SetPetMasks();
	}

	//得到玩家的單位的頭像和兵隊的圖, (請使用 GetPlayerDataAll);
	public void SetSpriteIconsAll(){

		// Clearing first leaves slots past playerList.Count blank when the list shrinks.
		ClearSpriteIcons();
		SetSpriteIcons();
		ClearPetIcons();
		SetPetIcons();
	}
	//得到玩家的單位的頭像和兵隊的圖, (請使用 GetPlayerDataAll);
	public void SetSpriteIcons(){

		for (int i = 0; i < playerList.Count; i++)
		{
            RoleData role = playerList[i].ability.Role;
            RoleImageDBF roleimage = role.getRoleImage();
            if (roleimage == null)
            {
                Debug.LogError(string.Format("{0} roleImage == null i = {1}", playerList[i].name, i));
                // A missing role image skips the army icon too, so after a clear the slot stays
                // fully blank.
                continue;
            }
            Utility.ChangeAtlasSprite(SpriteIcons[i], roleimage.AtlasHead, roleimage.SpriteHead2);
            ArmyTypeDBF typeDBF = role.getArmyType();
            if (typeDBF == null)
            {
                Debug.LogError(string.Format("{0} typeDBF == null i = {1}", playerList[i].name, i));
            }
            else
            {
                member.SetJobPicSmallByIconID(typeDBF.SmallIcon, SpriteArmyIcons[i]);
            }
		}
	}

	//得到玩家的單位的頭像和兵隊的圖, (請使用 GetPlayerDataAll);
	public void SetSpriteMasksAll(){

		ClearSpriteMasks();

		for (int i = 0; i < petList.Count; i++)
		{
			// Pets only ever get the complete mask; there is no dead mask for them here.
			if(petList[i].IsActionCompleted()){
				Utility.ChangeAtlasSprite(PetMasks[i],maskAtlasName,completeMaskSpriteName);
			}
	        else{
                Utility.ChangeAtlasSprite(PetMasks[i],string.Empty, string.Empty);
			}
		}

		for (int i = 0; i < playerList.Count; i++)
		{
			// Destroyed takes priority: a completed living unit gets the complete mask, a
			// destroyed unit gets the dead mask, and anything else is blanked.
			if(playerList[i].IsActionCompleted() && !playerList[i].IsDestroyed()){
                Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, completeMaskSpriteName);
			}
	        else if(playerList[i].IsDestroyed())
	        {
                Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, deadMaskSpriteName);
	        }
	        else
	        {
                Utility.ChangeAtlasSprite(SpriteMasks[i],string.Empty, string.Empty);
			}
		}
	}
	
	//做完備後改變頭像上的圖
	public void SetSpriteMasksComplete(UnitTB unit){

		if(unit.IsPet()||unit.IsPurge())//IsPurge判斷是魔物 IsPet判斷是召喚
		{
			// -1 means no match. If the unit appeared twice, the loop would keep the last matching
			// slot.
			int index = -1;
			for (int i = 0; i < petList.Count; i++)
			{
				if(petList[i].Equals(unit) && unit.IsActionCompleted() && !unit.IsDestroyed()){
					index = i;
				}
			}
			// A destroyed pet triggers a full rebuild of petList from the faction, so later pets
			// shift up one slot.
			if(unit.IsDestroyed()){
				GetPlayerDataPet();
			}
			else if( (index < PetMasks.Count) && (0 <= index)){
				Utility.ChangeAtlasSprite(PetMasks[index], maskAtlasName, completeMaskSpriteName);
			}
		}
        else
        {
			// A player unit that is neither completed nor destroyed leaves its current mask
			// untouched.
			for (int i = 0; i < playerList.Count; i++)
		    {
                if (playerList[i].Equals(unit) && unit.IsActionCompleted() && !unit.IsDestroyed())
                {
                    Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, completeMaskSpriteName);
                }
			    else if (playerList[i].Equals(unit) && unit.IsDestroyed())
			    {
                    Utility.ChangeAtlasSprite(SpriteMasks[i], maskAtlasName, deadMaskSpriteName);
			    }
			}
		}
	}
	
	//取得player的UnitTB
	public List<UnitTB> GetPlayerList(){
		// Returns the field itself; refreshes clear and refill this same instance, so callers see
		// later changes.
		return playerList;
	}

	public UnitTB GetPlayerInList(int index){
		// Returns null when index is at or past the end of playerList.
		if (index >= playerList.Count)
		{
			return null;
		}
		return playerList[index];
	}
	
	public List<UnitTB> GetPetList()
	{
		return petList;
	}

	public UnitTB GetPetInList(int index)
	{
		// index must lie within petList.
		return petList[index];
	}
	
	// 清除所有選取中的標記
	public void ClearSelectMark(){
		
		for (int i = 0; i < SpriteSelectMarks.Count; i++)
		{
			SpriteSelectMarks[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < PetSelectMarks.Count; i++)
		{
			PetSelectMarks[i].gameObject.SetActive(false);
		}
	}
	
	// 設定取代在第幾個列平台上的 Unit 為選取中。
	public void SetSelectMark( int val ){
		SpriteSelectMarks[val].gameObject.SetActive(true);
	}

	public void SetPetSelectMark( int val ){
		PetSelectMarks[val].gameObject.SetActive(true);
	}
	
	
	// 設定目前選取的以used為主。
	public void SetSelectMark( UnitTB unit ){

		// Clearing first leaves only the given unit's slot marked.
		ClearSelectMark ();
		
		if(unit.IsPet() || unit.IsPurge())
        {

			
			for (int i = 0; i < petList.Count; i++)
			{
				if( (petList[i] == unit) )
                {
					SetPetSelectMark(i);
				}
			}
		}
		else if( !unit.IsPet() && !unit.IsPurge() )
        {
			
			for (int i = 0; i < playerList.Count; i++)
			{
				if( playerList[i] == unit )
                {
					SetSelectMark(i);
				}
			}
		}
		else {
			Debug.LogError(string.Format("SetSelectMark Error!! {0}",unit.name));
		}
	}

	private void CreatPetBtns(){

		for (int i = 0; i < Buttons.Count; i++)
		{
			// Each clone sits under the pet background and stacks downward 55 units apart: slot 0
			// at y 0, slot 2 at y -110.
			GameObject go = NGUITools.AddChild(SpritePetListBG.gameObject, petBtnGO);
			go.name = string.Format("test{0}", i);
			go.transform.localPosition = new Vector3(0f, (float)(i * -55), 0f);

			UIButton button = go.GetComponent<UIButton>();
			button.userData = i;
			PetBtns.Add(button);

			// The prefab must contain children with exactly these names.
			UISprite icon = go.transform.FindChild("SpriteIcon1").GetComponent<UISprite>();
			PetIcons.Add(icon);
			UISprite armyIcon = go.transform.FindChild("SpriteArmyIcon1").GetComponent<UISprite>();
			PetArmyIcons.Add(armyIcon);
			UISprite selectMark = go.transform.FindChild("SpriteSelectMark1").GetComponent<UISprite>();
			PetSelectMarks.Add(selectMark);
			UISprite mask = go.transform.FindChild("SpriteMask1").GetComponent<UISprite>();
			PetMasks.Add(mask);

			// Slots start hidden until SetPetIcons enables the ones that hold a pet.
			go.SetActive(false);
		}
	}

	public void GetPlayerDataPet(){

		// Only the pet side is rebuilt; playerList and its sprites keep their current state.
		petList.Clear();
		Faction faction = EOA4Application.instance.m_StageSystem.getFaction ((int)Faction.FACTION.PLAYER);
		if( faction == null ){
			Debug.LogError("GetPlayerDataPet getFaction null");
			return;
		}

		for (int i = 0; i < faction.allUnitList.Count; i++){
			if (faction.allUnitList[i].IsPet() || faction.allUnitList[i].IsPurge())
			{
				petList.Add(faction.allUnitList[i]);
			}
			else{
				Debug.Log(string.Format("{0} {1}", faction.allUnitList[i].name, faction.allUnitList[i].ability.Role.Type));
			}
		}

		if (petList.Count > 0)
		{
			SpritePetListBG.gameObject.SetActive(true);
		}
		else
		{
			SpritePetListBG.gameObject.SetActive(false);
		}

		ClearPetIcons();
		SetPetIcons();
		SetPetMasks();
	}

	public void SetPetIcons(){

		// Walks every pet slot. With 5 slots and 2 pets, slots 0 and 1 are enabled and filled, and
		// slots 2 to 4 are hidden.
		for (int i = 0; i < PetBtns.Count; i++)
		{
			if (petList.Count > i)
			{
				PetBtns[i].gameObject.SetActive(true);
				RoleData role = petList[i].ability.Role;
				RoleImageDBF roleimage = role.getRoleImage();
				// Unlike player slots, a missing role image here still lets the army icon be
				// drawn.
				if (roleimage == null)
				{
					Debug.LogError(string.Format("{0} roleImage == null i = {1}", petList[i].name, i));
				}
				else
				{
					Utility.ChangeAtlasSprite(PetIcons[i], roleimage.AtlasHead, roleimage.SpriteHead2);
				}
				ArmyTypeDBF typeDBF = role.getArmyType();
				if (typeDBF == null)
				{
					Debug.LogError(string.Format("{0} typeDBF == null i = {1}", petList[i].name, i));
				}
				else
				{
					member.SetJobPicSmallByIconID(typeDBF.SmallIcon, PetArmyIcons[i]);
				}
			}
			else
			{
				PetBtns[i].gameObject.SetActive(false);
			}
		}
	}

	public void ClearPetMasks(){

		// PetBtns and PetMasks are appended together in CreatPetBtns, so they have matching
		// lengths.
		for (int i = 0; i < PetBtns.Count; i++)
		{
			Utility.ChangeAtlasSprite(PetMasks[i], string.Empty, string.Empty);
		}
	}

	public void SetPetMasks(){

		ClearPetMasks();
		for (int i = 0; i < petList.Count; i++)
		{
			// Only pets that have completed their action get the mask; the others are blanked.
			if (petList[i] != null && petList[i].IsActionCompleted())
			{
				Utility.ChangeAtlasSprite(PetMasks[i], maskAtlasName, completeMaskSpriteName);
			}
			else
			{
				Utility.ChangeAtlasSprite(PetMasks[i], string.Empty, string.Empty);
			}
		}
	}

	public void ClearPetIcons(){

		// Hidden slots are cleared as well, not just the ones that hold a pet.
		for (int i = 0; i < PetArmyIcons.Count; i++)
		{
			Utility.ChangeAtlasSprite(PetArmyIcons[i], string.Empty, string.Empty);
		}
		for (int i = 0; i < PetIcons.Count; i++)
		{
			Utility.ChangeAtlasSprite(PetIcons[i], string.Empty, string.Empty);
		}
	}
}
