/*
 * What the save/load screen is open for; cast to int as an index, so Save is 0 and Load is 1.
 */
public enum SLState
{
    Save = 0,
    Load = 1,
}
