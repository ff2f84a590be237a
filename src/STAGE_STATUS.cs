/*
 * Outcome of a battle as the stage system judges it: NONE while it is still being fought.
 */
public enum STAGE_STATUS
{
    NONE,
    SUCCESS,
    FAIL,
}
