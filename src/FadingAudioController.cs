using UnityEngine;

/// <summary>
/// An AudioSource whose volume is a setting's volume times a level (0 to 1) that can fade over
/// time; the background and environment music controllers are built on it. When a fade ends, the
/// sound stops if m_StopAtEnd is set.
/// </summary>
public abstract class FadingAudioController : MonoBehaviour {
    protected AudioSource m_Source;
    protected float m_Volume;
    protected float m_Level = 1.0f;

    protected bool m_Fading;
    protected bool m_StopAtEnd;
    private float m_FadeFrom;
    private float m_FadeTo;
    private float m_FadeTime;
    private float m_FadeTimer;

	void Awake () 
	{
        m_Source = audio;
        if (m_Source == null)
        {
            m_Source = gameObject.AddComponent<AudioSource>();
        }
	}

    /// <summary>
    /// Steps the fade by this frame's time; true in the frame it ends.
    /// </summary>
    protected bool UpdateFade()
    {
        if (!m_Fading)
            return false;
        m_FadeTimer += Time.deltaTime;
        if (m_FadeTimer >= m_FadeTime)
        {
            m_Fading = false;
            SetLevel(m_FadeTo);
            return true;
        }
        SetLevel(Mathf.Lerp(m_FadeFrom, m_FadeTo, m_FadeTimer / m_FadeTime));
        return false;
    }

    protected void Fade(float level, float fadeTime)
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

    protected void SetLevel(float level)
    {
        m_Level = level;
        m_Source.volume = m_Volume * m_Level;
    }
}
