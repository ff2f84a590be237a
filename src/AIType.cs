/*
 * How an AI unit ranks its skills (AIInfo.ResetSkillOrder). Numbered from 0 in this order; the
 * scenes store these numbers. TypeA is what a unit without AIInfo reports and equals Attack.
 */
public enum AIType
{
    Attack,
    Assist,
    Cure,
    Random,
    TypeA = Attack,
}
