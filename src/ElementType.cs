/*
 * The element of a skill. Numbered from 0 in this order; the data files use these numbers.
 */
public enum ElementType
{
    Light,
    Dark,
    Earth,
    Water,
    Fire,
    Wind,
}
