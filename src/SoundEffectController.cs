/*
 * Plays one-shot game effects on temporary objects and keeps looping effects by clip name, both at
 * the effect volume. PlaySound runs a coroutine that replays a clip a set number of times and then
 * destroys its object. PlayLoopSound records each looping object so the stop and volume methods
 * can reach it later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundEffectController : MonoBehaviour {
    /// <summary>
    /// This is created in Start, and the volume update methods return early while it is still null.
    /// </summary>
    Dictionary<string, GameObject> m_LoopSound;

	// Use this for initialization
	void Start () {
        m_LoopSound = new Dictionary<string, GameObject>();
	}
	
	public void PlaySound(AudioClip clip, int times)
	{
        StartCoroutine(DoPlaySound(clip, times));
	}

    IEnumerator DoPlaySound(AudioClip clip, int times)
    {
        GameObject audio = new GameObject(clip.name);
        // The temporary object survives scene loads, so a repeat sequence is not cut off by a
        // scene change.
        DontDestroyOnLoad(audio);
        if (audio == null)
        {
            yield break;
        }
        AudioSource source = audio.AddComponent<AudioSource>();

        int counter = 0;
        // Repeats play back to back. With times 3, the clip plays, the loop waits for it to end,
        // then it plays twice more. With times 0 or less, the object is created and destroyed
        // without any sound.
        while (counter < times)
        {
            if (source == null)
                break;
            source.volume = SoundSettingSystem.Instance.GetEffectVolume();
            source.clip = clip;
            
            source.Play();
            counter++;
            // Waiting also continues while the game is paused, so no repeat starts during a pause,
            // and the volume is reread before each repeat.
            while (source.isPlaying || EOA4Application.instance.GamePause)
            {
                yield return null;
            }
        }
        if (audio != null)
            Destroy(audio);
    }
    /// <summary>
    /// 播放不停止的音效不支援播放
    /// </summary>
    /// <param name="clip"></param>
    public void PlayLoopSound(AudioClip clip)
    {
        //不支援重複播放
        if (m_LoopSound.ContainsKey(clip.name))
        {
            return;
        }
        //播放帶有可是物件場景音效
        GameObject go = new GameObject(clip.name);
        // Loop objects are not marked persistent, so a scene load destroys them and leaves null
        // entries, which StopLoopSound and the volume updates skip.
        AudioSource loopsource = go.AddComponent<AudioSource>();
        //音量設定
        loopsource.volume = SoundSettingSystem.Instance.GetEffectVolume();
        //設定clip
        loopsource.clip = clip;
        //loop打開
        loopsource.loop = true;
        //撥放音效
        loopsource.Play();
        m_LoopSound.Add(clip.name, go);
    }
    /// <summary>
    /// 用物件的名稱停止
    /// </summary>
    /// <param name="name"></param>
    public void StopLoopSound(string name)
    {
        if (!m_LoopSound.ContainsKey(name))
        {
            return;
        }
        if (m_LoopSound[name] != null)
        {
            Destroy(m_LoopSound[name]);
        }
        m_LoopSound.Remove(name);
    }
    /// <summary>
    /// 關掉全部音效
    /// </summary>
    public void StopAllLoopSound()
    {
       foreach (KeyValuePair<string,GameObject> kp in m_LoopSound)
       {
           if (kp.Value != null)
           {
               Destroy(kp.Value);
           }
       }
       m_LoopSound.Clear();
    }

    public void UpdateSoundEffectVolume()
    {
        if (m_LoopSound == null) 
            return;
        foreach (GameObject go in m_LoopSound.Values)
        {
            if (go == null)
                continue;
            go.audio.volume = SoundSettingSystem.Instance.GetEffectVolume();
        }

    }

    public void UpdateSoundEffectVolume(float volume)
    {
        if (null == m_LoopSound) 
            return;
        foreach (GameObject go in m_LoopSound.Values)
        {
            if (null == go)
                continue;
            go.audio.volume = volume;
        }
    }
}
