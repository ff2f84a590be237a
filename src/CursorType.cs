/*
 * Mouse cursor shapes, in the order of GameMouseCursor.AllCursorData; None keeps the system cursor.
 */
public enum CursorType
{
    None = 0,
    Normal,
    UnMoveAble,
}
