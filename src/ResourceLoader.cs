/*
 * Caches Unity objects loaded from asset bundle files under one folder, keyed by asset name.
 * GetResourceObj looks in the cache first, drops entries whose object reads as null (as a
 * destroyed Unity object does) and falls back to LoadFromAssetBundle. That method opens the bundle
 * file, takes its main asset, optionally caches it and unloads the bundle while keeping the asset.
 * AddAssetbundle seeds the cache with objects loaded elsewhere, and Clear empties it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 資源載入類別
/// 
/// </summary>
public class ResourceLoader
{
    /// <summary>
    /// 預設緩衝池資源個數
    /// </summary>
    public const int DEFAULT_CACHE_COUNT = 100;

    /// <summary>
    /// 資源緩存池，Key為資源名稱
    /// </summary>
    private Dictionary<string, GameResource> m_ResourceDB;

    private int m_CacheCount;

    /// <summary>
    /// Counts GetResourceObj calls that returned an object, capped at uint.MaxValue; Clear resets
    /// it.
    /// </summary>
    private uint m_ReadTimes;

    private string m_AssetBundlePath = string.Empty;

    /// <summary>
    /// 初始化類別
    /// </summary>
    public ResourceLoader(string path)
    {
        m_AssetBundlePath = path;
        m_ResourceDB = new Dictionary<string, GameResource>();
        m_CacheCount = DEFAULT_CACHE_COUNT;
    }

    public ResourceLoader(string path, int defaultCount)
    {
        m_AssetBundlePath = path;
        m_ResourceDB = new Dictionary<string, GameResource>();
        m_CacheCount = defaultCount;
    }

    /// <summary>
    /// 提供資源
    /// </summary>
    /// <param name="name">資源檔案名稱</param>
    /// <returns></returns>
    public UnityEngine.Object GetResourceObj(string name)
    {
        return GetResourceObj(name, true);
    }

    public UnityEngine.Object GetResourceObj(string name, bool isCache)
    {
        UnityEngine.Object obj = null;

        // 請求載入資源檔案
        if (name == null)
        {
            // A null name is treated as empty, which misses the cache unless an empty key was
            // added and makes LoadFromAssetBundle return null.
            name = string.Empty;
        }

        if (m_ResourceDB.ContainsKey(name) && m_ResourceDB[name] != null)
        {
            obj = m_ResourceDB[name].Resource;
            if (obj == null)
            {
                // The stale entry must go before the reload below, which caches with
                // Dictionary.Add and would throw on the existing key.
                m_ResourceDB.Remove(name);
            }
        }

        if (obj == null)
        {
            obj = LoadFromAssetBundle(name, isCache);
        }

        if (obj != null && m_ReadTimes < uint.MaxValue)
        {
            m_ReadTimes++;
        }

        return obj;
    }

    /// <summary>
    /// 從AssetBundle中讀取
    /// 
    /// 會直接將AssetBundle建立為UnityAssetBundle
    /// 在讀取時會從硬碟讀取到記憶體，並將mainAsset參考反回
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isCache">是否緩存</param>
    /// <returns></returns>
    private UnityEngine.Object LoadFromAssetBundle(string name, bool isCache)
    {
        if (string.IsNullOrEmpty(name)) { return null; }

        // Example: name "Hero" with folder "/../Assetbundles/Character/" opens
        // Application.dataPath + "/../Assetbundles/Character/Hero.unity3d".
        AssetBundle unityAssetBundle = AssetBundle.CreateFromFile(Application.dataPath + m_AssetBundlePath + name + @".unity3d");

        if (unityAssetBundle == null)
        {
            Debug.LogWarning("assetBundle == null : " + Application.dataPath + m_AssetBundlePath + name + @".unity3d");
            return null;
        }

        UnityEngine.Object obj = unityAssetBundle.mainAsset;

        if (obj == null)
        {
            unityAssetBundle.Unload(false);
            Debug.LogWarning("assetBundle.mainAsset == null : " + Application.dataPath + m_AssetBundlePath + name + @".unity3d");
            return null;
        }

        // 寫進資源緩存
        if (isCache)
        {
            // Unload(false) further down frees the bundle but keeps the loaded asset, so the
            // cached object stays usable.
            GameResource resource = new GameResource();
            resource.Resource = obj;
            m_ResourceDB.Add(name, resource);
        }

        // 解除assetbundle記憶體的佔用
        unityAssetBundle.Unload(false);

        return obj;
    }

    /// <summary>
    /// 清除緩存池
    /// </summary>
    public void Clear()
    {
        // Drops only this loader's references; the Unity objects themselves are not destroyed or
        // unloaded here.
        m_ResourceDB.Clear();
        m_ReadTimes = 0;


        
    }

    /// <summary>
    /// 清除未使用的資源
    /// </summary>
    public void ClearUnusedObject()
    {
        if (m_ResourceDB.Count < m_CacheCount)
        {
            return;
        }
    }

    public void AddAssetbundle( string key , UnityEngine.Object obj )
    {
        // Existing keys are left untouched, so re-seeding never replaces a cached object; the new
        // entry's read count starts at 1.
        if( false == m_ResourceDB.ContainsKey(key))
        {
            GameResource resource = new GameResource();
            resource.Resource = obj;
            m_ResourceDB[key] = resource;
        }
    }
}
