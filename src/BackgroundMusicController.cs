using UnityEngine;

/// <summary>
/// Plays the background music on its AudioSource: one clip, or a clip A followed by a clip B
/// (ENUM_MusicMode: ONCE plays A then B, LAST then loops B, CIRCLE loops A and B in turn), with
/// fades over time. The volume is the music volume of SoundSetting times the level the music is
/// faded to (0 to 1).
/// </summary>
public class BackgroundMusicController : FadingAudioController {
    // The A/B pair and which of the two is playing.
    private AudioClip m_ClipA;
    private AudioClip m_ClipB;
    private ENUM_MusicMode m_Mode;
    private bool m_PlayingB;

    // Music waiting for the current one to fade out, then faded in over m_NextFadeTime.
    private bool m_HasNext;
    private AudioClip m_NextA;
    private AudioClip m_NextB;
    private ENUM_MusicMode m_NextMode;
    private float m_NextLevel;
    private float m_NextFadeTime;

    void Update()
    {
        // When a fade ends the music stops if m_StopAtEnd is set, or the waiting music starts.
        if (UpdateFade())
        {
            if (m_StopAtEnd)
            {
                StopBackgroundMusic();
            }
            else if (m_HasNext)
            {
                m_HasNext = false;
                StartMusic(m_NextA, m_NextB, m_NextMode, 0.0f);
                FadeBackgroundMusic(m_NextLevel, m_NextFadeTime);
            }
        }

        // A clip that has ended hands over to the next one of the A/B pair.
        if (m_ClipA != null && !m_Source.isPlaying)
        {
            if (!m_PlayingB && m_ClipB != null)
            {
                PlayClip(m_ClipB, m_Mode == ENUM_MusicMode.LAST);
                m_PlayingB = true;
            }
            else if (m_PlayingB && m_Mode == ENUM_MusicMode.CIRCLE)
            {
                PlayClip(m_ClipA, false);
                m_PlayingB = false;
            }
        }
    }

    public void UpdateBackgroundMusicVolume()
    {
        UpdateBackgroundMusicVolume(SoundSettingSystem.Instance.GetMusicVolume());
    }

    public void UpdateBackgroundMusicVolume(float musicVolume)
    {
        m_Volume = musicVolume;
        SetLevel(m_Level);
    }

    public void PlayBackgroundMusic(AudioClip clip, bool isLoop)
    {
        StartMusic(clip, null, isLoop ? ENUM_MusicMode.LAST : ENUM_MusicMode.ONCE, 1.0f);
    }

    public void PlayBackgroundMusicAB(AudioClip clipA, AudioClip clipB, float volume)
    {
        StartMusic(clipA, clipB, ENUM_MusicMode.ONCE, volume);
    }

    public void PlayBackgroundMusicAB_BLoop(AudioClip clipA, AudioClip clipB, float volume)
    {
        StartMusic(clipA, clipB, ENUM_MusicMode.LAST, volume);
    }

    public void PlayBackgroundMusicAB_ABLoop(AudioClip clipA, AudioClip clipB, float volume)
    {
        StartMusic(clipA, clipB, ENUM_MusicMode.CIRCLE, volume);
    }

    public void StopBackgroundMusic()
    {
        m_Fading = false;
        m_HasNext = false;
        m_ClipA = null;
        m_ClipB = null;
        m_Source.Stop();
        m_Source.clip = null;
    }

    public void Fade_StopBackgroundMusic(float fadeTime)
    {
        if (m_ClipA == null)
            return;
        m_HasNext = false;
        Fade(0.0f, fadeTime);
        m_StopAtEnd = true;
        if (!m_Fading)
        {
            StopBackgroundMusic();
        }
    }

    public void Fade_PlayBackgroundMusic(AudioClip clip, float fadeTime, bool isLoop)
    {
        FadeToMusic(clip, null, isLoop ? ENUM_MusicMode.LAST : ENUM_MusicMode.ONCE, 1.0f, fadeTime);
    }

    public void Fade_PlayBackgroundMusicAB(AudioClip clipA, AudioClip clipB, float volume, float fadeTime)
    {
        FadeToMusic(clipA, clipB, ENUM_MusicMode.ONCE, volume, fadeTime);
    }

    public void Fade_PlayBackgroundMusicAB_BLoop(AudioClip clipA, AudioClip clipB, float volume, float fadeTime)
    {
        FadeToMusic(clipA, clipB, ENUM_MusicMode.LAST, volume, fadeTime);
    }

    public void Fade_PlayBackgroundMusicAB_ABLoop(AudioClip clipA, AudioClip clipB, float volume, float fadeTime)
    {
        FadeToMusic(clipA, clipB, ENUM_MusicMode.CIRCLE, volume, fadeTime);
    }

    /// <summary>
    /// Fades the music that plays to the level volume (0 to 1) over fadeTime seconds.
    /// </summary>
    public void FadeBackgroundMusic(float volume, float fadeTime)
    {
        m_HasNext = false;
        Fade(volume, fadeTime);
    }

    public bool IsTheSameBGMusic(AudioClip clip)
    {
        return clip != null && SameClip(m_ClipA, clip) && !(m_Fading && m_StopAtEnd);
    }

    /// <summary>
    /// The name of the music playing (of clip A for a pair), or an empty string.
    /// </summary>
    public string GetCurrentMusic()
    {
        if (m_ClipA == null)
            return string.Empty;
        return m_ClipA.name;
    }

    void StartMusic(AudioClip clipA, AudioClip clipB, ENUM_MusicMode mode, float level)
    {
        m_Fading = false;
        m_HasNext = false;
        m_ClipA = clipA;
        m_ClipB = clipB;
        m_Mode = mode;
        m_PlayingB = false;
        m_Volume = SoundSettingSystem.Instance.GetMusicVolume();
        SetLevel(level);
        if (clipA == null)
        {
            m_Source.Stop();
            m_Source.clip = null;
            return;
        }
        PlayClip(clipA, clipB == null && mode == ENUM_MusicMode.LAST);
    }

    // The music playing fades out, then the new one fades in; the same music only fades to its
    // level, and with nothing playing the new music fades in at once.
    void FadeToMusic(AudioClip clipA, AudioClip clipB, ENUM_MusicMode mode, float level, float fadeTime)
    {
        if (m_ClipA != null && m_Source.isPlaying && SameClip(m_ClipA, clipA) && SameClip(m_ClipB, clipB) && m_Mode == mode)
        {
            FadeBackgroundMusic(level, fadeTime);
            return;
        }
        if (m_ClipA == null || m_Level <= 0.0f || fadeTime <= 0.0f)
        {
            StartMusic(clipA, clipB, mode, 0.0f);
            FadeBackgroundMusic(level, fadeTime);
            return;
        }
        Fade(0.0f, fadeTime);
        m_HasNext = true;
        m_NextA = clipA;
        m_NextB = clipB;
        m_NextMode = mode;
        m_NextLevel = level;
        m_NextFadeTime = fadeTime;
    }

    void PlayClip(AudioClip clip, bool loop)
    {
        m_Source.Stop();
        m_Source.clip = clip;
        m_Source.loop = loop;
        m_Source.Play();
    }

    // Clips are loaded again by name after the music cache is released, so the name tells them apart.
    static bool SameClip(AudioClip a, AudioClip b)
    {
        if (a == null || b == null)
            return a == b;
        return a.name == b.name;
    }
}
