/// <summary>
/// Records one skill use: skill id, caster and target tiles, and every affected tile.
/// </summary>
public class SkillAffect {
    public int SkillGUID;
    public Tile Position;
    public Tile Target;
    public Tile[] AffectTile;
}
