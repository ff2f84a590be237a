using UnityEngine;

/// <summary>
/// Plays the ambient sound of a place on its AudioSource. The volume is the environment volume of
/// SoundSetting times the level the sound is played or faded to (0 to 1).
/// </summary>
public class EnvironmentMusicController : MonoBehaviour {
    // How long FadeStopEnvironmentMusic and ResumeEnvironmentMusic take.
    private const float FADE_TIME = 1.0f;

    private AudioSource m_Environment;
    private float m_EnvironmentVolume;
    private float m_Level = 1.0f;
    // The level the sound was played at, which ResumeEnvironmentMusic fades back to.
    private float m_PlayLevel = 1.0f;

    private bool m_Fading;
    private float m_FadeFrom;
    private float m_FadeTo;
    private float m_FadeTime;
    private float m_FadeTimer;
    private bool m_StopAtEnd;

	void Awake () 
	{
        m_Environment = audio;
        if (m_Environment == null)
        {
            m_Environment = gameObject.AddComponent<AudioSource>();
        }
	}

    void Update()
    {
        if (!m_Fading)
            return;
        m_FadeTimer += Time.deltaTime;
        if (m_FadeTimer >= m_FadeTime)
        {
            m_Fading = false;
            SetLevel(m_FadeTo);
            if (m_StopAtEnd)
            {
                m_Environment.Stop();
            }
        }
        else
        {
            SetLevel(Mathf.Lerp(m_FadeFrom, m_FadeTo, m_FadeTimer / m_FadeTime));
        }
    }

    public void UpdateEnvironmentMusicVolume()
    {
        UpdateEnvironmentMusicVolume(SoundSettingSystem.Instance.GetEnvironmentVolume());
    }

    public void UpdateEnvironmentMusicVolume(float environmentVolume)
    {
        m_EnvironmentVolume = environmentVolume;
        SetLevel(m_Level);
    }

    public void PlayEnvironmentMusic(AudioClip clip, float volume, bool isLoop)
    {
        m_Fading = false;
        m_PlayLevel = volume;
        m_EnvironmentVolume = SoundSettingSystem.Instance.GetEnvironmentVolume();
        SetLevel(volume);
        m_Environment.Stop();
        m_Environment.clip = clip;
        m_Environment.loop = isLoop;
        m_Environment.Play();
    }

    public void StopEnvironmentMusic()
    {
        m_Fading = false;
        m_Environment.Stop();
    }

    /// <summary>
    /// Fades the sound out and stops it; the clip is kept for ResumeEnvironmentMusic.
    /// </summary>
    public void FadeStopEnvironmentMusic()
    {
        if (!m_Environment.isPlaying)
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
        if (m_Environment.clip == null)
            return;
        if (!m_Environment.isPlaying)
        {
            SetLevel(0.0f);
            m_Environment.Play();
        }
        Fade(m_PlayLevel, FADE_TIME);
    }

    void Fade(float level, float fadeTime)
    {
        m_StopAtEnd = false;
        if (fadeTime <= 0.0f)
        {
            m_Fading = false;
            SetLevel(level);
            return;
        }
        m_Fading = true;
        m_FadeFrom = m_Level;
        m_FadeTo = level;
        m_FadeTime = fadeTime;
        m_FadeTimer = 0.0f;
    }

    void SetLevel(float level)
    {
        m_Level = level;
        m_Environment.volume = m_EnvironmentVolume * m_Level;
    }
}
