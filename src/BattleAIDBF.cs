/*
 * Holds integer AI settings: AI_Aid, then an attack block and a heal block, each with a skill
 * condition and three condition/value pairs. The heal block also carries a target type and
 * AI_HealForHPPer.
 */
using System;

public class BattleAIDBF:BaseDBF
{
    public int AI_Aid;
    public int AI_AtkSkillCondition;
    public int AI_AtkTargetCondition1;
    public int AI_AtkTargetConditionValue1;
    public int AI_AtkTargetCondition2;
    public int AI_AtkTargetConditionValue2;
    public int AI_AtkTargetCondition3;
    public int AI_AtkTargetConditionValue3;
    public int AI_HealTargetType;
    public int AI_HealForHPPer;
    public int AI_HealSkillCondition;
    public int AI_HealTargetCondition1;
    public int AI_HealTargetConditionValue1;
    public int AI_HealTargetCondition2;
    public int AI_HealTargetConditionValue2;
    public int AI_HealTargetCondition3;
    public int AI_HealTargetConditionValue3;
    public BattleAIDBF() { }
    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
    }
}
