/*
 * The control settings, of which there are none to set up.
 */
public class ControlSettingSystem
{
    public void Initialize()
    {
    }
}
