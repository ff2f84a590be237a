/*
 * Plays act data on a unit: timed animation, effect, sound and camera events. The Play overloads
 * turn a name, or the child Animation object's name plus "_" and a three-digit number, into
 * ActData through ResourceManager. They stop the act started before, get an M_ActProcessor from
 * ActSystem and bind every event callback to a handler here, then return the act's total length
 * including the acts it calls. The handlers add effect components to this object, drive
 * battlefield cameras through BattleFieldInfo and iTween, or play sounds. TargetGameObject and
 * TargetList are set by the overloads that take tiles and are read by the bullet, hit, look-at and
 * move handlers.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using EOA4.UI;
using MusicControl;
using YIic.GL;

public class UnitAnimation : MonoBehaviour
{
	/// <summary>
	/// Returns true when a hit on the given target should count as a miss.
	/// </summary>
	public delegate bool FuncationChekcSkillMiss(GameObject target);
	
	public FuncationChekcSkillMiss ChekcSkillMiss;    //檢查是否來miss結果
    /// <summary>
    /// Source tile from the tile-taking Play overloads; passed to bullet and hit effects, and used
    /// when an event's target index is -1.
    /// </summary>
    GameObject TargetGameObject;
    /// <summary>
    /// Cleared and refilled on each tile-taking Play, so no targets remain from an earlier play.
    /// </summary>
    List<GameObject> TargetList = new List<GameObject>();
    /// <summary>
    /// Only the processor started by Play(string) is stored here; nested acts from OnCallActData
    /// are never stored, so Stop does not end them.
    /// </summary>
    M_ActProcessor currentActProcess;
    
    public float Play(int actID, GameObject ScrTile, List<GameObject> TileList)
    {
        // Targets are set before playing, so the effect components that the act's events create
        // receive this call's targets.
        TargetList.Clear();
        TargetGameObject = ScrTile;
        TargetList.AddRange(TileList);
        return Play(actID);
    }

    public float Play(string actDataName, GameObject ScrTile, List<GameObject> TileList)
    {
        TargetList.Clear();
        TargetGameObject = ScrTile;
        TargetList.AddRange(TileList);
        return Play(actDataName);
    }

	/// <summary>
	/// Returns the latest end time: the act's own total time, or, for each CallActData event, the
	/// called act's recursive total plus the event's start time. Example: default 2.0 with a call
	/// at 1.5 to an act lasting 1.0 gives 2.5. A called act that can't be loaded adds 0, so the
	/// default stands.
	/// </summary>
	public float getTotalTime(string name, float DefaultTotalTime, List<ActEffectClip> EffectEvents)
	{
 	   float maxTime = DefaultTotalTime;

       for(int i=0;i<EffectEvents.Count;i++)
       {
           ActEffectClip effect = EffectEvents[i];

           if(effect.effectType == ActEffectClip.EffectType.CallActData)
           {
               float starTime = effect.startTime;
               ActData act;
               if(effect.callAct.useID){
                   // Called acts chosen by ID are named like Play(int) builds them, e.g. "Hero"
                   // and ID 12 give "Hero_012".
                   string dataname = name + "_" + UnitAnimation.NumberToString(effect.callAct.actID);
                   act = ResourceManager.Instance.GetActData(dataname, true);
               }
               else
                   act = ResourceManager.Instance.GetActData(effect.callAct.actDataName, true);

			   float actTotalTime = 0;
               if(null != act)
               {
				   // Start offsets add up through nesting: an act called at 1.0 inside an act
				   // called at 0.5 is measured from 1.5.
				   actTotalTime = getTotalTime(name,act.m_TotalTime,act.m_EffectEvents) + effect.startTime;
               }
			   if(actTotalTime > maxTime)
                  maxTime = actTotalTime;
           }
       }  
       return maxTime;
	}

    /// <summary>
    /// Returns 0 for a null or empty name and -1 when the act can't be loaded; otherwise it returns
    /// the total length in seconds.
    /// </summary>
    public float Play(string actDataName)
    {
        if (string.IsNullOrEmpty(actDataName))
            return 0;
        ActData act = ResourceManager.Instance.GetActData(actDataName, true);
        if (act == null)
        {
            Debug.LogError("讀取檔案失敗:" + actDataName);
            return -1;
        }
        // The previous processor is destroyed before the new one is created, so only one act
        // started by Play is tracked at a time.
        Stop();
        currentActProcess = CreateActProcessor(act, this.gameObject);
        // The processor gets DestroyAct as its self-destroy callback, so removing it also clears
        // the tracked reference.
        currentActProcess.destroySelf = DestroyAct;
		
		// Called acts found by ID use the Animation object's name, as in Play(int) and
		// OnCallActData, so the same name is used here when measuring; without an Animation child
		// this object's name is used.
		Animation an = GetComponentInChildren<Animation>();
		string uname = name;
		if(null != an)
			uname = an.name;
		
		return getTotalTime(uname, act.m_TotalTime, act.m_EffectEvents);
    }


    /// <summary>
    /// Builds the act name from the child Animation object's name and the zero-padded type; "Hero"
    /// and type 7 give "Hero_007". Returns 0 outside play mode, for a negative type, or when no
    /// Animation child exists.
    /// </summary>
    public float Play(int type)
    {
		if(!Application.isPlaying)
			return 0;
		
		if(type<0)
			return 0;
		
		Animation an = GetComponentInChildren<Animation>();
		if(null == an)
			return 0;
        string unitName = an.gameObject.name;
        string pattern = unitName +"_"+ NumberToString(type);
        return Play(pattern);
    }


    public float Play(AnimationType type)
    {
        return Play((int)type);
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, but the reference is cleared at once,
    /// so a Play that follows never sees the old processor.
    /// </summary>
    public void Stop()
    {
        if (null != currentActProcess)
        {
            Destroy(currentActProcess);
            currentActProcess = null;
        }
    }

    /// <summary>
    /// Destroys the given processor immediately. The tracked reference is cleared only when it is
    /// the same processor, so a nested act that ends leaves the current one tracked.
    /// </summary>
    void DestroyAct(M_ActProcessor actProcessor)
    {
        if (currentActProcess == actProcessor)
            currentActProcess = null;
        DestroyImmediate(actProcessor);
    }

    public float PlayMove()
    {
        return Play(AnimationType.AniMove);
    }

    public float PlayIdle()
    {
        return Play(AnimationType.AniStand);
    }

    public float PlayAttack()
    {
        return Play(AnimationType.AniNormalAttack);
    }

    public float PlayHit()
    {
        return Play(AnimationType.AniFrontHurt);
    }

    public float PlayDie()
    {
        return Play(AnimationType.AniDie);
    }

    /// <summary>
    /// Movement stops by switching to the standing act; the processor is not stopped directly.
    /// </summary>
    public void StopMove()
    {
        PlayIdle();
    }

    public static string NumberToString(AnimationType type)
    {
        return NumberToString((int)type);
    }


    /// <summary>
    /// Pads to at least three digits: 5 gives "005", 42 gives "042", 120 stays "120". A negative
    /// number falls into the last branch, so -3 gives "00-3"; Play(int) turns negatives away before
    /// this.
    /// </summary>
    public static string NumberToString(int type)
    {
        string s = string.Empty;
        int Number = type;
        if (Number > 99)
            s += "";
        else if (Number > 9)
            s += "0";
        else
            s += "00";
        s += Number;
        return s;
    }

#region 執行動作
    /// <summary>
    /// Binds all event callbacks to this component even when the runner is another GameObject, so
    /// nested acts use this unit's targets, cameras and animations. The processor is returned and
    /// not stored.
    /// </summary>
    public M_ActProcessor CreateActProcessor(ActData actData,GameObject runner)
    {
        M_ActProcessor actProcess = ActSystem.Instance.GetActProcessor(actData, runner);
        actProcess.OnCallActData = OnCallActData;
        actProcess.OnWeaponTrail = OnWeaponTrail;
        actProcess.OnAfterImage = OnAfterImage;
        actProcess.OnAnimationFinish = OnAnimationFinish;
        actProcess.OnAnimationTrigger = OnAnimationTrigger;
        actProcess.OnBulletEffect = OnBulletEffect;
        actProcess.OnNormalSoundTrigger = OnNormalSoundTrigger;
        actProcess.OnRoleOsSoundTrigger = OnRoleOsSoundTrigger;

#region 攝影機控制
        actProcess.OnCameraToggleTrigger= OnCameraToggleTrigger;
        actProcess.OnCameraShakeTrigger = OnCameraShakeTrigger;
        actProcess.OnCameraPathTrigger = OnCameraPathTrigger;
        actProcess.OnCameraMoveTrigger = OnCameraMoveTrigger;
        actProcess.OnCameraZoomInOutTrigger = OnCameraZoomInOutTrigger;
        actProcess.OnBackgroundSettingTrigger = OnBackgroundSettingTrigger;
        actProcess.OnRotateCameraTrigger = OnRotateCameraTrigger;
        actProcess.OnFadeCameraTrigger   = OnFadeCameraTrigger;
#endregion
        actProcess.OnACTDataEndTrigger = OnACTDataEndTrigger;


        // 換頭
        actProcess.OnChangeAvatarEffectEventTrigger = OnChangeAvatarEffectEventTrigger;
        // 換身體
        actProcess.OnChangeModelEffectEventTrigger = OnChangeModelEffectEventTrigger;

        actProcess.OnLinkEffectEventTrigger = OnLinkEffectEventTrigger;
        actProcess.OnModelScaleEffectEventTrigger = OnModelScaleEffectEventTrigger;
        actProcess.OnUserDefineEffectEventTrigger = OnUserDefineEffectEventTrigger;
        actProcess.OnHitEffect = OnHitEffectTrigger;
        actProcess.OnTimeScaleEffectEventTrigger = OnTimeScaleTrigger;
        actProcess.OnMoveEffectEventTrigger = OnMoveTrigger;
        actProcess.OnLookAtTargetTrigger = OnLookAtTargetTrigger;

        actProcess.OnChangeTargetTrigger = OnChangeTargetTrigger;
        return actProcess;
    }

    void OnAnimationFinish()
    {
    }


    /// <summary>
    /// Cross-fades to the named clip, starting at offset. Every other playing state is frozen at
    /// speed 0. When any were frozen, the new clip also waits at speed 0 until EndBlending restores
    /// the speeds after blendingtime.
    /// </summary>
    void OnAnimationTrigger(string animName,float speed,float blendingtime,float offset)
    {
        Animation ani = gameObject.GetComponentInChildren<Animation>();
        if (null != ani)
        {

            // An unknown clip name only logs and leaves the playing states untouched.
            AnimationClip theAnimation = ani.GetClip(animName);
            if (null == theAnimation)
            {
                Debug.Log("not found " + animName);
                return;
            }
			
            List<string> animationNames = new List<string>();
            List<float> animationOldSpeeds = new List<float>();
            foreach(AnimationState animState in ani)
            {
                if(animName == animState.name)                      //自已就忽略
                    continue;
                
                if(!ani.IsPlaying(animState.name))       //沒播放的不須處理
                    continue;
                
                animationNames.Add(animState.name);
                animationOldSpeeds.Add(animState.speed);
                animState.speed = 0;            //先讓原始的Animation停止
            }


            ani.CrossFade(animName,blendingtime);   //淡化移入
            // The offset is set after CrossFade, so the clip starts from that time rather than
            // from 0.
            ani[animName].time = offset;
			// When nothing else was playing, there is nothing to balance, so the speed is applied
			// at once.
			if(animationNames.Count==0)
                ani[animName].speed = speed;            
			else
			{
				//若淡化的來源有兩個以上的話，混和期間必須要總量一致，不然受影它淡化來源的KEY會一直跳來跳去
				ani[animName].speed =0;
				StartCoroutine( this.EndBlending(blendingtime,ani,animationNames.ToArray(),animationOldSpeeds.ToArray(),ani[animName],speed ) );
			}
        }
    }
    /// <summary>
    /// Waits for the blend time, then stops each frozen source and restores its saved speed so a
    /// later replay runs at its old rate. Last, it gives the new clip its requested speed. The name
    /// and speed arrays are parallel and share each index.
    /// </summary>
    IEnumerator EndBlending(float duration,Animation anim,string[] animationName,float[] animationSpeed,AnimationState animationState,float speed )
	{
		yield return new WaitForSeconds(duration);
		for(int n =0;n < animationName.Length;n++)
		{
			// Ends the loop if the Animation was destroyed during the wait.
			if( null == anim ) break;
			
			anim.Stop( animationName[n] );
			anim[animationName[n]].speed = animationSpeed[n ];
		}
		if( null != animationState ) animationState.speed = speed;
	}
	#endregion
	#region 音效
	
    /// <summary>
    /// Plays the sound named by the clip through MusicControlSystem.
    /// </summary>
    void OnNormalSoundTrigger(ActSoundClip ActSoundClip)
    {
        MusicControlSystem.PlaySound(ActSoundClip.soundName, 1);
    }


    /// <summary>
    /// Chooses the role first. In the act tool state it comes from the debug settings, picked by
    /// this object's name. Otherwise it comes from the UnitTB on this object, and without one
    /// nothing plays. Then the role's battle voice set gives the clip for the event's animation
    /// type.
    /// </summary>
    void OnRoleOsSoundTrigger(ActSoundClip.RoleOsSound RoleOsSound)
    {
		RoleDBF role = null;
		if(EOA4Application.instance.GetCurrentGameState().name == "ActToolState")
		{
			// The attacking role is the default; only an object named "Target" uses the defending
			// role.
			int roleID = EOA4Application.instance.m_DebugSetting.actToolData.AttackRole;
			if("Source" == transform.name)
				roleID = EOA4Application.instance.m_DebugSetting.actToolData.AttackRole;
			else if("Target" == transform.name)
				roleID = EOA4Application.instance.m_DebugSetting.actToolData.DefenseRole;		
			role = GameDataDB.RoleDB.GetData(roleID);
		}
		else
		{
	        UnitTB unitTB = GetComponent<UnitTB>();
	        if (unitTB == null)
	            return;
	        role = unitTB.ability.Role.getRole();
        }
		
        BattleOSDBF battleOS = GameDataDB.BattleOSDB.GetData(role.BattleOs);
        if (battleOS == null)
            return;

        AudioClip OsClip = new AudioClip();
        switch (RoleOsSound.animationType)
        {
            case ActSoundClip.RoleOsSound.AnimationType.Attack1:
                OsClip = ResourceManager.Instance.GetOS(battleOS.Attack1, true);
                break;
            case ActSoundClip.RoleOsSound.AnimationType.Attack2:
                OsClip = ResourceManager.Instance.GetOS(battleOS.Attack2, true);
                break;
            case ActSoundClip.RoleOsSound.AnimationType.Attack3:
                OsClip = ResourceManager.Instance.GetOS(battleOS.Attack3, true);
                break;
            case ActSoundClip.RoleOsSound.AnimationType.Dead:
                OsClip = ResourceManager.Instance.GetOS(battleOS.Dead, true);
                break;
            case ActSoundClip.RoleOsSound.AnimationType.Hurt1:
                OsClip = ResourceManager.Instance.GetOS(battleOS.Hurt1, true);
                break;
            case ActSoundClip.RoleOsSound.AnimationType.Hurt2:
                OsClip = ResourceManager.Instance.GetOS(battleOS.Hurt2, true);
                break;
            case ActSoundClip.RoleOsSound.AnimationType.Hurt3:
                OsClip = ResourceManager.Instance.GetOS(battleOS.Hurt3, true);
                break;
        }
        // A voice that ResourceManager can't load leaves the event silent.
        if (OsClip == null)
            return;
        MusicControlSystem.PlaySound(OsClip, 1);
    }
	#endregion 

    void OnHitAnimation(ActEffectClip.CallActDataEffect effect)
	{
		gameObject.SendMessage( "Test01",true,SendMessageOptions.DontRequireReceiver);
	}
    /// <summary>
    /// Moves every animation, effect, sound and camera event and the total time later by blendtime,
    /// and gives the first animation clip that blend time, so a called act fades in. Example: with
    /// blendtime 0.3, an event at 0.5 moves to 0.8. The given ActData is edited in place; zero or
    /// negative values change nothing.
    /// </summary>
    void DelayActData(ActData data,float blendtime)
    {
        if(blendtime>0)
        {
            bool FirstClip = true;
            foreach(ActAnimClip anim in data.m_AnimationEvents)
            {
                if(FirstClip)                           //第一個的片段 要加上淡化參數
                {
                    anim.blendtime = blendtime;
                    FirstClip = false;
                }
                anim.startTime += blendtime;
            }
            foreach(ActEffectClip effect in data.m_EffectEvents)
            {
                effect.startTime += blendtime;
            }
            foreach(ActSoundClip sound in data.m_SoundEvents)
            {
                sound.startTime += blendtime;
            }
            foreach(ActCameraClip camera in data.m_CameraEvents)
            {
                camera.startTime += blendtime;
            }
            data.m_TotalTime +=blendtime;
        }
    }

    /// <summary>
    /// Starts a called act on a new GameObject named after that act, shifted later by the event's
    /// blend time. Its processor is never stored in currentActProcess, so Stop and
    /// OnACTDataEndTrigger leave it alone. ID lookups need a child Animation for the name.
    /// </summary>
    void OnCallActData(ActEffectClip.CallActDataEffect effect)
    {	
        if(effect.useID)
        {
            Animation ani = GetComponentInChildren<Animation>();
            if(null == ani)
                return;
            string unitName = ani.gameObject.name;
            string pattern = unitName +"_"+ NumberToString(effect.actID);
            ActData participant =  ResourceManager.Instance.GetActData( pattern, true );
            if(null != participant && null!=pattern)
            {
                DelayActData(participant,effect.blendtime);
                CreateActProcessor( participant,new GameObject(pattern));
			}
        }
      	else
        {
            ActData participant =  ResourceManager.Instance.GetActData(effect.actDataName, true);
            if(null != participant && null!=effect.actDataName)
            {
                DelayActData(participant,effect.blendtime);
                CreateActProcessor( participant,new GameObject(effect.actDataName));
            }
        }
    }
	#region 尾巴
    void  OnWeaponTrail(ActEffectClip.TrailEffect effect)
    {
		// Switches emitting on or off for every weapon trail under this object.
		TelsaliaWeaponTrail[] swTail = gameObject.GetComponentsInChildren<TelsaliaWeaponTrail>();
		if( swTail != null )
		{
			//改變HIERARCHY中開啟關閉的功能
			foreach(TelsaliaWeaponTrail swt in swTail)
				swt.Emit = effect.On;
		}
    }
    #endregion
    #region 殘影
    void OnAfterImage(ActEffectClip.AfterImageEffect effect)
    {
        ActAfterImageEffect act = gameObject.AddComponent<ActAfterImageEffect>();
    }
    #endregion

    #region 子彈
    void OnBulletEffect(ActEffectClip.BulletEffect effect)
    {
        // Each bullet event adds its own component, holding the event data and the current
        // targets.
        ActBulletEffect act = gameObject.AddComponent<ActBulletEffect>();
        act.effect = effect;
        act.SetData(TargetGameObject,TargetList);
    }
    #endregion
    #region 攝影機控制
    /// <summary>
    /// Disables every battlefield camera and enables only the indexed one. An index past the end,
    /// or no BattleFieldInfo, changes nothing.
    /// </summary>
    void OnCameraToggleTrigger(ActCameraClip.ToggleCamera toggleCamera)
    {
        BattleFieldInfo info = GetBattleFieldInfo();
        if (info && (toggleCamera.CameraIndex < info.AllCamera.Length))
        {
			foreach(Camera cam in info.AllCamera)
			{
				cam.enabled = false;
			}
            info.AllCamera[toggleCamera.CameraIndex].enabled = true;
        }
    }

    /// <summary>
    /// Cached result of the scene search.
    /// </summary>
    protected BattleFieldInfo cachedBattleFieldInfo;
    private BattleFieldInfo GetBattleFieldInfo()
    {
        // Unity reports a destroyed object as null, so the search runs again once the cached
        // BattleFieldInfo is gone.
        if (null == cachedBattleFieldInfo)
        {
            cachedBattleFieldInfo = GameObject.FindObjectOfType(typeof(BattleFieldInfo)) as BattleFieldInfo;
        }
        return cachedBattleFieldInfo;
    }

    void OnCameraShakeTrigger(ActCameraClip.ShakeCamera shakeCamera)
    {
        Camera targetCamera = GetUsingCamera();
        if (null != targetCamera)
        {
            // Shakes the active camera in local space for the clip's duration.
            iTween.ShakePosition(targetCamera.gameObject, iTween.Hash("amount", shakeCamera.Amplitude, "time", shakeCamera.duration, "islocal", true));
        }
    }

    void OnCameraPathTrigger(ActCameraClip.CameraPath cameraPath)
    {
        BattleFieldInfo info = GetBattleFieldInfo();
        // Paths past the end of the list are ignored; a valid one is enabled, activated and
        // played.
        if (info && (info.CameraPaths.Length > cameraPath.Index))
        {
            info.CameraPaths[cameraPath.Index].enabled = true;
            info.CameraPaths[cameraPath.Index].gameObject.SetActive(true);
            info.CameraPaths[cameraPath.Index].Play();
        }
    }

    /// <summary>
    /// Moves the parent of the active camera, not the camera itself. iTween.MoveToEnd is called for
    /// "move" on it first. Durations under 0.01 s are applied at once with Translate; longer ones
    /// add the offset over time with iTween.
    /// </summary>
    void OnCameraMoveTrigger(ActCameraClip.MoveCamera moveCamera)
    {
        Transform targetTransform = GetUsingCameraMovingTransform();
        if (null != targetTransform)
        {
			iTween.MoveToEnd(targetTransform.gameObject,"move");
		    Space space = moveCamera.isLocal ? Space.Self:Space.World;
			if(moveCamera.duration<0.01f)
			    targetTransform.Translate(moveCamera.targetPosition,space);
			else
				iTween.MoveAdd(targetTransform.gameObject,iTween.Hash("amount",moveCamera.targetPosition,"time",moveCamera.duration,"easetype",moveCamera.moveType,"space",moveCamera.isLocal ?Space.Self:Space.World));
        }
    }

    void OnCameraZoomInOutTrigger(ActCameraClip.ZoomInOutCamera cameraZoominout)
    {
         Camera targetCamera = GetUsingCamera();
         if (null != targetCamera)
         {
			 // The ValueTo tween sends each value as an "UpdateCameraZoom" message to the camera
			 // object, so the processor component is added there when missing.
			 if(null==targetCamera.gameObject.GetComponent<CameraZoomProcessor>())
			     targetCamera.gameObject.AddComponent<CameraZoomProcessor>();
		     iTween.MoveToEnd(targetCamera.gameObject,"value");
             // Very short zooms set the field of view directly instead of tweening.
             if (cameraZoominout.duration < 0.01f)
                  targetCamera.fieldOfView = cameraZoominout.length;
			 else
				  iTween.ValueTo(targetCamera.gameObject,iTween.Hash("to",cameraZoominout.length,"from",targetCamera.fieldOfView,"time",cameraZoominout.duration,"easetype",cameraZoominout.moveType,"onupdate","UpdateCameraZoom"));
         }
    }

    /// <summary>
    /// Returns the active camera's parent; this is null when there is no active camera or the
    /// camera has no parent.
    /// </summary>
    Transform GetUsingCameraMovingTransform()
    {
        Camera camera = GetUsingCamera();
		if(null != camera)
			return camera.transform.parent;  //傳回Camera的上一層
		return null;
    }

    /// <summary>
    /// Returns the first enabled, active battlefield camera. Only when no BattleFieldInfo exists
    /// does it fall back to CameraControl's action camera, and then only if that is enabled.
    /// Otherwise it returns null.
    /// </summary>
    Camera GetUsingCamera()
    {
        BattleFieldInfo info = GetBattleFieldInfo();
        if (info)
        { 
            foreach (Camera camera in info.AllCamera)
            {
                if ((camera.gameObject.activeInHierarchy == true) && (camera.enabled == true))
                {
                    return camera;
                }
            }
        }
        else if ((null != CameraControl.instance) && (null != CameraControl.instance.actionCam))
        {
            if (CameraControl.instance.actionCam.enabled == true)
            {
                return CameraControl.instance.actionCam;
            }
        }
        return null;
    }

    void OnBackgroundSettingTrigger(ActCameraClip.BackgroundSetting bgSetting)
    {
        // Does nothing if the scene has no "BattleFieldController" object with that component.
        GameObject kBattleFieldCtrl = GameObject.Find("BattleFieldController");
        if (null == kBattleFieldCtrl) { return; }
        BattleFieldController kVal = kBattleFieldCtrl.GetComponent<BattleFieldController>();
        if (null == kVal) { return; }

        // Each flag hides its part, so true switches the object off.
        kVal.BlackHouseSetActive(false == bgSetting.hideBackHouse);
        kVal.BlackPlaneSetActive(false == bgSetting.hideground);
    }
    void OnRotateCameraTrigger(ActCameraClip.RotateCamera clip)
    {
        Transform targetTransform = GetUsingCameraMovingTransform();
        if (null != targetTransform)
        {
			iTween.MoveToEnd(targetTransform.gameObject,"rotate");
		    Space space = clip.isLocal ? Space.Self:Space.World;
			if(clip.duration<0.01f)
			    targetTransform.Rotate(clip.amount,space);
			else
				iTween.RotateAdd(targetTransform.gameObject,iTween.Hash("amount",clip.amount,"time",clip.duration,"easetype",clip.easetype,"space",space));
        }
    }

    /// <summary>
    /// Makes a texture of the clip's colour, starts the application-wide fade with it, and destroys
    /// the texture one second after the fade's duration.
    /// </summary>
    void OnFadeCameraTrigger(ActCameraClip.FadeCamera clip)
    {
        
        Texture2D fadeTex = iTween.CameraTexture(clip.BGColor);
        fadeTex.name = "test_OnFadeCameraTrigger";
        EOA4Application.instance.StartToFade(fadeTex, clip.from, clip.to, clip.duration, null);
        Object.Destroy(fadeTex, clip.duration + 1);
    }

    /// <summary>
    /// Clears the reference only for the tracked processor, so a nested act that ends does not drop
    /// it.
    /// </summary>
    void OnACTDataEndTrigger(M_ActProcessor actprocessor)
    {
        if (actprocessor == currentActProcess)
            currentActProcess = null;
    }
	#endregion 攝影機控制
	#region 換頭換身換比例(tag, dummy都是看非當下本本)
	/// <summary>
	/// Each avatar change event adds its own component holding the event data.
	/// </summary>
	void OnChangeAvatarEffectEventTrigger(ActEffectClip.ChangeAvatarEffect effect)
    {
        ActChangeAvatarEffect acteffect = gameObject.AddComponent<ActChangeAvatarEffect>();
        acteffect.effect = effect;
	}
	void OnChangeModelEffectEventTrigger(ActEffectClip.ChangeModelEffect effect)
    {
		ActChangeModelEffect acteffect = gameObject.AddComponent<ActChangeModelEffect>();
        acteffect.effect = effect;
    }
	void OnLinkEffectEventTrigger(ActEffectClip.LinkEffect effect)
    {
	      ActLinkEffect acteffect = gameObject.AddComponent<ActLinkEffect>();
          acteffect.effect = effect;
    }
	void OnModelScaleEffectEventTrigger(ActEffectClip.ModelScaleEffect effect)
    {
	    // The scale component gets only the target scale and duration.
	    ActScaleEffect acteffect = gameObject.AddComponent<ActScaleEffect>();
        acteffect.value = effect.scale;
        acteffect.duration = effect.duration;
    }
    void OnUserDefineEffectEventTrigger(ActEffectClip.UerDefineEffect effect)
    {
	    ActUserDefineEffect acteffect = gameObject.AddComponent<ActUserDefineEffect>();
        acteffect.userData = effect.userData;
    }
	#endregion 换头换身换比例
	#region 傷害效果
    /// <summary>
    /// Gives the miss result through the out parameter. With no checker set, every hit counts. If
    /// several methods are combined in the delegate, only the last one's return value is used.
    /// </summary>
    public void onHitTrigger(GameObject target , out bool isMiss)
    {
		if(ChekcSkillMiss != null)
        	isMiss = ChekcSkillMiss(target);   //拜託這過程只有一個方法
        else
            isMiss = false;
    }

    /// <summary>
    /// Each hit event adds its own ActHitEffect with the current targets, and subscribes
    /// onHitTrigger so misses are decided through ChekcSkillMiss.
    /// </summary>
    void OnHitEffectTrigger(ActEffectClip.HitEffect effect ,bool firstDamage)
    {
		ActHitEffect act = gameObject.AddComponent<ActHitEffect>();
        act.Effect = effect;
        act.SetData(TargetGameObject, TargetList);
        act.firstDamage = firstDamage;
        act.HitTrigger += onHitTrigger; 
    }
    #endregion 傷害效果
    #region 攝影機看像目標
	/// <summary>
	/// Target index -2 is this unit, -1 is TargetGameObject, and others index the battlefield
	/// targets; an index out of range does nothing. A duration of 0 turns the camera once.
	/// Otherwise a Monitor component follows the target point at the given speed. It is removed
	/// after a positive duration and stays when the duration is negative.
	/// </summary>
	void OnLookAtTargetTrigger(ActCameraClip.LookAtTarget lookAtTarget)
	{
        BattleFieldInfo info = GetBattleFieldInfo();
        if (info && (info.AllCamera.Length > lookAtTarget.cameraIndex))
		{
			GameObject target;
			if(lookAtTarget.targetIndex == -2)
				target = gameObject;
			else if(lookAtTarget.targetIndex == -1)
				target = TargetGameObject;
			else if(info.Targets.Length > lookAtTarget.targetIndex)
				target =info.Targets[lookAtTarget.targetIndex].gameObject;
			else
				return;
			if(null == target)
				return;
			
            if (lookAtTarget.duration == 0)
            {
				info.AllCamera[lookAtTarget.cameraIndex].transform.LookAt(target.transform);
            }
            else
            {
				Monitor processer = info.AllCamera[lookAtTarget.cameraIndex].gameObject.AddComponent<Monitor>();
				processer.Speed = lookAtTarget.speed;
				processer.Target = lookAtTarget.targetPoint.GetReferenceTransform(target);
				if(0<lookAtTarget.duration)
					Object.Destroy(processer, lookAtTarget.duration);
            }
		}
	}
    
    void OnChangeTargetTrigger(ActCameraClip.ChangeTarget changeTarget)
    {
        // Leaves the camera target to BattleFieldController; nothing happens when that object is
        // missing.
        GameObject kBattleFieldCtrl = GameObject.Find("BattleFieldController");
        if (null == kBattleFieldCtrl) { return; }
        BattleFieldController kVal = kBattleFieldCtrl.GetComponent<BattleFieldController>();
        if (null != kVal)
        {
            kVal.ChangeCameraTarget();
        }
    }
    #endregion
	#region 全局效果
	/// <summary>
	/// Local scaling sets the speed of every animation state on this unit only. Otherwise it sets
	/// Time.timeScale, which changes time for the whole game.
	/// </summary>
	void OnTimeScaleTrigger(ActEffectClip.TimeScaleEffect effect)
	{
		if(effect.local)
		{
		    Animation an = GetComponentInChildren<Animation>();
            if(an)
            {
                foreach(AnimationState anima in an)
                    anima.speed = effect.scale;
            }
			
		}
		else
			Time.timeScale = effect.scale;
	}
	/// <summary>
	/// The target uses the same indices as the look-at event: -2 self, -1 TargetGameObject, others
	/// the battlefield targets. Without an assigned target it moves itself. An index out of range
	/// leaves the target null, so nothing moves.
	/// </summary>
	void OnMoveTrigger(ActEffectClip.MoveEffect effect)
	{
		GameObject target = null;
		if(effect.assginTarget)
		{
			if(effect.target == -2)
				target = gameObject;
			else if(effect.target == -1)
				target = TargetGameObject;
			else
			{
		        BattleFieldInfo info = GetBattleFieldInfo();
                if (info && (info.Targets.Length > effect.target))
                {
                    target =info.Targets[effect.target].gameObject;
                }
			}
		}
		else
			target = gameObject;
		
		if(null!=target)
		{
			iTween.StopToEnd(target);
			// The offset is in the target's local space and is turned into a world position before
			// the linear tween starts.
			Vector3 lPos = target.transform.TransformPoint(effect.offset);
			iTween.MoveTo(target,iTween.Hash("position",lPos,"time",effect.duration,"easetype",iTween.EaseType.linear));
		}
	}
	#endregion

}
