/*
 * Starts a looping ambient track on this object's AudioSource as soon as it awakes, and later
 * rescales that track against the environment volume setting.
 */
using UnityEngine;

public class MapSoundData : MonoBehaviour {
    public string clipName;
    AudioSource source;
    float defaultVolume;

    // Use this for initialization
    void Awake () 
    {
        source = GetComponent<AudioSource>();
        // Without an AudioSource or a loaded clip, Awake stops early and defaultVolume stays 0, so
        // either ResetVolume overload then sets the volume to 0.
        if (source == null)
            return;
        AudioClip clip = ResourceManager.Instance.GetMusic(clipName, true);
        if (clip == null)
            return;
        //default音量
        defaultVolume = source.volume;
        //設定clip
        source.clip = clip;
        source.loop = true;
        //設定音量
        source.volume = SoundSettingSystem.Instance.GetEnvironmentVolume() * defaultVolume;
        //撥放音效
        source.Play();
	}
	
	/// <summary>
	/// Applies the environment setting on top of the baseline captured in Awake. For example, an
	/// inspector volume of 0.5 with a setting of 0.8 gives 0.4.
	/// </summary>
	public void ResetVolume()
    {
        if (source == null) return;
        source.volume = SoundSettingSystem.Instance.GetEnvironmentVolume() * defaultVolume;
    }

    public void ResetVolume(float volume)
    {
        if (null == source) return;

        source.volume = volume * defaultVolume;
    }
}
