/*
 * Drives a unit's animation states through a GameStateService. Start registers one state object
 * per State name, each bound to the UnitTB component and this manager, and then enters PreFight.
 * Callers switch or stack states with the change and push methods, several of which configure the
 * target state object before activating it. Update advances the service each frame and then copies
 * the active state's name into currentState, so CurrentState only reflects a transition after the
 * next Update.
 */
using UnityEngine;
using GameFramework;
using GameData;
using Engine;
using System.Collections.Generic;


public class UnitStateManager : MonoBehaviour {

	/// <summary>
	/// These constants are the lookup keys used by the methods below, so the literal names passed
	/// in Start must match them exactly.
	/// </summary>
	public class State{
		public const string Stand = "Stand";
		
		public const string Idle = "Idle";
		
		public const string PreFight = "PreFight";

		public const string Move = "Move";

		public const string Die = "Die";

		public const string Attack = "Attack";

		public const string Hit = "Hit";

		public const string Miss = "Miss";
	}
	private System.String currentState = null;
	public string CurrentState{
		get{return currentState;}
		private set{}
	}
	public string defaultState = State.Stand;
	GameFramework.GameStateService stateService = new GameFramework.GameStateService ();
	void Start () {
		UnitTB unit = this.GetComponent<UnitTB> ();

		stateService.addState(new StandState ("Stand", unit, (int)AnimationType.AniStand, this));
		stateService.addState(new IdleState ("Idle", unit, 1, this));
		stateService.addState(new PreFightState ("PreFight", unit, (int)AnimationType.AniPrepareFight, this));
		stateService.addState(new MoveState ("Move", unit, (int)AnimationType.AniMove, this));
		stateService.addState(new DieState ("Die", unit, (int)AnimationType.AniDie, this));
		stateService.addState(new AttackState("Attack", unit, (int)AnimationType.AniNormalAttack, this));
		stateService.addState(new HitState("Hit", unit, (int)AnimationType.AniFrontHurt, this));
		stateService.addState(new MissState("Miss", unit, -1, this));
		// Entering PreFight after all registrations ensures the target state already exists.
		changeToPreFight ();
	}
	
	// Update is called once per frame
	void Update () {
		stateService.update ();
		GameState gameState=null;
		if(stateService!=null)
			gameState=stateService.getCurrentState();
		// When the service reports no current state, currentState keeps its previous value.
		if(gameState!=null)
			currentState=gameState.name;
	}
	public void pushIdle(){
		stateService.pushState (State.Idle);
	}
	/// <summary>
	/// 弹出顶层状态
	/// </summary>
	public void popState(){
		stateService.popState ();
	}

	/// <summary>
	/// Changes to prefight.
	/// </summary>
	public void changeToPreFight(){
		stateService.changeState (State.PreFight);
	}
	public void changeToStand(){
		stateService.changeState (State.Stand);
	}
	public void changeToDie(bool destroy){
		DieState dieState = stateService.getState (State.Die) as DieState;
		// The flag is set before the change, so it is already in place when the transition runs.
		dieState.destroy = destroy;
		stateService.changeState (State.Die);

	}
	/// <summary>
	/// Changes to move.
	/// </summary>
	public void changeToMove(){
		stateService.changeState (State.Move);
	}
	/// <summary>
	/// Pushs the hit.
	/// </summary>
	/// <param name="name">Act name.</param>
	public void pushHit(string name){
		HitState hitState = stateService.getState (State.Hit) as HitState;
		hitState.setActName(name);
		GameState gameState = stateService.getCurrentState();
		// A unit hit during an attack pops the Attack state first, so Hit takes its place instead
		// of sitting above it.
		if(gameState!=null&&gameState.name==State.Attack)
			stateService.popState();
		stateService.pushState(State.Hit);
	}
	public void pushAttack(int motionAttack, GameObject destination, System.Collections.Generic.List<GameObject> targetList){
		AttackState attackState = stateService.getState (State.Attack) as AttackState;
		// If no Attack state is registered, nothing is configured or pushed.
		if(attackState!=null){
			attackState.setActID(motionAttack);
			attackState.setData(destination, targetList);
			stateService.pushState(State.Attack);
		}
	}
	/// <summary>
	/// Pushs the attack.
	/// </summary>
	/// <param name="motionAttackName">Motion attack name.</param>
	/// <param name="destination">Destination.</param>
	/// <param name="targetList">Target list.</param>
	public void pushAttack(string motionAttackName, GameObject destination, List<GameObject> targetList){
		AttackState attackState = stateService.getState (State.Attack) as AttackState;
		if(attackState!=null){
			attackState.setActName(motionAttackName);
			attackState.setData(destination, targetList);
			stateService.pushState(State.Attack);
		}
	}
	/// <summary>
	/// Pushs the miss.
	/// </summary>
	public void pushMiss(){
		MissState missState = stateService.getCurrentState () as MissState;
		// If Miss is already current, its times counter is incremented instead of pushing a second
		// Miss.
		if(missState==null){
			stateService.pushState(State.Miss);
		}else{
			missState.times++;
		}
	}

	public float getCurrentStateDuration(){
		UnitState currentState=stateService.getCurrentState() as UnitState;
		if (currentState!=null) {
			return currentState.getDuration();
		}
		// Returns zero when there is no current state or it is not a UnitState.
		return 0;
	}

}
