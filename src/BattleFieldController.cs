/*
 * Runs one attack exchange between units and, for skills that name a battle-field prefab, a staged
 * super-skill cut-scene before it. StartAttack snapshots every unit and then either runs
 * BattleLoop directly or runs PrepareBattleField_SuperSkill. That path clones the attacker and
 * targets into the BattleFieldInfo stage, plays the motion and tears the stage down, then runs
 * BattleLoop with acting switched off. BattleLoop makes up to two passes, an attack and then a
 * counterattack, swapping currentAttacker between them. At the end it restores the snapshot, pops
 * the application state and destroys this object. Coroutines coordinate through shared flags:
 * WaitForFinish releases hidden units and waitCloseUpShot is cleared by the close-up tween
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleFieldController : MonoBehaviour {
	
	/// <summary>
	/// True when StartAttack was called with Acting false, and forced true before the follow-up
	/// loop of a super skill. It suppresses camera zooms and unit hiding, and is passed on to the
	/// skill's onAttack.
	/// </summary>
	bool skipActing = false;
	/// <summary>
	/// Unit whose skill is being resolved; setAttacker replaces it with the counterattacker between
	/// BattleLoop passes.
	/// </summary>
	UnitTB currentAttacker = null;
	SkillState currentSkill = null;
	StageSystem stageSys = null;

	/// <summary>
	/// Set by HideAndShowUnit once other units are hidden; doEndBattle clears it when the battle
	/// closes, which lets those units be shown again.
	/// </summary>
	bool WaitForFinish = false;

	/// <summary>
	/// Component of the super-skill prefab holding the stage anchors, cameras and actor clones;
	/// only assigned on the acting super-skill path.
	/// </summary>
	BattleFieldInfo BFInfo = null;
	
	/// <summary>
	/// Position, rotation and layer of every unit, captured in StartAttack and replayed by
	/// RestoreUnits when a battle closes.
	/// </summary>
	List<UnitData> backup = null;
	
	/// <summary>
	/// Original light intensities recorded by TurnOffLight; TurnOnLight uses them as step size and
	/// final value.
	/// </summary>
	float[] interval = null;
	
	/// <summary>
	/// False during the first BattleLoop pass, set true after it so the second doAttack runs as a
	/// counterattack.
	/// </summary>
	bool CounterAttck = false;
	
	/// <summary>
	/// Fade divisor for the light coroutines: each step moves every light by 1/ratio of its
	/// original intensity.
	/// </summary>
	int ratio = 20;
	
	/// <summary>
	/// Empty parents at the world origin, created by LoadBlackHouse to hold the backdrop prefabs
	/// and destroyed by UnloadBlackHouse.
	/// </summary>
	public GameObject         BlackHouse;
	public GameObject         BlackPlane;
    /// <summary>
    /// Latest captured frame; the one taken in BattleEnd_SuperSkill is the overlay FadeOut fades
    /// away.
    /// </summary>
    public Texture2D          screenshot = null;

    /// <summary>
    /// True while the close-up tween plays; onTweenFinish clears it and WaitCloseUpShotFinish polls
    /// it.
    /// </summary>
    public  bool			waitCloseUpShot=false;
	
	/// <summary>
	/// Name of the music playing before the super skill, saved so SwitchBGMtoNormal can reload it.
	/// </summary>
	string                    LastBGM = string.Empty;

    /// <summary>
    /// Tween of the close-up instance; onTweenFinish uses it to unsubscribe and to destroy that
    /// instance.
    /// </summary>
    public UIPlayTween        pt;
    private GameObject        prefebObj = null;


	/// <summary>
	/// Entry point. The BattleContorler name on the current skill's data decides the route: empty
	/// means a plain BattleLoop, non-empty with acting means the super-skill stage first.
	/// </summary>
	public void StartAttack(UnitTB firstAttaker , bool Acting , StageSystem Stage) {
		CounterAttck = false;
		skipActing = !Acting;
		currentAttacker = firstAttaker;
		stageSys = Stage;
		string SuperSkillBattleField = currentAttacker.getSkillSystem().CurrentSkill.dbf.BattleContorler;

		// Runs before either branch so backup is filled whenever a later doEndBattle calls
		// RestoreUnits.
		BackupUnits();
		if( !string.IsNullOrEmpty( SuperSkillBattleField ) ) {
			// Without acting, the stage is never built and the plain loop resolves the skill.
			if(skipActing) {
				StartCoroutine( BattleLoop( 0.0f ) );
			}
			else {
				// The stage prefab is placed at the origin. Its first camera is not auto-enabled,
				// so the view switch waits for SwitchCamera_Delay.
				GameObject prefabSkill = ResourceManager.Instance.GetFightObject( SuperSkillBattleField , true );
				prefabSkill.SetActive( true );
				BFInfo = prefabSkill.GetComponent<BattleFieldInfo>();
				BFInfo.AutoEnableFirstCamera = false;
                BFInfo.transform.position = Vector3.zero;
                BFInfo.transform.rotation = Quaternion.identity;
			    StartCoroutine( PrepareBattleField_SuperSkill() );
			}
		}
		else {
			StartCoroutine( BattleLoop( 0.0f ) );
		}
	}

	/// <summary>
	/// Loads the optional house and ground prefabs by name and parents each under a new empty root
	/// at the origin. An empty name still creates its root, just with no child.
	/// </summary>
	void LoadBlackHouse(string house , string ground)
	{
		GameObject objHouse = null;
		GameObject objGround = null;
		
		if(!string.IsNullOrEmpty(house))
		{
			objHouse = ResourceManager.Instance.GetFightObject(house , true);
		}
		
		if(!string.IsNullOrEmpty(ground))
		{
			objGround = ResourceManager.Instance.GetFightObject(ground , true);
		}

		this.BlackHouse = new GameObject("BlackHouse");
        this.BlackHouse.transform.position = Vector3.zero;
        this.BlackHouse.transform.rotation = Quaternion.identity;
        this.BlackHouse.transform.localScale = Vector3.one;

        this.BlackPlane = new GameObject("BlackPlane");
        this.BlackPlane.transform.position = Vector3.zero;
        this.BlackPlane.transform.rotation = Quaternion.identity;
        this.BlackPlane.transform.localScale = Vector3.one;

        if(null != objHouse)
        {
        	// With the root at the origin and identity rotation, setting world position and
        	// rotation after parenting leaves the child exactly at the root.
        	objHouse.transform.parent = this.BlackHouse.transform;
        	objHouse.transform.position = Vector3.zero;
        	objHouse.transform.rotation = Quaternion.identity;
        	objHouse.transform.localScale = Vector3.one;
        }
        
        if(null != objGround)
        {
        	objGround.transform.parent = this.BlackPlane.transform;
        	objGround.transform.position = Vector3.zero;
        	objGround.transform.rotation = Quaternion.identity;
        	objGround.transform.localScale = Vector3.one;
        }
	}
	
	/// <summary>
	/// Sets the off-screen update flag on every active skinned mesh under obj, including obj
	/// itself. With it on, a skinned mesh keeps updating while its bounds are outside the view.
	/// </summary>
	void SetUpdateOnOffScreen(GameObject obj , bool enable)
	{
		SkinnedMeshRenderer[] skins = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skin in skins)
		{
			skin.updateWhenOffscreen = enable;
		}
	}
	
	/// <summary>
	/// Turns a cloned unit into a purely visual actor by stripping its gameplay components. A fresh
	/// UnitAnimation replaces the copied one and starts in the prepare-fight pose, and
	/// UnitTestActData is added.
	/// </summary>
	void ChangeToActor(GameObject actor_Attacker) {
		Utility.DestroyComponent<UnitTB>( actor_Attacker );
		Utility.DestroyComponent<Tile>( actor_Attacker );
		Utility.DestroyComponent<SkillSystem>(actor_Attacker);
		Utility.DestroyComponent<UnitStateManager>( actor_Attacker );
		Utility.DestroyComponent<M_ActProcessor>(actor_Attacker);
		Utility.DestroyComponent<UnitAnimation>(actor_Attacker);
		UnitAnimation ua = actor_Attacker.AddComponent<UnitAnimation>();
		ua.Play( AnimationType.AniPrepareFight );
		actor_Attacker.AddComponent<UnitTestActData>();
	}
	


	/// <summary>
	/// Builds the cut-scene cast: the attacker clone sits on the Attacker anchor, and clones of
	/// every unit in the skill's real range sit on the Destination anchor. A SuperSkillPosition
	/// prefab gives fixed slots; otherwise the targets keep their board layout around a pivot.
	/// </summary>
	void DeployUnits( UnitTB Attacker , List<Tile> TargetTiles ) {
		GameObject actor_Attacker = (GameObject)UnityEngine.Object.Instantiate( Attacker.gameObject );
		
		ChangeToActor(actor_Attacker);

		actor_Attacker.transform.parent = BFInfo.Attacker.transform;
		actor_Attacker.transform.localPosition = Vector3.zero;
		actor_Attacker.transform.localRotation = Quaternion.identity;
		
		BFInfo.ActorAttacker = actor_Attacker;
		
		SetUpdateOnOffScreen(actor_Attacker , true);

		GameObject actor_Destination_root;
		List<GameObject> realRange = new List<GameObject>();
		List<GameObject> actor_DefenserList = new List<GameObject>();
		Attacker.getSkillSystem().getRealRangeAndDestination( out actor_Destination_root , out realRange );

		// check has superskill position
		GameObject prefabSuperSkillPositionObj = ResourceManager.Instance.GetFightObject("SuperSkillPosition", true);
		SuperSkillPosition MySSPosition = prefabSuperSkillPositionObj.GetComponent<SuperSkillPosition>();

		if (null != MySSPosition)
		{
		// apply new method
			MySSPosition.transform.parent = BFInfo.Destination.transform;
			MySSPosition.transform.localPosition = Vector3.zero;
			MySSPosition.transform.localRotation = Quaternion.identity;
			
			// Copy Clone all position
			int index = 0;
			// Target i goes to slot allPositions[i], so the prefab needs at least realRange.Count
			// slots. The first target becomes ActorDestination.
			foreach( GameObject SorucePrefab in realRange ) {
				GameObject actor_Destination = (GameObject)UnityEngine.Object.Instantiate( SorucePrefab );
				actor_Destination.transform.parent = MySSPosition.allPositions[index];
				actor_Destination.transform.rotation = Quaternion.identity;
				actor_Destination.transform.localPosition = Vector3.zero;
				ChangeToActor(actor_Destination);
				SetUpdateOnOffScreen(actor_Destination , true);
				actor_DefenserList.Add(actor_Destination);

				if (index == 0)
				{
					BFInfo.ActorDestination = actor_Destination;
				}
				++index;
			}
			BFInfo.ActorDefenser = actor_DefenserList.ToArray();

		}
		else {
			// Fallback layout: the destination unit is cloned and every other target is cloned at
			// its world pose.
			BFInfo.ActorDestination = (GameObject)UnityEngine.Object.Instantiate( actor_Destination_root );
			
			ChangeToActor(BFInfo.ActorDestination);
			
			SetUpdateOnOffScreen(BFInfo.ActorDestination , true);
			
			// if actor_Destination_root not in the realrange set its renderer unenabled
			if(0 > realRange.IndexOf(actor_Destination_root))
			{
				Renderer[] rends = BFInfo.ActorDestination.GetComponentsInChildren<Renderer>();
				foreach(Renderer rend in rends)
				{
					rend.enabled = false;
				}
			}
			bool UsingRangeCenter = Attacker.getSkillSystem().UsingRangeCenter;
			BFInfo.ActorDestination.transform.position = actor_Destination_root.transform.position;
			BFInfo.ActorDestination.transform.rotation = actor_Destination_root.transform.rotation;
			BFInfo.ActorDestination.transform.localScale = actor_Destination_root.transform.localScale;
			
			// Clones are parented to this pivot with their world poses kept, then the pivot is
			// moved onto the Destination anchor. The formation therefore moves as one. Example:
			// pivot at (10,0,4) and a defender at (12,0,4); after the move the defender stays 2
			// units along the pivot's local x from the anchor.
			GameObject devRoot = new GameObject("root");
			if( UsingRangeCenter ) {
				devRoot.transform.position = Attacker.getSkillSystem().RangeCenter;
				devRoot.transform.rotation = Attacker.getSkillSystem().RangeRotation;
			}
			else {
				devRoot.transform.position = BFInfo.ActorDestination.transform.position;
				devRoot.transform.rotation = BFInfo.ActorDestination.transform.rotation;
			}
			
			devRoot.transform.localScale = Vector3.one;
			
			BFInfo.ActorDestination.transform.parent = devRoot.transform;
			
			for(int i = 0 ; i < realRange.Count ; ++i)
			{
				GameObject actor_Defenser = null;
				// The destination root reuses its existing clone instead of being cloned a second
				// time.
				if(actor_Destination_root == realRange[i])
				{
					actor_Defenser = BFInfo.ActorDestination;
				}
				else
				{
					actor_Defenser = (GameObject)UnityEngine.Object.Instantiate(realRange[i]);
					actor_Defenser.transform.position = realRange[i].transform.position;
					actor_Defenser.transform.rotation = realRange[i].transform.rotation;
					actor_Defenser.transform.localScale = realRange[i].transform.localScale;
					
					ChangeToActor(actor_Defenser);
					
					Quaternion rot = actor_Defenser.transform.rotation;
					actor_Defenser.transform.parent = devRoot.transform;
					
					SetUpdateOnOffScreen(actor_Defenser , true);
				}
				
				actor_DefenserList.Add(actor_Defenser);
			}
			
			BFInfo.ActorDefenser = actor_DefenserList.ToArray();
			devRoot.transform.parent = BFInfo.Destination.transform;
			devRoot.transform.localPosition = Vector3.zero;
			devRoot.transform.localRotation = Quaternion.identity;
		}
		// Runs after all placement so every defender faces the attacker anchor from its final
		// spot.
		foreach( GameObject actor_Defenser in actor_DefenserList )
			{
				actor_Defenser.transform.LookAt( BFInfo.Attacker.transform );
			}

		BFInfo.ActID = Attacker.getSkillSystem().CurrentSkill.dbf.MotionAttackID;


		// Switches ResourceManager to assign the super-skill layer; UndeployUnits switches this
		// off again.
		ResourceManager.Instance.EnableAssignLayer = true;
		ResourceManager.Instance.SetLayer( LayerManager.GetLayerSuperSkill());
	}
	

	/// <summary>
	/// Old version
	/// </summary>
	/// <param name="Attacker"></param>
	/// <param name="TargetTiles"></param>
	void DeployUnitsOld( UnitTB Attacker , List<Tile> TargetTiles ) {
		// Same steps as the fallback branch of DeployUnits, without looking for a
		// SuperSkillPosition prefab.
		GameObject actor_Attacker = (GameObject)UnityEngine.Object.Instantiate( Attacker.gameObject );
		
		ChangeToActor(actor_Attacker);
		
		actor_Attacker.transform.parent = BFInfo.Attacker.transform;
		actor_Attacker.transform.localPosition = Vector3.zero;
		actor_Attacker.transform.localRotation = Quaternion.identity;
		
		BFInfo.ActorAttacker = actor_Attacker;
		
		SetUpdateOnOffScreen(actor_Attacker , true);
		
		GameObject actor_Destination_root;
		List<GameObject> realRange = new List<GameObject>();
		Attacker.getSkillSystem().getRealRangeAndDestination( out actor_Destination_root , out realRange );
		
		bool UsingRangeCenter = Attacker.getSkillSystem().UsingRangeCenter;
		
		BFInfo.ActorDestination = (GameObject)UnityEngine.Object.Instantiate( actor_Destination_root );
		
		ChangeToActor(BFInfo.ActorDestination);
		
		BFInfo.ActorDestination.transform.position = actor_Destination_root.transform.position;
		BFInfo.ActorDestination.transform.rotation = actor_Destination_root.transform.rotation;
		BFInfo.ActorDestination.transform.localScale = actor_Destination_root.transform.localScale;
		
		SetUpdateOnOffScreen(BFInfo.ActorDestination , true);
		
		
		// if actor_Destination_root not in the realrange set its renderer unenabled
		if(0 > realRange.IndexOf(actor_Destination_root))
		{
			Renderer[] rends = BFInfo.ActorDestination.GetComponentsInChildren<Renderer>();
			foreach(Renderer rend in rends)
			{
				rend.enabled = false;
			}
		}
		
			GameObject devRoot = new GameObject("root");
		if( UsingRangeCenter ) {
			devRoot.transform.position = Attacker.getSkillSystem().RangeCenter;
			devRoot.transform.rotation = Attacker.getSkillSystem().RangeRotation;
		}
		else {
			devRoot.transform.position = BFInfo.ActorDestination.transform.position;
			devRoot.transform.rotation = BFInfo.ActorDestination.transform.rotation;
		}
		
			devRoot.transform.localScale = Vector3.one;
			
			BFInfo.ActorDestination.transform.parent = devRoot.transform;
		
		List<GameObject> actor_DefenserList = new List<GameObject>();
		for(int i = 0 ; i < realRange.Count ; ++i)
		{
			GameObject actor_Defenser = null;
			if(actor_Destination_root == realRange[i])
			{
				actor_Defenser = BFInfo.ActorDestination;
			}
			else
			{
				actor_Defenser = (GameObject)UnityEngine.Object.Instantiate(realRange[i]);
				actor_Defenser.transform.position = realRange[i].transform.position;
				actor_Defenser.transform.rotation = realRange[i].transform.rotation;
				actor_Defenser.transform.localScale = realRange[i].transform.localScale;
				
				ChangeToActor(actor_Defenser);
				
				Quaternion rot = actor_Defenser.transform.rotation;
				actor_Defenser.transform.parent = devRoot.transform;
				
				SetUpdateOnOffScreen(actor_Defenser , true);
			}
			
			actor_DefenserList.Add(actor_Defenser);
		}
		
		BFInfo.ActorDefenser = actor_DefenserList.ToArray();
		devRoot.transform.parent = BFInfo.Destination.transform;
		devRoot.transform.localPosition = Vector3.zero;
		devRoot.transform.localRotation = Quaternion.identity;
		foreach( GameObject actor_Defenser in actor_DefenserList )
		{
			actor_Defenser.transform.LookAt( BFInfo.Attacker.transform );
		}
		
		BFInfo.ActID = Attacker.getSkillSystem().CurrentSkill.dbf.MotionAttackID;
		
		ResourceManager.Instance.EnableAssignLayer = true;
		ResourceManager.Instance.SetLayer( LayerManager.GetLayerSuperSkill());
	}
	

	/// <summary>
	/// Only switches off layer assignment; the clones go away when BattleEnd_SuperSkill destroys
	/// the stage object.
	/// </summary>
	void UndeployUnits( UnitTB Attacker , List<Tile> TargetTiles ) {
		ResourceManager.Instance.EnableAssignLayer = false;
	}

	void BackupUnits()
	{
		// A new list on every call, so each StartAttack takes a fresh snapshot of
		// stageSys.allUnits.
		backup = new List<UnitData>();
		
		foreach(UnitTB unit in this.stageSys.allUnits)
		{
			backup.Add(new UnitData(unit));
		}
	}
	
	/// <summary>
	/// Replays every snapshot and then empties the list, so a second call does nothing.
	/// </summary>
	void RestoreUnits()
	{
		foreach(UnitData data in backup)
		{
			data.restore();
		}
		
		backup.Clear();
	}

	/// <summary>
	/// Plays the motion on the attacker clone against the destination and defender clones. It waits
	/// the duration that Play returns, plus one frame.
	/// </summary>
	IEnumerator BattleLoop_SuperSkill() {
		UnitAnimation ua = BFInfo.ActorAttacker.GetComponentInChildren<UnitAnimation>();
		float duration = ua.Play( BFInfo.ActID , BFInfo.ActorDestination , new List<GameObject>( BFInfo.ActorDefenser ) );
		yield return new WaitForSeconds( duration );
		yield return null;
	}

    /// <summary>
    /// Frees the previous capture and then waits for the end of the frame, so ReadPixels reads a
    /// fully rendered screen. The result is a full-screen ARGB32 texture without mipmaps.
    /// </summary>
    IEnumerator CaptureScreenShot()
    {
        if (null != this.screenshot)
        {
            GameObject.DestroyImmediate(this.screenshot, true);
            this.screenshot = null;
        }

        yield return new WaitForEndOfFrame();
        this.screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false, true);

        this.screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        this.screenshot.Apply();
    }

	/// <summary>
	/// Either camera may be null; only the present one is toggled.
	/// </summary>
	void SwitchCamera(Camera mainCam , Camera camera)
	{
		if(null != mainCam)
		{
			mainCam.enabled = false;
		}
		if(null != camera)
		{
			camera.enabled = true;
		}
	}

    void UnloadBlackHouse()
    {
        Destroy(this.BlackHouse);
        Destroy(this.BlackPlane);
    }
	
	/// <summary>
	/// Saves the current music name before fading over 1 second to the super-skill track. A missing
	/// clip leaves the music unchanged.
	/// </summary>
	IEnumerator SwitchBGMtoFight()
	{
		LastBGM = MusicControlSystem.GetCurrentBGM();
		AudioClip newBGM = ResourceManager.Instance.GetMusic ("m_Battle_SuperSkill" , true);
		if( null != newBGM ) {
			MusicControlSystem.Fade_PlayBackgroundMusic( newBGM , 1.0f , true );
		}
		yield break;
	}
	
	/// <summary>
	/// Reloads the saved name; if no clip loads, the fight track keeps playing.
	/// </summary>
	IEnumerator SwitchBGMtoNormal()
	{
		AudioClip OldBGM = ResourceManager.Instance.GetMusic(LastBGM , true);
		if( null != OldBGM ) {
			MusicControlSystem.Fade_PlayBackgroundMusic( OldBGM , 1.0f , true );
		}
		yield break;
	}

	/// <summary>
	/// After time seconds, disables the main camera and enables the stage's first camera.
	/// </summary>
	IEnumerator SwitchCamera_Delay(float time, Camera mainCam , Camera camera)
	{
		yield return new WaitForSeconds(time);
		SwitchCamera(CameraControl.instance.mainCam, BFInfo.AllCamera[0]);
	}

	/// <summary>
	/// Super-skill sequence, step by step. It hides the VS UI, starts the fight music, captures a
	/// frame and turns fog off. Then it deploys the clones, pushes the super-skill layer and loads
	/// the backdrop. After the optional close-up and the motion, it tears down, restores fog and
	/// resolves the skill in a non-acting BattleLoop.
	/// </summary>
	IEnumerator PrepareBattleField_SuperSkill()
	{
		stageSys.hideVS();

		StartCoroutine(SwitchBGMtoFight());

        yield return StartCoroutine(CaptureScreenShot());

       	// Fog state is saved here and restored only after BattleEnd_SuperSkill finishes.
       	bool LastFogState = RenderSettings.fog;
       	if(RenderSettings.fog)
       	{
       		RenderSettings.fog = false;
       	}
       		
		UnitTB Attacker = getAttacker();
		SkillSystem skillsys = Attacker.getSkillSystem();
		List<Tile> TargetTiles = skillsys.GetRealRange();

		    DeployUnits( Attacker , TargetTiles );

		    BFInfo.gameObject.AddComponent<LayerSwitch>().pushLayer(LayerManager.GetLayerSuperSkill());

		    LoadBlackHouse(skillsys.CurrentSkill.dbf.SuperSkillHouse , skillsys.CurrentSkill.dbf.SuperSkillPlane);

        // Example: a role with a close-up name delays the camera switch by 1.5 s, so it happens
        // while the close-up is on screen. Without one the delay is 0.
        float time = 1.5f;
	    	UnitTB Caster = skillsys.GetCaster();
		RoleDBF dbf = Caster.ability.Role.getRole();
		if (!String.IsNullOrEmpty(dbf.CloseUpShot))
		{
		   time = 1.5f;
		}
		else
		{
		   time = 0.0f;
		}
        StartCoroutine(SwitchCamera_Delay(time, CameraControl.instance.mainCam, BFInfo.AllCamera[0]));

        // Takes about 2.5 s when the role has a close-up and ends at once when it has none.
        yield return StartCoroutine(CloseUpShot(skillsys.GetCaster()));
		   
		yield return StartCoroutine( BattleLoop_SuperSkill() );

		yield return StartCoroutine( BattleEnd_SuperSkill( Attacker , TargetTiles ) );

		RenderSettings.fog = LastFogState;

		// With acting off, the follow-up loop skips the camera and hiding work, and it waits 1
		// second before popping the state.
		skipActing = true;
		yield return StartCoroutine( BattleLoop( 1.0f ) );

        if (null != this.screenshot)
        {
            GameObject.DestroyImmediate(this.screenshot, true);
            this.screenshot = null;
        }
	}

	/// <summary>
	/// Captures the last stage frame, deactivates the stage and destroys it 3 seconds later, and
	/// switches back to the main camera. FadeOut then fades that frame from opaque to clear over 1
	/// second, covering the cut. The VS UI returns after a further second.
	/// </summary>
	IEnumerator BattleEnd_SuperSkill( UnitTB Attacker , List<Tile> TargetTiles ) {
		yield return StartCoroutine(CaptureScreenShot());
		UndeployUnits( Attacker , TargetTiles );

        UnloadBlackHouse();

		SwitchCamera( BFInfo.getActiveCamera() , CameraControl.instance.mainCam );

        this.BFInfo.gameObject.SetActive(false);
        Destroy(BFInfo.gameObject, 3.0f);
		
		FadeOut(1.0f);
		
		StartCoroutine(SwitchBGMtoNormal());
		
		yield return new WaitForSeconds(1.0f);
		stageSys.uiVS.ShowAll();
	}
	
	
	

	/// <summary>
	/// At most two passes. Pass 0 attacks and looks for a counterattacker. If there is none, i is
	/// set to 1 so the loop ends with closeBattle true. If there is one, it becomes the attacker
	/// and pass 1 runs its counterattack; no counter is sought there, so that pass closes the
	/// battle.
	/// </summary>
	IEnumerator BattleLoop( float delaytime ) {
		bool StartBattleDone = false;
		for( int i = 0 ; i < 2 ; ++ i ) {
			UnitTB Attacker = getAttacker();
			SkillSystem skillsys = Attacker.getSkillSystem();
			List<Tile> TargetTiles = skillsys.GetRealRange();
			currentSkill = skillsys.CurrentSkill;

            // hide the unit which is not involevd in the battle
                if (!skipActing)
                {
                    // Started without waiting; it keeps the other units hidden until doEndBattle
                    // clears WaitForFinish.
                    StartCoroutine(HideAndShowUnit());
                }

			// Aim point is the mean of the target tile positions; tiles at (0,0,0) and (2,0,0)
			// give (1,0,0).
			Vector3 TargetPosition = Vector3.zero;
			foreach( Tile tile in TargetTiles ) {
				TargetPosition += tile.transform.position;
			}
			TargetPosition /= (float)TargetTiles.Count;
			// The first pass turns instantly and, when acting, zooms the camera to 1 unit above
			// the aim point. Later passes turn smoothly.
			if( !StartBattleDone ) {
				yield return StartCoroutine( TurnToTarget( Attacker , TargetPosition , !StartBattleDone) );
				if( !skipActing ) {
					yield return StartCoroutine( doStartBattle( Attacker , TargetPosition + new Vector3(0.0f , 1.0f , 0.0f )) );
				}
				StartBattleDone = true;
			}
			else {
				yield return StartCoroutine( TurnToTarget( Attacker , TargetPosition , !StartBattleDone ) );
			}
			Vector3 AttackerPosition = Attacker.transform.position;
			yield return StartCoroutine( doAttack( Attacker , TargetTiles , CounterAttck ));
			
			UnitTB CounterAttacker = null;
			if( i == 0 ) {
				CounterAttacker = getCounterAttack( TargetTiles );
				CounterAttck = true;
			}
			
			bool closeBattle = false;
			if( null == CounterAttacker ) {
				closeBattle = true;
				i = 1;
			}
			else {
				closeBattle = false;
				setAttacker( CounterAttacker );
				// Polls every frame until the counterattacker's state is PreFight or Idle before
				// its own attack starts.
				while(true) {
					string state = CounterAttacker.getCurrentState();
					if( "PreFight" != state && "Idle" != state ) {
						yield return null;
						continue;
					}
					break;
				}
			}
			
			yield return StartCoroutine( doEndBattle( closeBattle ) );
		}
		// delaytime is 0 for a plain attack and 1.0 after a super skill; then the state is popped
		// and this controller is destroyed.
		yield return new WaitForSeconds( delaytime );
		EOA4Application.instance.PopState();
		
		UnityEngine.Object.Destroy( gameObject );
	}

	IEnumerator doStartBattle( UnitTB Attacker , Vector3 TargetPosition ) {
		GridManager.instance.HideGridLine();

		// Camera focus is the midpoint between attacker and aim point. For stage-distance or
		// all-range skills it is the attacker itself.
		Vector3 AttackerPosition = ( TargetPosition + Attacker.transform.position ) / 2.0f;
		if( currentSkill.dbf.IsStageDistance() || currentSkill.dbf.IsAllRange() ) {
			AttackerPosition = Attacker.transform.position;
		}
		Vector3 DefenderPosition = TargetPosition;
		
		Camera ActionCamera = CameraControl.instance.actionCam;
		Camera main = CameraControl.instance.mainCam;
		// The action camera starts from the main camera's position so its tween begins from the
		// current view.
		if (null != ActionCamera) { ActionCamera.transform.position = main.transform.position; }

		CameraControl.instance.SetFightCameraTripod(Attacker.transform);

		if (null != ActionCamera)
		{
			float duration = CameraControl.instance.Tripod.ZoomInDuration;

			main.enabled = false;
			ActionCamera.enabled = true;
			
			ActionCamera.transform.localPosition = Vector3.zero;
			// Skills that can be countered use the tripod's melee field of view; others use the
			// range field of view.
			float FOV = currentSkill.dbf.CountAttack()? CameraControl.instance.Tripod.MeleeFOV:CameraControl.instance.Tripod.RangeFOV;
			
			Transform face = Utility.Find(Attacker.transform, "point001");
			// If the unit has no point001, an error is logged and the focus keeps its earlier
			// height; otherwise it sits 1 unit above that point.
			if (!face)
			{
				Debug.LogError("Can Not Find point001 in " + Attacker.name);
			}
			else if( currentSkill.dbf.CountAttack() ) {
				AttackerPosition.y = face.position.y + 1.0f;
			}
			else {
				AttackerPosition.y = face.position.y + 1.0f;
			}
			CameraControl.instance.SetFightCameraTripod(AttackerPosition);
			// The camera moves to the tripod node nearest its current position, and it turns to
			// the focus over ZoomInDuration. The field-of-view tween runs for the same time; the
			// coroutine waits that long and then one more frame.
			Transform CameraDestination = CameraControl.instance.Tripod.FindOutCloseNode(ActionCamera.transform);

			iTween.MoveTo(ActionCamera.gameObject , iTween.Hash("position" , CameraDestination.position , 
			                                                       "time" , CameraControl.instance.Tripod.ZoomInDuration,
			                                                       "looktarget" , AttackerPosition,
			                                                       "looktime" , CameraControl.instance.Tripod.ZoomInDuration,
			                                                       "islocal" , false));

            ActionCamera.fieldOfView = main.fieldOfView;
            TweenFOV fov = TweenFOV.Begin(ActionCamera.gameObject, duration, FOV);

			yield return new WaitForSeconds(duration);
			yield return null;
		}
	}
	
	/// <summary>
	/// Fixed 0.5 s zoom to a field of view of 30. The camera turns toward the defender until within
	/// 0.5 degrees, then waits out the remaining time. Example: a 0.2 s turn leaves 0.3 s of
	/// waiting, and a turn longer than 0.5 s leaves none.
	/// </summary>
	IEnumerator doStartBattleOld( UnitTB Attacker , Vector3 TargetPosition ) {
		GridManager.instance.HideGridLine();
		
		Vector3 AttackerPosition = ( TargetPosition + Attacker.transform.position ) / 2.0f;
		Vector3 DefenderPosition = TargetPosition;
		
		Camera ActionCamera = CameraControl.instance.actionCam;
		Camera main = CameraControl.instance.mainCam;
		if (null != ActionCamera)
		{
			float duration = 0.5f;
			main.enabled = false;
			ActionCamera.enabled = true;
			
			ActionCamera.transform.localPosition = Vector3.zero;
			ActionCamera.fieldOfView = main.fieldOfView;
			TweenFOV fov = TweenFOV.Begin(ActionCamera.gameObject , duration , 30.0f);
			
			float startTime = Time.time;
			
			Quaternion wantedRot = Quaternion.LookRotation(DefenderPosition - ActionCamera.transform.position);
			while(true)
			{
				ActionCamera.transform.rotation = Quaternion.Slerp(ActionCamera.transform.rotation, wantedRot, Time.deltaTime * 5.0f);
				if (Quaternion.Angle(ActionCamera.transform.rotation, wantedRot) < 0.5f)
				{
					ActionCamera.transform.rotation = wantedRot;
					duration -= Time.time - startTime;
					break;
				}
				
				yield return null;
			}
			
			if( 0.0f < duration ) {
				yield return new WaitForSeconds(duration);
			}
		}
	}
	
	/// <summary>
	/// Targets closer than 2 units leave the rotation unchanged. now snaps to the look rotation at
	/// once. Otherwise the unit eases toward it each frame by a factor of five times the frame
	/// time, then snaps once within 1 degree.
	/// </summary>
	IEnumerator TurnToTarget( UnitTB Attacker , Vector3 targetPosition , bool now)
	{

		Vector3 pos = Attacker.transform.position;
		if( (targetPosition - pos).magnitude < 2.0f ) {
			yield break;
		}
		Quaternion wantedRot = Quaternion.LookRotation(targetPosition - pos);
		if(now)
		{
			Attacker.transform.rotation = wantedRot;
		}
		else
		{
			while(true)
			{
                Attacker.transform.rotation = Quaternion.Slerp(Attacker.transform.rotation, wantedRot, Time.deltaTime * 5.0f);
                if (Quaternion.Angle(Attacker.transform.rotation, wantedRot) < 1.0f)
				{
					Attacker.transform.rotation = wantedRot;
					break;
				}
				
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// After 0.1 s, restores the snapshot when the battle closes; this happens even without acting.
	/// With acting, closing also shows the grid and releases hidden units. It tweens the action
	/// camera back to the main camera's position and field of view, then swaps the cameras.
	/// </summary>
	IEnumerator doEndBattle( bool closeBattle ) {
		yield return new WaitForSeconds(0.1f);
		
		if(closeBattle)
		{
			RestoreUnits();
		}
		
		if(skipActing) {
			yield break;
		}
		
		if( closeBattle ) {
			float duration = CameraControl.instance.Tripod.ZoomInDuration;
			Camera ActionCamera = CameraControl.instance.actionCam;
			Camera main = CameraControl.instance.mainCam;

			GridManager.instance.ShowGridLine();
			
			
			WaitForFinish = false;

			if (null != ActionCamera)
			{
				TweenFOV.Begin(ActionCamera.gameObject , duration , main.fieldOfView);
				iTween.MoveTo(ActionCamera.gameObject , iTween.Hash("position" , main.transform.position , 
				                                                        "time" , CameraControl.instance.Tripod.ZoomInDuration,
				                                                        "looktarget" , CameraControl.instance.transform.position,
				                                                        "looktime" , CameraControl.instance.Tripod.ZoomInDuration,
				                                                        "islocal" , false));
				yield return new WaitForSeconds(duration);
				
				main.enabled = true;
				ActionCamera.enabled = false;

			}
		}
	}

	/// <summary>
	/// Waits a full second and skips everything without acting, including the restore. With acting,
	/// the restore runs only after the camera has turned back to the main rotation.
	/// </summary>
	IEnumerator doEndBattleOld( bool closeBattle ) {
		yield return new WaitForSeconds(1.0f);
		
		if(skipActing)
		{
			yield break;
		}
		
		if( closeBattle ) {
			float duration = 0.5f;
			Camera ActionCamera = CameraControl.instance.actionCam;
			Camera main = CameraControl.instance.mainCam;
			
			GridManager.instance.ShowGridLine();
			
			if (null != ActionCamera)
			{
				TweenFOV.Begin(ActionCamera.gameObject , duration , main.fieldOfView);
				
				float startTime = Time.time;
				
				Quaternion wantedRot = main.transform.rotation;
				while(true)
				{
					ActionCamera.transform.rotation = Quaternion.Slerp(ActionCamera.transform.rotation, wantedRot, Time.deltaTime * 5.0f);
					if (Quaternion.Angle(ActionCamera.transform.rotation, wantedRot) < 0.5f)
					{
						ActionCamera.transform.rotation = wantedRot;
						duration -= Time.time - startTime;
						break;
					}
					
					yield return null;
				}
				
				yield return new WaitForSeconds(duration);
				
				main.enabled = true;
				ActionCamera.enabled = false;
			}
			
			RestoreUnits();
		}
	}

	/// <summary>
	/// The skill system resolves the attack; CounterAttack is false on the first pass and true on
	/// the second.
	/// </summary>
	IEnumerator doAttack( UnitTB attacker , List<Tile> targetTiles , bool CounterAttack ) {
		SkillSystem skillSystem = attacker.getSkillSystem();
		yield return StartCoroutine( skillSystem.onAttack( skipActing , CounterAttack ) );
	}

	IEnumerator doBattleResult() {
		yield break;
	}

	UnitTB getAttacker() {
		return currentAttacker;
	}




	/// <summary>
	/// Can the the defender attack with one of available skills? 
	/// When testing, the defender's skill is cleared again in the end
	/// </summary>
	/// <returns><c>true</c>, if counter attack was caned, <c>false</c> otherwise.</returns>
	/// <param name="attacker">Attacker.</param>
	/// <param name="tile">Tile.</param>
	/// <param name="skill">Skill.</param>
	/// <param name="forTest">For test.</param>
	public static bool canCounterAttack(UnitTB attacker, Tile tile , SkillState skill , bool forTest ) {

		// Rules checked in order: the attacker's army type must not have the no-counter bit, and
		// the used skill must be counterable. The unit on tile must have the counter bit, and its
		// skill 0 must accept the attacker's tile as destination. tile.unit must be non-null.
		UnitTB defender = null;
		
		ArmyTypeDBF armyType = attacker.ability.getArmyType();
		
		//是否不反擊
		if ((armyType.ArmyTypeflag & (int)SkillExecutionFlag.BIT_NO_COUNTER_ATTACK) != 0)
			return false;
		
		// Can no used skill counter attack
		if (!skill.dbf.CountAttack())
			return false;
		
		// Can the spell counter attack???
		if ((tile.unit.ability.getArmyType().ArmyTypeflag & (int)SkillExecutionFlag.BIT_COUNTER_ATTACK) != 0) {
			
			// The defender's skill system is changed here: skill 0 stays selected with its
			// destination set on success, and is cleared if the destination is refused.
			SkillSystem skillSystem = tile.unit.getSkillSystem();
			
			bool IsfindCounterAttackSkill = false;
			// 1. Try Attack skill 
			if(!IsfindCounterAttackSkill)
			{
					if (skillSystem.SetSkillByIndex( 0 , true )) {
						if (skillSystem.SetDestinationTile(attacker.occupiedTile)) {
							IsfindCounterAttackSkill = true;
						} 
						else {
							skillSystem.ClearSkill();
						}
					}
			}
			
			
			if(IsfindCounterAttackSkill)
			{
				// A test call clears the prepared skill again. A real call leaves it set for the
				// counter pass.
				if( forTest ) {
					skillSystem.ClearSkill();
				}
				
				return true;
			}
			
		}
		return false;
	}

	UnitTB getCounterAttack( List<Tile> currentRange ) {

		// Sorts the range in place by squared distance to the attacker, so the nearest eligible
		// unit counters. A unit 1 tile away is checked before one 3 tiles away.
		currentRange.Sort(new Comparison<Tile>((Tile x,Tile y)=>{
			float ax=(x.transform.position - currentAttacker.transform.position).sqrMagnitude;
			float ay=(y.transform.position - currentAttacker.transform.position).sqrMagnitude;
			return ax.CompareTo(ay);
		}));

		foreach( Tile range in currentRange ) {
			if( null  == range.unit ) {
				continue;
			}
			// A real, non-test check, so the returned unit already has its counter skill and
			// target prepared.
			if( canCounterAttack( currentAttacker , range , currentSkill , false ) ) {
				return range.unit;
			}
		}
		return null;
	}

	void setAttacker( UnitTB counterAttacker ) {
		currentAttacker = counterAttacker;
	}
	
	/// <summary>
	/// Records each light's intensity, then lowers it by 1/ratio per step for ratio-1 steps, 0.03 s
	/// apart. Example: an intensity of 2.0 drops by 0.1 nineteen times and ends at 0.1.
	/// </summary>
	IEnumerator TurnOffLight(float duration)
	{
		Light[] allLights = FindObjectsOfType<Light>();
		interval = new float[allLights.Length];
		for(int k = 0 ; k < allLights.Length ;++k)
		{
			interval[k] = allLights[k].intensity;
		}
		for(int j = 1 ; j < ratio; ++j)
		{
			for(int k = 0 ; k < allLights.Length ;++k)
			{
				allLights[k].intensity -= interval[k]/ratio;
			}
			yield return new WaitForSeconds(0.03f);
		}
	}
	
	/// <summary>
	/// Does nothing until TurnOffLight has stored intensities. It raises each light back in the
	/// same steps, then sets the exact stored value.
	/// </summary>
	IEnumerator TurnOnLight(float duration)
	{
		Light[] allLights = FindObjectsOfType<Light>();
		if (interval != null)
		{
			for(int j = 1 ; j < ratio; ++j)
			{
				for(int k = 0 ; k < allLights.Length ;++k)
				{
					allLights[k].intensity += interval[k]/ratio;
				}
				yield return new WaitForSeconds(0.03f);
			}
			
			for(int k = 0 ; k < allLights.Length ;++k)
			{
				allLights[k].intensity = interval[k];
			}
		}
	}
	
	//for battle performance
	IEnumerator HideAndShowUnit()
	{
		// Keeps visible the attacker and the units on target tiles; tile-targeting skills keep
		// only the attacker. Every other unit is hidden until WaitForFinish is cleared. Units that
		// were destroyed meanwhile are not shown again.
		HashSet<UnitTB> excludeUnits = new HashSet<UnitTB>();
		
		UnitTB Attacker = getAttacker();
		SkillSystem skillsys = Attacker.getSkillSystem();
		List<Tile> TargetTiles = skillsys.GetRealRange();
		
		excludeUnits.Add(Attacker);
		foreach( Tile tile in TargetTiles ) {
			switch(skillsys.CurrentSkill.TargetType())
			{
				case _AbilityTargetType.Tile:
				case _AbilityTargetType.EmptyTile:
					break;
				default:
					excludeUnits.Add(tile.unit);
					break;
			}
		}
		
		List<UnitTB> group = new List<UnitTB>();
		foreach (UnitTB unit in stageSys.allUnits) {
			if(excludeUnits.Contains(unit))
			{
				continue;
			}
			else
			{
				group.Add(unit);
			}
		}
		
		foreach(UnitTB unitH in group)
		{
			unitH.HideThisUnit();
		}
					
		WaitForFinish = true;

		while (WaitForFinish) {
			yield return  null;
		}
		
		foreach(UnitTB unit in group)
		{
			if(null == unit)
			{
				continue;
			}
			
			if(unit.IsDestroyed())
			{
				continue;
			}
			
			unit.ShowThisUnit();
		}
		
	}

	/// <summary>
	/// Fades the captured frame from full to zero opacity over duration.
	/// </summary>
	void FadeOut(float duration)
	{
        EOA4Application.instance.StartToFade(this.screenshot, 1.0f, 0.0f, duration, null);
	}
	
	
	public void ChangeCameraTarget() {
		StartCoroutine( FadeoutAndChangeTarget() );
	}

	/// <summary>
	/// Moves the action camera by the attacker-to-destination offset, keeping its framing, and
	/// looks 1 unit above the target's point001 or the tile. Example: attacker at (0,0,0),
	/// destination at (3,0,0), camera at (1,5,-4) moves to (4,5,-4). Nothing happens without a
	/// destination tile or action camera.
	/// </summary>
	IEnumerator FadeoutAndChangeTarget() {
		UnitTB Attacker = getAttacker();
		if(Attacker)
		{
			SkillSystem skillsys = Attacker.getSkillSystem();
			if(null != skillsys)
			{
				Tile tile = skillsys.GetDestinationTile();
				Transform targeT = null;
			
			if( null != tile && null != CameraControl.instance.actionCam )
			{
				targeT = tile.transform;
				if( null != tile.unit ) {
					Transform face = Utility.Find(tile.unit.transform, "point001");
					if( null != face ) { targeT = face; }
				}
				Vector3 newTripod = CameraControl.instance.actionCam.transform.position
	                                + ( tile.transform.position-Attacker.transform.position);

				iTween.MoveTo(CameraControl.instance.actionCam.gameObject , iTween.Hash("position" , newTripod , 
                	                                                        "time" , CameraControl.instance.Tripod.TurnToTargetDuration,
                	                                                        "looktarget" , targeT.position+new Vector3(0.0f,1.0f,0.0f),
                	                                                        "looktime" , CameraControl.instance.Tripod.TurnToTargetDuration,
                	                                                        "islocal" , false));
			}
				
			}
		}
		yield break;
	}



    /// <summary>
    /// A role without a close-up name ends at once. Otherwise the close-up GUI prefab is added
    /// under the UI camera and its tween plays with onTweenFinish attached. The coroutine waits a
    /// fixed 2.5 s, whatever the tween length.
    /// </summary>
    IEnumerator CloseUpShot(UnitTB unit)
    {
        RoleDBF dbf = unit.ability.Role.getRole();
        string prefebName = null;
        if (!String.IsNullOrEmpty(dbf.CloseUpShot))
        {
            prefebName =  dbf.CloseUpShot;
        }
        else
        {
            yield break;
        }

        unit.PlaySuperSkillOS();

        GameObject gameObjectAsset = ResourceManager.Instance.GetGUI(prefebName, false);

        if (gameObjectAsset == null)
        {
            Debug.LogError(string.Format ( "CloseUpShot Prefeb {0} is Null" , prefebName));
            yield break;
        }
        Camera uiCamera = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());

        GameObject prefebObj = NGUITools.AddChild(uiCamera.gameObject, gameObjectAsset);
          
        Material superSkillMaterial = null;
        if ( prefebObj != null)
        {
            CloneSprite cloneSprite = prefebObj.GetComponent<CloneSprite>();
            if (cloneSprite != null && cloneSprite.SourceSprite != null)
            {
                // The atlas material is kept so its texture can be unloaded once the close-up has
                // finished.
                superSkillMaterial = cloneSprite.SourceSprite.atlas.spriteMaterial;
                cloneSprite = null;
            }
        }
          
        pt = prefebObj.GetComponent<UIPlayTween>();
        pt.gameObject.SetActive(true);


        //add event 
        EventDelegate.Add(pt.onFinished, onTweenFinish);
        pt.Play(true);

        this.waitCloseUpShot = true;
        yield return new WaitForSeconds(2.5f);
        // Started without waiting, so the super-skill sequence moves on while the close-up may
        // still be playing.
        StartCoroutine( WaitCloseUpShotFinish( superSkillMaterial ) );
    }

      /// <summary>
      /// Polls until onTweenFinish clears the flag, then unloads the atlas's main texture if a
      /// material was found.
      /// </summary>
      IEnumerator WaitCloseUpShotFinish( Material superSkillMaterial ) {
      	while( waitCloseUpShot ) {
      		yield return null;
      	}
      	if( null != superSkillMaterial ) {
      		Resources.UnloadAsset(superSkillMaterial.mainTexture);
       	}
      }

    /// <summary>
    /// Tween callback: clears the flag, unsubscribes itself and destroys the close-up instance.
    /// </summary>
    public void onTweenFinish()
    {
        Debug.Log("waitCloseUpShot = false");
        this.waitCloseUpShot = false;
        EventDelegate.Remove(pt.onFinished, onTweenFinish);
        NGUITools.Destroy(pt.gameObject);
    }
    
    /// <summary>
    /// Requires LoadBlackHouse to have created the roots.
    /// </summary>
    public void BlackHouseSetActive(bool value)
    {
        BlackHouse.SetActive(value);
    }
    
    public void BlackPlaneSetActive(bool value)
    {
        BlackPlane.SetActive(value);
    }
	
	/// <summary>
	/// Snapshot of one unit taken by BackupUnits.
	/// </summary>
	class UnitData
	{
		public UnitTB unit;
		public Vector3 position;
		public Quaternion rotation;
		public int layer;
		
		public UnitData(UnitTB source)
		{
			this.unit = source;
			this.position = source.transform.position;
			this.rotation = source.transform.rotation;
			this.layer = source.gameObject.layer;
		}
		
		/// <summary>
		/// Skips units already destroyed. Position and layer snap back at once, while rotation is
		/// tweened back over 0.5 s.
		/// </summary>
		public void restore()
		{
			if(null != unit)
			{
				unit.transform.position = position;
				unit.gameObject.layer = this.layer;
				Vector3 dirv3 = unit.transform.rotation.eulerAngles - rotation.eulerAngles;
				iTween.RotateTo(unit.gameObject , rotation.eulerAngles , 0.5f);
			}
		}
	}
	
}
