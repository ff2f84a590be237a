/*
 * The look of a battle tile; Tile.SetState shows the material of the same name (Default is
 * matNormal).
 */
public enum _TileState
{
    Default,
    Walkable,
    Unwalkable,
    Hostile,
    AbilityRange,
    GoodEffect,
    TileEffect,
}
