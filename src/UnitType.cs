/*
 * What kind of unit a role is. Hero is an ordinary unit (a party member, or a unit a stage scene
 * places, whose type is never set); Pet is a summoned unit; Purge is a purified monster. 0 is Hero,
 * so a RoleData whose type nobody set is an ordinary unit.
 */
public enum UnitType
{
    Hero = 0,
    Pet,
    Purge,
}
