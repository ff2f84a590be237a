/*
 * Pet army panel that compares a pet's equipped army with a chosen one and lets the player pick
 * another. SetData stores the owner list and the pet, then resets the selection to the pet's army.
 * Refresh then finds the pet's owner, gathers armies from the role's army trees, fills the army
 * buttons, and calls SetInfo and SetAvatar for the selected army. Clicking a button records its
 * army and raises OnSelected. Hovering a skill icon raises a show or hide tip event, using the
 * icon-to-skill map that SetInfo rebuilds. Initialize must run first so the click and hover
 * listeners are in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
public class UIArmyInfoPet : NGUIChildGUI
{

	/// <summary>
	/// One army button slot set up in the inspector. Current marks the pet's equipped army.
	/// SetArmyPattern writes ArmyGUID, and OnClick reads it back to find the clicked army.
	/// </summary>
	[Serializable]
	private class ArmyPattern{
		public GameObject Root;
		public GameObject Current;
		public UISprite Head;
		public int ArmyGUID;
		public UISprite Rank;
		public UIButton Button;
		public UIToggle Selected;
	}
	
	/// <summary>
	/// One stat row, with a column for the equipped army and a column for the selected army.
	/// SetInfo writes rows 0 to 15, so the array needs at least 16 rows.
	/// </summary>
	[Serializable]
	private class AttributeData {
		public UILabel Current;
		public UILabel Selected;
	}

	/// <summary>
	/// A skill icon and the element sprite shown with it.
	/// </summary>
	[Serializable]
	private class SkillPattern{
		public UISprite Icon;
		public UISprite Element;
	}

	#region Unique GUI settings

	public  UIButton ButtonChangeArmy;
	
	public  UIButton ButtonBack;
	
	public UILabel LabelChangeArmy;
	
	public UILabel LabelBack;

	public UILabel LabelRoleName;

	public UILabel LabelLevel;

	[SerializeField]
	private SkillPattern[] SpriteSkills;

	[SerializeField]
	private AttributeData[] Attributes;

	[SerializeField]
	private UITable ArmyRoot;

	private Dictionary<int, GameObject> ArmyList;

	private PetData CurrentPet;
	
	/// <summary>
	/// The pet's army as of the last SetData call. SelectedArmy is the army shown in the comparison
	/// column, and OnClick changes it.
	/// </summary>
	private int CurrentArmy;

	private int SelectedArmy;

	[SerializeField]
	private List<ArmyPattern> ArmyButton;

	/// <summary>
	/// The entry in Owners whose roleGUID equals the pet's OwnerGUID. Refresh finds it, and its
	/// level (OwnerLV) feeds every ability calculation in SetInfo.
	/// </summary>
	private RoleData Owner;

	private List<RoleData> Owners = new List<RoleData>();

	private GameObject CurrentAvatar;

	[SerializeField]
	private UIWidget AvatarRoot;

	private int OwnerLV;

	/// <summary>
	/// Maps each visible skill icon's GameObject to its skill record. SetInfo rebuilds it and
	/// OnSkillTip reads it.
	/// </summary>
	private Dictionary<GameObject, SkillDBF> skills;
	
	private const string GUI_SMARTOBJECT_NAME = "UIArmyInfoPet";
	
	private UIArmyInfoPet() : base(GUI_SMARTOBJECT_NAME){}

	#endregion

	/// <summary>
	/// The second argument is true when the pet has already unlocked the clicked army.
	/// </summary>
	public delegate void OnSelectedHandler(int ArmyGUID, bool canChangeArmy);
	public event OnSelectedHandler OnSelected;
	public delegate void OnShowSkillTipHandler( SkillDBF dbf );
	public event OnShowSkillTipHandler OnShowSkillTip;

	/// <summary>
	/// Initialize fills entries 1 to 16, so the array needs at least 17 labels. Entry 0 is left as
	/// set in the scene.
	/// </summary>
	[SerializeField]
	private UILabel[] stringLabels;
	/// <summary>
	/// Every army button gets click and toggle-change callbacks. Every skill icon gets a
	/// UIEventListener whose hover events go to OnSkillTip.
	/// </summary>
	public override void Initialize ()
	{
		base.Initialize ();

		foreach( ArmyPattern army in ArmyButton) {
			EventDelegate.Add( army.Button.onClick, new EventDelegate.Callback(OnClick));
			EventDelegate.Add( army.Selected.onChange, new EventDelegate.Callback(OnChange));
		}

		foreach( SkillPattern skill in SpriteSkills ) {
			UIEventListener eventListener = skill.Icon.gameObject.AddComponent<UIEventListener>();
			eventListener.onHover += OnSkillTip;
		}

		stringLabels[1].text = GameDataDB.GetString( 5020 );
		stringLabels[2].text = GameDataDB.GetString( 5021 );
		stringLabels[3].text = GameDataDB.GetString( 2018 );
		stringLabels[4].text = GameDataDB.GetString( 5023 );
		stringLabels[5].text = GameDataDB.GetString( 5025 );
		stringLabels[6].text = GameDataDB.GetString( 5024 );
		stringLabels[7].text = GameDataDB.GetString( 5026 );
		stringLabels[8].text = GameDataDB.GetString( 5050 );
		stringLabels[9].text = GameDataDB.GetString( 5049 );
		stringLabels[10].text = GameDataDB.GetString( 1062 );
		stringLabels[11].text = GameDataDB.GetString( 1063 );
		stringLabels[12].text = GameDataDB.GetString( 1064 );
		stringLabels[13].text = GameDataDB.GetString( 1065 );
		stringLabels[14].text = GameDataDB.GetString( 1066 );
		stringLabels[15].text = GameDataDB.GetString( 1067 );
		stringLabels[16].text = GameDataDB.GetString( 37 );
		LabelTitle.text = GameDataDB.GetString( 2022 );
	}
	
	public static string GetUIName()
	{
		return GUI_SMARTOBJECT_NAME;
	}
	
	/// <summary>
	/// pet must not be null, because its armyGUID is read right away. Owners is cleared before
	/// copying, so repeated calls replace the list instead of growing it.
	/// </summary>
	public void SetData(RoleData[] owners, PetData pet, int[] armys) {
		Owners.Clear();
		Owners.AddRange( owners );
		CurrentPet = pet;
		CurrentArmy = pet.armyGUID;
		SelectedArmy = pet.armyGUID;
		
		Refresh();
	}

	/// <summary>
	/// Coroutine that waits one frame before refreshing.
	/// </summary>
	IEnumerator AsyncRefresh() {
		yield return null;
		Refresh();
	}

	/// <summary>
	/// Returns early without changing the panel when there is no pet, no owner with the pet's
	/// OwnerGUID, or no role record.
	/// </summary>
	public void Refresh() {
		if( CurrentPet == null ) return;
			
		Owner = null;
		// Army IDs in tree order, skipping IDs that have no army record. An ID found in more than
		// one tree is added once per tree.
		List<int> sharedArmy = new List<int>();
		for(int i = 0; i < Owners.Count; i++) {
			if(Owners[i].roleGUID == CurrentPet.OwnerGUID) {
				Owner = Owners[i];
			}
		}
		if(Owner == null) return;
		OwnerLV = Owner.Lv;
		
		RoleDBF roleDBF = GameDataDB.RoleDB.GetData(CurrentPet.roleGUID);
		
		LabelLevel.text = GameDataDB.GetString( 5022 ) + OwnerLV.ToString();

		if(roleDBF != null) {
			LabelRoleName.text = GameDataDB.GetString( roleDBF.RoleName );
			ArmyTreeDBF treeDBF = GameDataDB.ArmyTreeDB.GetData(roleDBF.ArmyTreeID1);
			if(treeDBF !=null)
			{
				foreach(int j in treeDBF.Armys)
				{
					if(GameDataDB.ArmyDB.GetData(j) != null)
						sharedArmy.Add(j);
				}
			}
			treeDBF = GameDataDB.ArmyTreeDB.GetData(roleDBF.ArmyTreeID2);
			if(treeDBF !=null)
			{
				foreach(int j in treeDBF.Armys)
				{
					if(GameDataDB.ArmyDB.GetData(j) != null)
						sharedArmy.Add(j);
				}
			}
			// The third tree is read only when the second tree record exists.
			if(treeDBF != null)
			{
				treeDBF = GameDataDB.ArmyTreeDB.GetData(roleDBF.ArmyTreeID3);
				if(treeDBF != null)
				{
					foreach(int j in treeDBF.Armys)
					{
						if(GameDataDB.ArmyDB.GetData(j) != null)
							sharedArmy.Add(j);
					}
				}
			}
			
		} else { return ; }
		
		// The i-th army goes to the i-th button, and SetArmyPattern returns null for armies beyond
		// the button count. An army counts as enabled when the pet has unlocked it, and its toggle
		// is checked when it is the selected army.
		for( int i = 0; i < sharedArmy.Count; i++ ) {
			int armyGUID = sharedArmy[i];
			bool enable = CurrentPet.unLockArmy.Contains( armyGUID );
				ArmyPattern army=SetArmyPattern( i, CurrentPet.roleGUID , armyGUID, enable, CurrentPet.armyGUID == armyGUID);
				if( army != null ) army.Selected.value = SelectedArmy == armyGUID;
		}
		
		SetInfo(CurrentPet, SelectedArmy);
		
		SetAvatar(CurrentPet.roleGUID, SelectedArmy );
	
	}

	/// <summary>
	/// Locked armies get their toggle and its active sprite disabled and their head drawn solid
	/// black. The head sprite is named by the army GUID in the role's army atlas. The rank sprite
	/// uses the army's troop level, so TroopLv 3 gives "RankStar_3".
	/// </summary>
	private ArmyPattern SetArmyPattern(int index, int RoleGUID, int ArmyGUID, bool Enable, bool Current) {
		if( index >= ArmyButton.Count ) return null;;
		ArmyPattern army = ArmyButton[index];
		if( army == null ) return null;
		RoleDBF role=GameDataDB.RoleDB.GetData( RoleGUID );
		ArmyDBF armyData = GameDataDB.ArmyDB.GetData( ArmyGUID );
		RoleImageDBF roleImg = GameDataDB.RoleImageDB.GetData( role.RoleImage ) ;
		
		Utility.ChangeAtlasSprite( army.Head, roleImg.AtlasArmy, ArmyGUID.ToString() );
		army.Current.SetActive( Current );
		army.Selected.enabled = Enable ? true : false;
		army.Selected.activeSprite.enabled = Enable ? true : false;
		army.Head.color = Enable ? ( Color.white ) : ( new Color( 0f , 0f , 0f , 1f ) );
		
		army.Rank.spriteName =  string.Format( "RankStar_{0}" , armyData.TroopLv );

		army.ArmyGUID = ArmyGUID;
		return army;
	}

	/// <summary>
	/// Red when the first value is larger, green when the second is larger, white when equal.
	/// SetInfo passes the equipped value first, so ATK 50 equipped versus 65 selected shows green.
	/// </summary>
	private Color AdjustmentColor(int value1, int value2) {
		Color result;
		if(value1 > value2)
			result = Color.red;
		else if(value1 < value2)
			result = Color.green;
		else
			result = Color.white;
		return result;
	}
	
	/// <summary>
	/// Same color rule as the int overload, for float stats.
	/// </summary>
	private Color AdjustmentColor(float value1, float value2) {
		Color result;
		if(value1 > value2)
			result = Color.red;
		else if(value1 < value2)
			result = Color.green;
		else
			result = Color.white;
		return result;
	}
	
	/// <summary>
	/// The Current column always shows the pet's equipped army. The Selected column is filled only
	/// when selectedArmyGUID differs from it. Abilities come from CreateRoleAbility with role, army
	/// and OwnerLV, so Refresh must have set OwnerLV first.
	/// </summary>
	public void SetInfo(PetData current, int selectedArmyGUID) {
		RoleDBF targetRole = GameDataDB.RoleDB.GetData(current.roleGUID);
		RoleAbility currentRoleAbility = 
			EOA4Application.instance.m_GameDataSystem.CreateRoleAbility( 
			    current.roleGUID,
			    current.armyGUID,
			    OwnerLV);

		ArmyDBF currentArmy = GameDataDB.ArmyDB.GetData( current.armyGUID );
		RoleAbility selectedRoleAbility = null;
		ArmyDBF selectedArmy = null;
		if(selectedArmyGUID != current.armyGUID) {
			selectedRoleAbility = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(current.roleGUID, selectedArmyGUID, OwnerLV);
			selectedArmy = GameDataDB.ArmyDB.GetData(selectedArmyGUID);
		}

		// Row order: army name, MaxHP, MaxMP, RestoreMP, ATK, Heal, Hit, AVE, MaxAP, movement
		// type, Light, Dark, Earth, Water, Fire, Wind. The Selected branch below uses the same
		// order.
		int index = 0;
		Attributes[index].Current.text = GameDataDB.GetString( currentArmy.GetArmyAbilityDBF().ArmyName ) ;
		index++;
		Attributes[index].Current.text = currentRoleAbility.MaxHP.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.MaxMP.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.RestoreMP.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.ATK.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.Heal.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.Hit.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.AVE.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.MaxAP.ToString();
		index++;
		// Walk, Hover and Fly each map to a string. Any other action type leaves the label's
		// previous text.
		switch(currentArmy.GetArmyAbilityDBF().ActionType) {
		case UnitActionType.Walk:
			Attributes[index].Current.text = GameDataDB.GetString( 5080 );
			break;
		case UnitActionType.Hover:
			Attributes[index].Current.text = GameDataDB.GetString( 5081 );
			break;
		case UnitActionType.Fly:
			Attributes[index].Current.text = GameDataDB.GetString( 5082 );
			break;
		}
		index++;
		Attributes[index].Current.text = currentRoleAbility.Light.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.Dark.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.Earth.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.Water.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.Fire.ToString();
		index++;
		Attributes[index].Current.text = currentRoleAbility.Wind.ToString();

		ArmyAbilityDBF selectedArmyAbility;
		// When the selected army is the equipped one, every Selected label is hidden and the
		// skills shown are the equipped army's.
		if( selectedRoleAbility == null) {
			for(int i = 0; i < Attributes.Length; i++) {
				Attributes[i].Selected.gameObject.SetActive( false ) ;
			}
			selectedArmyAbility = currentArmy.GetArmyAbilityDBF();
		} else {
			// Each stat is colored by comparison with the equipped value. The name row and the
			// movement row keep their existing color.
			int cur = 0;
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = GameDataDB.GetString( selectedArmy.GetArmyAbilityDBF().ArmyName );cur++;
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.MaxHP.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.MaxHP, selectedRoleAbility.MaxHP);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.MaxMP.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.MaxMP, selectedRoleAbility.MaxMP);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.RestoreMP.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.RestoreMP, selectedRoleAbility.RestoreMP);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.ATK.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.ATK, selectedRoleAbility.ATK);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Heal.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Heal, selectedRoleAbility.Heal);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Hit.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Hit, selectedRoleAbility.Hit);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.AVE.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.AVE, selectedRoleAbility.AVE);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.MaxAP.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.MaxAP, selectedRoleAbility.MaxAP);cur++;
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			switch(selectedArmy.GetArmyAbilityDBF().ActionType) {
			case UnitActionType.Walk:
				Attributes[cur].Selected.text = GameDataDB.GetString( 5080 );
				break;
			case UnitActionType.Hover:
				Attributes[cur].Selected.text = GameDataDB.GetString( 5081 );
				break;
			case UnitActionType.Fly:
				Attributes[cur].Selected.text = GameDataDB.GetString( 5082 );
				break;
			}
			cur++;
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Light.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Light, selectedRoleAbility.Light);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Dark.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Dark, selectedRoleAbility.Dark);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Earth.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Earth, selectedRoleAbility.Earth);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Water.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Water, selectedRoleAbility.Water);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Fire.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Fire, selectedRoleAbility.Fire);cur++;
			
			Attributes[cur].Selected.gameObject.SetActive( true ) ;
			Attributes[cur].Selected.text = selectedRoleAbility.Wind.ToString();
			Attributes[cur].Selected.color = AdjustmentColor(currentRoleAbility.Wind, selectedRoleAbility.Wind);cur++;

			selectedArmyAbility = selectedArmy.GetArmyAbilityDBF();
		}

		// Every icon is hidden first, so slots from an earlier call that are not refilled stay
		// hidden.
		foreach(SkillPattern i in SpriteSkills)
			i.Icon.gameObject.SetActive(false);

		if(selectedArmyAbility != null) {
			int sf = 0;
			skills = new Dictionary<GameObject, SkillDBF>();
			List<int> skillList = new List<int>();
			// The role's own skill comes first, then the army's skills. Slots are filled one after
			// another only for skills that have a record. For example, if the role skill is
			// missing and three army skills are found, slots 0 to 2 are used.
			skillList.Add(targetRole.RoleSkill);
			skillList.AddRange(selectedArmyAbility.SkillList);
			foreach(int i in skillList) {
				SkillDBF dbf = GameDataDB.SkillDB.GetData(i);

				if(dbf != null)
				{
					//Activize sprite
					Utility.ChangeAtlasSprite( SpriteSkills[sf].Icon , dbf.getAtlasName() , dbf.SkillIcon ) ;
					//Element atlas
					Utility.ChangeAtlasSprite( SpriteSkills[sf].Element , dbf.getAtlasName() , dbf.getElementSprite() ) ;
					SpriteSkills[sf].Icon.gameObject.SetActive(true);
					skills.Add( SpriteSkills[sf++].Icon.gameObject, dbf );
				}
			}

		}

	}
	
	/// <summary>
	/// The previous avatar is destroyed before a new one is built. The new one gets transparent
	/// shaders and is moved to the UI layer, including its children. It is parented at the origin
	/// of AvatarRoot with scale 150, and it gets a RenderQueueModifier whose target is AvatarRoot.
	/// </summary>
	public void SetAvatar(int RoleGUID, int ArmyGUID) {
		if(null != CurrentAvatar)
			GameObject.Destroy(CurrentAvatar);
		
		CurrentAvatar = Avatar.GenerateAvatar( RoleGUID , ArmyGUID );

		Utility.ChangeTransparentShader( CurrentAvatar.GetComponentsInChildren<Renderer>() ) ;
		LayerSwitch.changeLayer( CurrentAvatar , LayerManager.GetLayerUI(), true);
		CurrentAvatar.transform.parent = AvatarRoot.transform;
		CurrentAvatar.transform.localPosition = Vector3.zero;
		CurrentAvatar.transform.localRotation = Quaternion.identity;
		CurrentAvatar.transform.localScale = Vector3.one * 150f;

		RenderQueueModifier mod = CurrentAvatar.AddComponent<RenderQueueModifier>();
		mod.m_target = AvatarRoot ;
	}

	/// <summary>
	/// UIButton.current identifies which slot was clicked. SelectedArmy is updated only when
	/// OnSelected has a subscriber, and this handler does not refresh the panel itself.
	/// </summary>
	void OnClick() {
		foreach(ArmyPattern i in ArmyButton) {
			if(i.Button == UIButton.current && OnSelected != null) {
				SelectedArmy = i.ArmyGUID;
				OnSelected(i.ArmyGUID, CurrentPet.unLockArmy.Contains(i.ArmyGUID));
			}
		}
	}
	
	void OnChange() {
	}

	public delegate void OnHideSkillTipHandler();
	
	public event OnHideSkillTipHandler OnHideSkillTip;
	
	/// <summary>
	/// Hover over an icon that is not in skills is ignored. Hover start raises OnShowSkillTip with
	/// that skill, and hover end raises OnHideSkillTip.
	/// </summary>
	void OnSkillTip(GameObject go, bool state) {
		if(skills.ContainsKey(go)) {
			if(state)
			{
				if(OnShowSkillTip != null) OnShowSkillTip(skills[go]);
			}else
			{
				if(OnHideSkillTip != null) OnHideSkillTip();
			}
		}
	}
}
