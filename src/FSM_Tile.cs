/*
 * Starts a phase that is not the player's; RoundState has popped itself and pushed this state.
 * begin applies the tile effects to the living units of the faction whose phase begins: a unit
 * standing on a tile with an effect (TileDBF.AbilityValue) gains that much HP, or loses it when
 * the value is negative, with the number shown over it, and StageSystem.TileEffect is set. It then
 * rebuilds the stack the way LoadStageState does: RoundState again without starting a new round,
 * then PhaseState for the new phase.
 */
using UnityEngine;

public class FSM_Tile : FSM_State
{
    public FSM_Tile(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Tile begin");

        foreach (UnitTB unit in stageSystem.getCurrentFaction().allUnitList.ToArray())
        {
            if (unit.IsDestroyed() || null == unit.occupiedTile || 0 == unit.occupiedTile.tileEffectGUID)
            {
                continue;
            }

            TileDBF tileDBF = GameDataDB.TileDB.GetData(unit.occupiedTile.tileEffectGUID);
            if (null != tileDBF && 0 != tileDBF.AbilityValue)
            {
                unit.AddHP(tileDBF.AbilityValue, true, false);
                stageSystem.TileEffect = true;
            }
        }

        gameApplication.PopState();
        stageSystem.skipOnNewPhaseAndNewRound = true;
        gameApplication.PushState("RoundState");
        stageSystem.skipOnNewPhaseAndNewRound = false;
        gameApplication.PushState("PhaseState");
    }

    public override void end()
    {
        Debug.Log("Tile end");
    }
}
