/*
 * Unit motions by act number: UnitAnimation plays "<body>_NNN" with NNN this value written with
 * three digits. The numbers are those the unit states use (UnitStateManager): stand and
 * pre-fight 2, move 22, die 4, attack 8, hit 17.
 */
public enum AnimationType
{
    AniStand = 2,
    AniPrepareFight = 2,
    AniMove = 22,
    AniDie = 4,
    AniNormalAttack = 8,
    AniFrontHurt = 17,
}
