/*
 * Uses the AudioSource on this object as a single movie-music channel whose level follows the
 * speech volume setting. MusicControlSystem drives it through its static methods.
 */
using UnityEngine;

public class MovieMusicController : MonoBehaviour {
	private AudioSource m_MovieMusic;
	// Use this for initialization
	void Start () 
	{
        // The channel stays null until Start runs, so each method below just returns before then,
        // most of them with a warning.
        m_MovieMusic = audio;
	}
	
	public void PlayMovieMusic(AudioClip clip, float volume)
	{
        if (m_MovieMusic == null)
        {
            Debug.LogWarning("m_MovieMusic == null");
            return; 
        }
        // Stopping first makes the clip start from the beginning, even if the same clip was
        // already playing. The volume argument does not set the level, which is read from the
        // speech setting.
        m_MovieMusic.Stop();
        m_MovieMusic.clip = clip;
        m_MovieMusic.volume = SoundSettingSystem.Instance.GetSpeechVolume();
        m_MovieMusic.Play();
	}
	
    public void UpdateMovieMusicVolume()
    {
        if (m_MovieMusic == null) return;
        m_MovieMusic.volume = SoundSettingSystem.Instance.GetSpeechVolume();
    }

    public void UpdateMovieMusicVolume(float volume)
    {
        if (null == m_MovieMusic) return;
        m_MovieMusic.volume = volume;
    }

    public void StopMovieMusic()
	{
        if (m_MovieMusic == null)
        {
            Debug.LogWarning("m_MovieMusic == null");
            return; 
        }
        m_MovieMusic.Stop();
	}
	public bool IsMovieMusicPlaying()
	{
        if (m_MovieMusic == null)
        {
            Debug.LogWarning("m_MovieMusic == null");
            return false;
        }
		return m_MovieMusic.isPlaying;
	}
}
