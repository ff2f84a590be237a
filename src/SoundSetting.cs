/*
 * The volumes kept in settings.ini's Sound section, each a rate from 0 to 100.
 */
public class SoundSetting
{
    public int m_MusicVolumeRate = UISystemSetting.DefaultMusicVol;
    public int m_EffectVolumeRate = UISystemSetting.DefaultEffectVol;
    public int m_SpeechVolumeRate = UISystemSetting.DefaultSpeechVol;
    public int m_EnvironmentVolumeRate = 100;
    public int m_MenuVolumeRate = 70;
}
