/*
 * Holds the one NormalSetting object the options screen and settings.ini work on.
 */
public class NormalSettingSystem
{
    NormalSetting m_NormalSetting;

    public void Initialize()
    {
        m_NormalSetting = new NormalSetting();
    }

    public NormalSetting GetNormalSetting()
    {
        return m_NormalSetting;
    }
}
