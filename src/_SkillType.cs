/*
 * The kind of a skill; also the key of the skill factory. Numbered from 0 in this order; the data files use these numbers.
 */
public enum _SkillType
{
    None,
    Damage,
    Heal,
    RegainMP,
    Buff,
    Debuff,
    Purge,
    Destroy,
    Unlock,
    Summon,
    Move,
    Rob,
    Alchemy,
}
