/*
 * Buttons of the message box: OK alone, or OK and Cancel.
 */
public enum BoxStyle
{
    OK,
    OK_OR_CANCEL,
}
