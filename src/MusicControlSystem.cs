/*
 * Static front end over the six audio controllers found under the scene object named AudioSources.
 * Initialize finds that object, caches each controller in a static field and marks the object to
 * survive scene loads, so the static play, stop, fade and volume methods keep working after later
 * scene changes. Each playback or query method checks its controller for null, then delegates.
 * When the controller is missing, it logs a warning and returns, or returns false or an empty
 * string for queries. Initialize therefore has to run before any playback call, otherwise those
 * calls do nothing but log.
 */
using UnityEngine;

public class MusicControlSystem {

    /// <summary>
    /// These scene objects are found by Initialize and held per instance, while the controller
    /// references below are static and shared by all callers.
    /// </summary>
    GameObject m_AudioListener;
    GameObject m_AudioSources;
    /// <summary>
    /// Each controller stays null until Initialize finds a matching component, and a null here
    /// makes the matching static methods only log a warning.
    /// </summary>
    static BackgroundMusicController m_BackgroundMusicController = null;
    static EnvironmentMusicController m_EnvironmentSoundController = null;
    static SpeechController m_SpeechController = null;
    static SoundEffectController m_SoundEffectController = null;

    static UISoundEffectController m_UISoundEffectController = null;

    static MovieMusicController m_MovieMusicController = null;

    public static ENUM_MusicExtendMode m_StoryMusicExtendMode;
	// Use this for initialization
    public void Initialize()
    {
                // Without an AudioSources object, Initialize stops here, and the controller fields
                // keep whatever they held before: null on a first call.
                m_AudioSources = GameObject.Find("AudioSources");
                if (m_AudioSources == null)
               {
                    Debug.LogWarning("m_AudioSources is Null");
                   return;
              }
                m_AudioListener = GameObject.Find("AudioListener");
           // The listener is optional and is only kept across scene loads when it is found.
           if (m_AudioListener != null)
                Object.DontDestroyOnLoad(m_AudioListener);
                // GetComponentInChildren searches AudioSources and its active descendants and
                // returns the first match or null, so each channel needs one controller somewhere
                // in that hierarchy.
                m_BackgroundMusicController = m_AudioSources.GetComponentInChildren<BackgroundMusicController>();
                m_EnvironmentSoundController = m_AudioSources.GetComponentInChildren<EnvironmentMusicController>();
                m_SpeechController = m_AudioSources.GetComponentInChildren<SpeechController>();
               m_SoundEffectController = m_AudioSources.GetComponentInChildren<SoundEffectController>();
               m_MovieMusicController = m_AudioSources.GetComponentInChildren<MovieMusicController>();
                m_UISoundEffectController = m_AudioSources.GetComponentInChildren<UISoundEffectController>();
                // Marking the root as persistent keeps the cached controllers alive across scene
                // loads, so the static references stay valid.
                Object.DontDestroyOnLoad(m_AudioSources);
    }

    /// <summary>
    /// Converts percentage rates to AudioSource levels by multiplying by 0.01, and background music
    /// is also halved. For example, rates of 80 for music and 80 for speech give 0.4 and 0.8.
    /// Values are not clamped here.
    /// </summary>
    public static void UpdateVolumeRate(int MusicVolumeRate, int EnvironmentVolumeRate, int SpeechVolumeRate, int EffectVolumeRate, int UIEffectVolumeRate)
    {
        float musicvolume = MusicVolumeRate * 0.01f * 0.5f;
        float environmentvolume = EnvironmentVolumeRate * 0.01f;
        float speechvolume = SpeechVolumeRate * 0.01f;
        float effectvolume = EffectVolumeRate * 0.01f;
        float uieffectvolume = UIEffectVolumeRate * 0.01f;

        // Inside UpdateVolume, the speech level is also used for the movie-music channel.
        UpdateVolume(musicvolume, environmentvolume, speechvolume, effectvolume, uieffectvolume);
    }

    /// <summary>
    /// Pushes explicit levels to each controller that exists. Missing controllers are skipped
    /// without a warning, unlike in the playback methods.
    /// </summary>
    static void UpdateVolume(float MusicVolume, float EnvironmentVolume, float SpeechVolume, float EffectVolume, float UIEffectVolume)
    {
        if (m_BackgroundMusicController != null)
        {
            m_BackgroundMusicController.UpdateBackgroundMusicVolume(MusicVolume);
        }
        if (m_EnvironmentSoundController != null)
        {
            m_EnvironmentSoundController.UpdateEnvironmentMusicVolume(EnvironmentVolume);
        }
        if (m_SpeechController != null)
        {
            m_SpeechController.UpdateSpeechVolume(SpeechVolume);
        }
        if (m_SoundEffectController != null)
        {
            m_SoundEffectController.UpdateSoundEffectVolume(EffectVolume);
        }
        if (m_UISoundEffectController != null)
		{
			m_UISoundEffectController.UpdateSoundEffectVolume(UIEffectVolume);
		}
		if(m_MovieMusicController != null)
		{
			// Movie music takes the speech level, since it has no parameter of its own.
			m_MovieMusicController.UpdateMovieMusicVolume(SpeechVolume);
		}
    }
	
	/// <summary>
	/// In this variant, each controller rereads its level from SoundSettingSystem itself, so the
	/// result depends on that singleton's current settings, not on arguments.
	/// </summary>
	public static void UpdateVolume()
	{
        if (m_BackgroundMusicController != null)
		{
            m_BackgroundMusicController.UpdateBackgroundMusicVolume();
		}
        if (m_EnvironmentSoundController != null)
        {
            m_EnvironmentSoundController.UpdateEnvironmentMusicVolume();
        }
        if (m_SpeechController != null)
		{
			m_SpeechController.UpdateSpeechVolume();
		}
        if (m_SoundEffectController != null)
        {
            m_SoundEffectController.UpdateSoundEffectVolume();
        }
		if(m_UISoundEffectController != null)
		{
			m_UISoundEffectController.UpdateSoundEffectVolume();
		}
		if(m_MovieMusicController != null)
		{
			m_MovieMusicController.UpdateMovieMusicVolume();
		}

        // NGUI's global UI sound level is tied to the effect volume, not to the menu volume that
        // UISoundEffectController uses.
        NGUITools.soundVolume = SoundSettingSystem.Instance.GetEffectVolume();
	}
	
	/// <summary>
	/// Forwards to the movie channel, which replaces any clip already playing there.
	/// </summary>
	public static void PlayMovieMusic(AudioClip clip, float volume)
	{
		if( m_MovieMusicController == null )
		{
            Debug.LogWarning("m_MovieMusicController == null");
            return; 
		}
		m_MovieMusicController.PlayMovieMusic(clip, volume);
	}
	
	public static void StopMovieMusic()
	{
        if (m_MovieMusicController == null)
        {
            Debug.LogWarning("m_MovieMusicController == null");
            return; 
        }
        m_MovieMusicController.StopMovieMusic();

	}
	/// <summary>
	/// Returns false both when nothing is playing and when the controller is missing, so callers
	/// cannot tell these cases apart.
	/// </summary>
	public static bool IsMovieMusicPlaying()
	{
        if (m_MovieMusicController == null)
        {
            Debug.LogWarning("m_MovieMusicController == null");
            return false;
        }
		return m_MovieMusicController.IsMovieMusicPlaying();
	}
	
	/// <summary>
	/// A new speech clip stops the current one first (see SpeechController.PlaySpeech), so only one
	/// speech plays at a time.
	/// </summary>
	public static void PlaySpeech(AudioClip clip)
	{
        if (m_SpeechController == null)
        {
            Debug.LogWarning("SpeechController == null");
            return; 
        }
        m_SpeechController.PlaySpeech(clip);

	}
	
    public static void StopSpeech()
    {
        if (m_SpeechController == null)
        {
            Debug.LogWarning("SpeechController == null");
            return; 
        }
        m_SpeechController.StopSpeech();
    }

    public static bool IsSpeechPlaying()
    {
        if (m_SpeechController == null)
        {
            Debug.LogWarning("SpeechController == null");
            return false;
        }
        return m_SpeechController.IsSpeechPlaying();
    }

    /// <summary>
    /// The caller's volume is passed through as given. Unlike the effect channels, this method does
    /// not read SoundSettingSystem.
    /// </summary>
    public static void PlayEnvironmentSound(AudioClip clip, float volume, bool isLoop)
    {
        if (m_EnvironmentSoundController == null)
        {
            Debug.LogWarning("EnvironmentMusicController == null");
            return;
        }
        m_EnvironmentSoundController.PlayEnvironmentMusic(clip, volume, isLoop);
    }
    
    public static void StopEnvironmentSound()
    {
        if (m_EnvironmentSoundController == null)
        {
            Debug.LogWarning("EnvironmentMusicController == null");
            return;
        }
        m_EnvironmentSoundController.StopEnvironmentMusic();
    }

    public static void FadeStopEnvironmentSound()
    {
        if (m_EnvironmentSoundController == null)
        {
            Debug.LogWarning("EnvironmentMusicController == null");
            return;
        }
        m_EnvironmentSoundController.FadeStopEnvironmentMusic();
    }

    /// <summary>
    /// Volume and fadeTime are forwarded unchanged, so any range rules belong to the environment
    /// controller.
    /// </summary>
    public static void FadeEnvironmentSound(float volume, float fadeTime)
    {
        if (m_EnvironmentSoundController == null)
        {
            Debug.LogWarning("EnvironmentMusicController == null");
            return;
        }
        m_EnvironmentSoundController.FadeEnvironmentMusic(volume, fadeTime);
    }

    public static void ResumeEnvironmentSound()
    {
        if (m_EnvironmentSoundController == null)
        {
            Debug.LogWarning("EnvironmentMusicController == null");
            return;
        }
        m_EnvironmentSoundController.ResumeEnvironmentMusic();
    }

    /// <summary>
    /// isLoop defaults to true, so callers that leave it out get a looping track.
    /// </summary>
    public static void PlayBackgroundMusic(AudioClip clip, bool isLoop = true)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.PlayBackgroundMusic(clip, isLoop);
    }

    /// <summary>
    /// The A/B variants below pass both clips and the volume on unchanged, and
    /// BackgroundMusicController decides how the pair is sequenced and looped.
    /// </summary>
    public static void PlayBackgroundMusicAB(AudioClip clipA, AudioClip clipB, float volume)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.PlayBackgroundMusicAB(clipA, clipB, volume);
    }

    public static void PlayBackgroundMusicAB_BLoop(AudioClip clipA, AudioClip clipB, float volume)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.PlayBackgroundMusicAB_BLoop(clipA, clipB, volume);
    }

    public static void PlayBackgroundMusicAB_ABLoop(AudioClip clipA, AudioClip clipB, float volume)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.PlayBackgroundMusicAB_ABLoop(clipA, clipB, volume);
    }

    public static void StopBackgroundMusic()
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.StopBackgroundMusic();
    }

    /// <summary>
    /// The Fade_ variants take the same arguments as their non-fading counterparts plus a fadeTime,
    /// which is also passed through unchanged.
    /// </summary>
    public static void Fade_StopBackgroundMusic(float fadeTime)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.Fade_StopBackgroundMusic(fadeTime);
    }

    public static void Fade_PlayBackgroundMusic(AudioClip clip, float fadeTime, bool isLoop)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.Fade_PlayBackgroundMusic(clip, fadeTime, isLoop);
    }

    public static void Fade_PlayBackgroundMusicAB(AudioClip clipA, AudioClip clipB, float volume, float fadeTime)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.Fade_PlayBackgroundMusicAB(clipA, clipB, volume, fadeTime);
    }

    public static void Fade_PlayBackgroundMusicAB_BLoop(AudioClip clipA, AudioClip clipB, float volume, float fadeTime)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.Fade_PlayBackgroundMusicAB_BLoop(clipA, clipB, volume, fadeTime);
    }

    public static void Fade_PlayBackgroundMusicAB_ABLoop(AudioClip clipA, AudioClip clipB, float volume, float fadeTime)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.Fade_PlayBackgroundMusicAB_ABLoop(clipA, clipB, volume, fadeTime);
    }

    public static void FadeBackgroundMusic(float volume, float fadeTime)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return;
        }
        m_BackgroundMusicController.FadeBackgroundMusic(volume, fadeTime);
    }

    /// <summary>
    /// With no controller this reports false, so a caller that compares before playing would treat
    /// the clip as a different track.
    /// </summary>
    public static bool IsTheSameBGMusic(AudioClip clip)
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return false;
        }
        return m_BackgroundMusicController.IsTheSameBGMusic(clip);
    }

    /// <summary>
    /// Returns string.Empty rather than null when the controller is missing, so callers can compare
    /// the result without a null check.
    /// </summary>
    public static string GetCurrentBGM()
    {
        if (m_BackgroundMusicController == null)
        {
            Debug.LogWarning("m_BackgroundMusicController == null");
            return string.Empty;
        }
        return m_BackgroundMusicController.GetCurrentMusic();
    }

    /// <summary>
    /// times is the repeat count handled by SoundEffectController, where each repeat starts only
    /// after the previous one ends.
    /// </summary>
    public static void PlaySound(AudioClip clip, int times)
    {
        if (m_SoundEffectController == null)
        {
            Debug.LogWarning("m_SoundEffectController == null");
            return;
        }
        m_SoundEffectController.PlaySound(clip, times);
    }

    /// <summary>
    /// Loop sounds are tracked by clip name, so another clip with the same name is ignored until
    /// StopLoopSound is called with that name.
    /// </summary>
    public static void PlayLoopSound(AudioClip clip)
    {
        if (m_SoundEffectController == null)
        {
            Debug.LogWarning("m_SoundEffectController == null");
            return;
        }
        m_SoundEffectController.PlayLoopSound(clip);
    }

    /// <summary>
    /// name must be the clip name that was used when the loop started.
    /// </summary>
    public static void StopLoopSound(string name)
    {
        if (m_SoundEffectController == null)
        {
            Debug.LogWarning("m_SoundEffectController == null");
            return;
        }
        m_SoundEffectController.StopLoopSound(name);
    }

    public static void StopAllLoopSound()
    {
        if (m_SoundEffectController == null)
        {
            Debug.LogWarning("m_SoundEffectController == null");
            return;
        }
        m_SoundEffectController.StopAllLoopSound();
    }

    /// <summary>
    /// This overload looks the clip up through ResourceManager, and an unknown name returns without
    /// any warning, unlike a missing controller.
    /// </summary>
    public static void PlaySound(string sound, int times)
    {
        if (m_SoundEffectController == null)
        {
            Debug.LogWarning("m_SoundEffectController == null");
            return;
        }
        AudioClip clip = ResourceManager.Instance.GetSound(sound, true);
		if (clip == null)
			return;
        // This goes through the AudioClip overload, which repeats the controller check already
        // done above.
        PlaySound(clip, times);
    }

    public static void PlayLoopSound(string sound)
    {
        if (m_SoundEffectController == null)
        {
            Debug.LogWarning("m_SoundEffectController == null");
            return;
        }
        AudioClip clip = ResourceManager.Instance.GetSound(sound, true);
		if (clip == null)
			return;
        // Unlike PlaySound(string), this calls the controller directly after loading the clip.
        m_SoundEffectController.PlayLoopSound(clip);
    }

    public static void StopSound(int soundID)
    {
    }

    /// <summary>
    /// UI sounds go to a separate controller whose levels come from the menu volume setting rather
    /// than the effect volume.
    /// </summary>
    public static void PlayUISound(AudioClip clip, int times)
    {
        if (m_UISoundEffectController == null)
        {
            Debug.LogWarning("m_UISoundEffectController == null");
            return;
        }
        m_UISoundEffectController.PlaySound(clip, times);
    }

    public static void PlayUILoopSound(AudioClip clip)
    {
        if (m_UISoundEffectController == null)
        {
            Debug.LogWarning("m_UISoundEffectController == null");
            return;
        }
        m_UISoundEffectController.PlayLoopSound(clip);
    }

    /// <summary>
    /// UI loops are kept by clip name in their own table, separate from the effect loops.
    /// </summary>
    public static void StopUILoopSound(string name)
    {
        if (m_UISoundEffectController == null)
        {
            Debug.LogWarning("m_UISoundEffectController == null");
            return;
        }
        m_UISoundEffectController.StopLoopSound(name);
    }

    /// <summary>
    /// Clears only UI loops, so effect loops started through PlayLoopSound keep playing.
    /// </summary>
    public static void StopAllUILoopSound()
    {
        if (m_UISoundEffectController == null)
        {
            Debug.LogWarning("m_UISoundEffectController == null");
            return;
        }
        m_UISoundEffectController.StopAllLoopSound();
    }

    public static void PlayUISound(int soundID, int times)
    {
    }

    public static void PlayUILoopSound(int soundID)
    {
    }

    public static void StopUILoopSound(int soundID)
    {
    }
}
