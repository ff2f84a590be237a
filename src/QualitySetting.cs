/*
 * The video settings kept in settings.ini's Video section. m_QuilitySetting is the preset chosen
 * on the options screen; m_RealQuilitySetting is the one in force, which changes only at start.
 */
public class QualitySetting
{
    public int m_ResolutionWidth = UISystemSetting.DefaultResolutionW;
    public int m_ResolutionHeight = UISystemSetting.DefaultResolutionH;
    public bool m_EnableFullScreen = UISystemSetting.DefaultFullScreen;
    public bool m_EnableColor;
    public bool m_EnableFog = UISystemSetting.DefaultEnableFog;
    // A window (not full screen) of the monitor's largest size; its caption pushes the bottom rows
    // off the screen.
    public bool m_IsMaxResolution;
    public Enum_QuilitySettingType m_QuilitySetting = UISystemSetting.DefaultQuility;
    public Enum_QuilitySettingType m_RealQuilitySetting = UISystemSetting.DefaultQuility;
    // Taken from the real preset by Reset.
    public Enum_TextureQuality m_TextureQuality;

    public QualitySetting()
    {
        Reset();
    }

    // The presets run Fastest, Good, Fantastic as the texture qualities run Low, Medium, High.
    public void Reset()
    {
        m_TextureQuality = (Enum_TextureQuality)m_RealQuilitySetting;
    }
}
