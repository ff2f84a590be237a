/*
 * What a skill may target. Numbered from 0 in this order; the data files use these numbers.
 */
public enum _AbilityTargetType
{
    AllUnits,
    Friendly,
    Hostile,
    Tile,
    EmptyTile,
}
