/*
 * Holds the SoundSetting object and turns its rates into audio source volumes from 0 to 1.
 * The newest system built is the one Instance names.
 */
public class SoundSettingSystem
{
    public static SoundSettingSystem Instance { get; private set; }

    SoundSetting m_SoundSetting;

    public SoundSettingSystem()
    {
        Instance = this;
    }

    public void Initialize()
    {
        m_SoundSetting = new SoundSetting();
    }

    public SoundSetting GetSoundSetting()
    {
        return m_SoundSetting;
    }

    // Music is played at half its rate, as MusicControlSystem.UpdateVolumeRate does.
    public float GetMusicVolume()
    {
        return m_SoundSetting.m_MusicVolumeRate * 0.01f * 0.5f;
    }

    public float GetEffectVolume()
    {
        return m_SoundSetting.m_EffectVolumeRate * 0.01f;
    }

    public float GetSpeechVolume()
    {
        return m_SoundSetting.m_SpeechVolumeRate * 0.01f;
    }

    public float GetEnvironmentVolume()
    {
        return m_SoundSetting.m_EnvironmentVolumeRate * 0.01f;
    }

    public float GetMenuVolume()
    {
        return m_SoundSetting.m_MenuVolumeRate * 0.01f;
    }
}
