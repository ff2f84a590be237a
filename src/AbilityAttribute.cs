/*
 * The unit ability a buff effect changes. Numbered from 0 in this order; the data files use these numbers.
 */
public enum AbilityAttribute
{
    HP,
    MP,
    AP,
    ATK,
    Hit,
    AVE,
    Critical,
    Heal,
    Light,
    Dark,
    Earth,
    Water,
    Fire,
    Wind,
}
