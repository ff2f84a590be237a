/*
 * The control settings: the game has no control options to keep, so there is nothing to set up.
 */
public class ControlSettingSystem
{
    public void Initialize()
    {
    }
}
