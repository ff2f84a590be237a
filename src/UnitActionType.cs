/*
 * How a unit moves over the ground. Numbered from 0 in this order; the data files use these numbers.
 */
public enum UnitActionType
{
    Walk,
    Hover,
    Fly,
}
