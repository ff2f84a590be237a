/*
 * Makes the next Hero after the current leader in the party the new leader. It then plays a change
 * effect at AvatarTransform and pops itself after half a second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using GameFramework;

public class ChangeLeaderState : EOA4ScenesState{
	public Transform AvatarTransform;
	
	public ChangeLeaderState(string name, string sceneName, GameApplication gameApplication)
		:base(name, sceneName, gameApplication){}
	
	public override void begin(){
		int curLeaderID = gameApplication.m_GameDataSystem.leaderID;
		int newLeaderID = 0;
		bool isNeedChange = false;
		// If no Hero follows the current leader, the first party member becomes leader; an empty
		// party sets leaderID to 0.
		foreach (KeyValuePair<int, RoleData> actor in gameApplication.m_GameDataSystem.GetRolesInParty()) {
			if(newLeaderID == 0){//first character
				newLeaderID = actor.Key;
			}

			if(true == isNeedChange && UnitType.Hero == actor.Value.Type){
				newLeaderID = actor.Key;
				break;
			}

			// The flag is set after the Hero check, so the current leader itself is skipped by
			// that check.
			if(actor.Key == curLeaderID){
				//so we can find next character
				isNeedChange = true;
			}
		}

		gameApplication.m_GameDataSystem.leaderID = newLeaderID;

		GameObject effect = ResourceManager.Instance.GetEffect("changeleader", true);
		effect.transform.position = AvatarTransform.position;
		effect.transform.rotation = AvatarTransform.rotation;
		gameApplication.StartCoroutine(WaitSecondsThenPopState());
	}

	IEnumerator WaitSecondsThenPopState(){
		yield return new WaitForSeconds(0.5f);
		gameApplication.PopState();
	}
}
