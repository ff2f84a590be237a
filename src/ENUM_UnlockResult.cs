/*
 * What stops a role from learning an army; the reasons are combined with |. Success and OK_ are
 * the same value: nothing stops it.
 */
[System.Flags]
public enum ENUM_UnlockResult
{
    Success = 0,
    OK_ = 0,
    Error_Troop = 1,
    Error_Money = 2,
    Error_Army = 4,
    Error_NotUnlock = 8,
}
