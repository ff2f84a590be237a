/*
 * Runs one unit's attack as a state. On begin it hides the HUD and loot panels, hides unit titles,
 * cancels the unit's AP, stores its position and locks the camera. It then hands the unit to a new
 * BattleFieldController. During the enemy phase the AI system is pointed at this state first. On
 * end, camera control returns only in the player phase, and unit titles reappear.
 */
using UnityEngine;

class FSM_Fight : FSM_State
{
    /// <summary>
    /// Must be assigned before begin, which dereferences it with no null check.
    /// </summary>
    public UnitTB unit;
    public bool Acting = true;
    public FSM_Fight(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();
        Debug.Log("Fight begin");
        Acting = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow;
        stageSystem.uiHUD.Hide();
        stageSystem.uiLootDrop.Hide();
        stageSystem.uiDamage.disableUnitTitle();
        unit.ability.Final.AddDeltaAP(-unit.ability.AP);
        unit.keepLastPosition();
        CameraControl.controled(false);

        GameObject go = new GameObject("BattleFieldController");

        if (stageSystem.isPlayerPhase() == false)
        {
            AISystem aiSys = stageSystem.getAISystem();
            if (null != aiSys)
            {
                aiSys.SetCurrentState(this);
            }
        }
        var battle = go.AddComponent<BattleFieldController>();
        battle.StartAttack(unit, Acting, stageSystem);
    }

    public override void end()
    {
        Debug.Log("Fightt end");
        if (stageSystem.isPlayerPhase())
        {
            CameraControl.controled(true);
        }

        stageSystem.uiDamage.enableUnitTitle();
    }

}
