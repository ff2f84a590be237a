using UnityEngine;

/// <summary>
/// Plays the ambient sound of a place on its AudioSource. The volume is the environment volume of
/// SoundSetting times the level the sound is played or faded to (0 to 1).
/// </summary>
public class EnvironmentMusicController : FadingAudioController {
    // How long FadeStopEnvironmentMusic and ResumeEnvironmentMusic take.
    private const float FADE_TIME = 1.0f;

    // The level the sound was played at, which ResumeEnvironmentMusic fades back to.
    private float m_PlayLevel = 1.0f;

    void Update()
    {
        if (UpdateFade() && m_StopAtEnd)
        {
            m_Source.Stop();
        }
    }

    public void UpdateEnvironmentMusicVolume()
    {
        UpdateEnvironmentMusicVolume(SoundSettingSystem.Instance.GetEnvironmentVolume());
    }

    public void UpdateEnvironmentMusicVolume(float environmentVolume)
    {
        m_Volume = environmentVolume;
        SetLevel(m_Level);
    }

    public void PlayEnvironmentMusic(AudioClip clip, float volume, bool isLoop)
    {
        m_Fading = false;
        m_PlayLevel = volume;
        m_Volume = SoundSettingSystem.Instance.GetEnvironmentVolume();
        SetLevel(volume);
        m_Source.Stop();
        m_Source.clip = clip;
        m_Source.loop = isLoop;
        m_Source.Play();
    }

    public void StopEnvironmentMusic()
    {
        m_Fading = false;
        m_Source.Stop();
    }

    /// <summary>
    /// Fades the sound out and stops it; the clip is kept for ResumeEnvironmentMusic.
    /// </summary>
    public void FadeStopEnvironmentMusic()
    {
        if (!m_Source.isPlaying)
            return;
        Fade(0.0f, FADE_TIME);
        m_StopAtEnd = true;
    }

    /// <summary>
    /// Fades the sound playing to the level volume (0 to 1) over fadeTime seconds.
    /// </summary>
    public void FadeEnvironmentMusic(float volume, float fadeTime)
    {
        m_PlayLevel = volume;
        Fade(volume, fadeTime);
    }

    /// <summary>
    /// Plays the last clip again, fading in to the level it was played at.
    /// </summary>
    public void ResumeEnvironmentMusic()
    {
        if (m_Source.clip == null)
            return;
        if (!m_Source.isPlaying)
        {
            SetLevel(0.0f);
            m_Source.Play();
        }
        Fade(m_PlayLevel, FADE_TIME);
    }
}
