/*
 * Result of SkillState.IsAvailable: usable, short of MP, or still cooling down.
 */
public enum _AbilityStatus
{
    Success,
    FailMP,
    FailCD,
}
