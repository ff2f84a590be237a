/*
 * Bits of ArmyTypeDBF.ArmyTypeflag that decide counter-attacks (BattleFieldController); bits 4
 * and 8 are the ZOC flags.
 */
public enum SkillExecutionFlag
{
    BIT_COUNTER_ATTACK = 1,
    BIT_NO_COUNTER_ATTACK = 2,
}
