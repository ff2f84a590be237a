/*
 * Holds a battle's integer settings for mode, condition, sight, round, group action and group
 * death.
 */
using System;

public class BattleConditionDBF : BaseDBF
{
    public int UnBattleMode;
    public int BattleCondition;
    public int BattleSight;
    public int BattleRound;
    public int BattleGroupAction;
    public int BattleGroupDead;

    public BattleConditionDBF() { }

    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
