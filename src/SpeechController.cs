/*
 * Single speech channel on this object's AudioSource, with its level taken from the speech volume
 * setting.
 */
using UnityEngine;

public class SpeechController : MonoBehaviour {
	private AudioSource m_Speech;
	// Use this for initialization
	void Start () 
	{
        // This stays null until Start runs, so calls made before then log a warning or do nothing.
        m_Speech = audio;
	}
	
	public void PlaySpeech(AudioClip clip)
	{
        if (m_Speech == null)
        {
            Debug.LogWarning("m_Speech == null");
            return; 
        }
        // Stopping before the clip is swapped means a new line always cuts off the one in
        // progress.
        m_Speech.Stop();
        m_Speech.clip = clip;
        m_Speech.volume = SoundSettingSystem.Instance.GetSpeechVolume();
        m_Speech.Play();

	}
	
    public void UpdateSpeechVolume()
    {
        if (m_Speech == null) return;
        m_Speech.volume = SoundSettingSystem.Instance.GetSpeechVolume();
    }

    /// <summary>
    /// Sets the level directly without reading SoundSettingSystem, and
    /// MusicControlSystem.UpdateVolumeRate calls it with the converted speech rate.
    /// </summary>
    public void UpdateSpeechVolume(float volume)
    {
        if (null == m_Speech) return;
        m_Speech.volume = volume;
    }

    public void StopSpeech()
	{
        if (m_Speech == null)
        {
            Debug.LogWarning("m_Speech == null");
            return; 
        }
        m_Speech.Stop();
	}
	public bool IsSpeechPlaying()
	{
        if (m_Speech == null)
        {
            Debug.LogWarning("m_Speech == null");
            return false;
        }
		return m_Speech.isPlaying;
	}
}
