/*
 * What the buffs on a unit add to its abilities: one value per AbilityAttribute, all 0 when no buff
 * is on. RoleAbility adds it to the role's own values.
 */
public class BuffRoleAbility
{
    public int HP;
    public int MP;
    public int AP;
    public int ATK;
    public int Hit;
    public int AVE;
    public int Critical;
    public int Heal;
    public int Light;
    public int Dark;
    public int Earth;
    public int Water;
    public int Fire;
    public int Wind;
}
