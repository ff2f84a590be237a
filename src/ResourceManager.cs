/*
 * Single shared entry point for loading game assets: eleven ResourceLoader caches, one per asset
 * folder under Assetbundles, are created on first access to Instance. When the game is playing,
 * the constructor also preloads the shader and font bundles, the atlases named in
 * EOA4Application.instance.m_PreLoadAtlasName and the common GUI background, seeding the atlas and
 * GUI caches with them. Each Get method reads through its loader; effect, character, fight object,
 * ActData, texture and material results are instantiated copies, while audio, GUI and atlas
 * results are the cached objects. Release methods empty one cache, and the atlas and GUI ones
 * re-seed the preloaded entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 載入資源管理類別
/// 
/// 負責讀取遊戲時的所有開發者定義資源
/// </summary>
public class ResourceManager
{
    /// <summary>
    /// 靜態變數，ResourceManager的單例物件
    /// </summary>
    private static ResourceManager instance;

    /// <summary>
    /// 角色模型要放置的層層
    /// </summary>
    private int m_Layer;

    /// <summary>
    /// 動作檔的讀取器
    /// </summary>
    private ResourceLoader m_ActDataLoader;

    /// <summary>
    /// 特效物件的讀取器
    /// </summary>
    private ResourceLoader m_EffectLoader;

    /// <summary>
    /// 介面的讀取器
    /// </summary>
    private ResourceLoader m_GUILoader;

    /// <summary>
    /// Atlas的讀取器
    /// </summary>
    private ResourceLoader m_AtlasLoader;

    /// <summary>
    /// 音效的讀取器
    /// </summary>
    private ResourceLoader m_SoundLoader;

    /// <summary>
    /// 音樂的讀取器
    /// </summary>
    private ResourceLoader m_MusicLoader;

    /// <summary>
    /// 所有的材質
    /// </summary>
    private ResourceLoader m_MaterialLoader;

    /// <summary>
    /// 所有角色的模型素材
    /// </summary>
    private ResourceLoader m_CharacterLoader;

    private ResourceLoader m_OSLoader;

    private ResourceLoader m_TextureLoader;

    private ResourceLoader m_FightObjectLoader;

    /// <summary>
    /// 是否啟動分類繪製
    /// </summary>
    public bool EnableAssignLayer;

    /// <summary>
    /// 字型
    /// </summary>
    private static UnityEngine.Object m_Font;

    /// <summary>
    /// shader
    /// </summary>
    private static UnityEngine.Object m_Shaders;

    /// <summary>
    /// commonbg
    /// </summary>
    private static UnityEngine.Object m_Commonbg;

    /// <summary>
    /// 建構元，進行變數初使化
    /// </summary>
    private ResourceManager()
    {
		// Each loader prefixes Application.dataPath to its folder, so "/../" points one level
		// above the data folder; all use the default cache count of 100.
		m_ActDataLoader	=	new	ResourceLoader( "/../Assetbundles/ActData/");
		m_AtlasLoader	=	new	ResourceLoader( "/../Assetbundles/Atlas/");
		m_CharacterLoader	=	new	ResourceLoader( "/../Assetbundles/Character/");
		m_EffectLoader	=	new	ResourceLoader( "/../Assetbundles/Effect/");
		m_FightObjectLoader	=	new	ResourceLoader( "/../Assetbundles/Fight/");
		m_GUILoader	=	new	ResourceLoader( "/../Assetbundles/GUI/");
		m_MusicLoader	=	new	ResourceLoader( "/../Assetbundles/Music/");
		m_MaterialLoader	=	new	ResourceLoader( "/../Assetbundles/Material/");
		m_OSLoader	=	new	ResourceLoader( "/../Assetbundles/OS/");
		m_SoundLoader	=	new	ResourceLoader( "/../Assetbundles/Sound/");
		m_TextureLoader	=	new	ResourceLoader( "/../Assetbundles/Texture/");

        // Preloading runs only in play mode; outside it the static shader, font, background and
        // atlas fields are not touched.
        if (Application.isPlaying)
        {
            // 先把Shader讀進緩存
            AssetBundle assetbundleshader = AssetBundle.CreateFromFile(Application.dataPath + @"/../Assetbundles/Shader/Shaders.unity3d");
            // The shader and font bundles are kept open and their main assets held in static
            // fields.
            m_Shaders = assetbundleshader.mainAsset;

            //先把字型讀進緩存
            AssetBundle assetbundlefont = AssetBundle.CreateFromFile(Application.dataPath + @"/../Assetbundles/Font/Font.unity3d");
            m_Font = assetbundlefont.mainAsset;

            StringBuilder st = new StringBuilder();
            // The atlas names come from the application instance, so EOA4Application.instance must
            // exist before Instance is first read in play mode.
            for (int i = 0; i < EOA4Application.instance.m_PreLoadAtlasName.Length; i++)
            {
                string atlasName = EOA4Application.instance.m_PreLoadAtlasName[i];
                // The builder is emptied and reused each pass; e.g. name "Main" yields
                // Application.dataPath + "/../Assetbundles/Atlas/Main.unity3d".
                st.Remove(0, st.Length);
                st.AppendFormat(@"{0}/../Assetbundles/Atlas/{1}.unity3d", Application.dataPath, atlasName);

                assetbundlefont = AssetBundle.CreateFromFile(st.ToString());
                if (assetbundlefont != null)
                {
                    UnityEngine.Object atlas = assetbundlefont.mainAsset;
                    // A name repeated in the preload list is loaded again but only recorded once;
                    // each recorded atlas goes into both the static m_Atlas, which ReleaseAtlas
                    // uses to re-seed, and the atlas loader's cache.
                    if (atlas != null && false == m_Atlas.ContainsKey(atlasName))
                    {
                        m_Atlas.Add(atlasName, atlas);
                        m_AtlasLoader.AddAssetbundle(atlasName, atlas);
                    }
                }
            }

            AssetBundle assetbundleguibg = AssetBundle.CreateFromFile(Application.dataPath + @"/../Assetbundles/GUI/CommonBackgroundGUI.unity3d");
            m_Commonbg = assetbundleguibg.mainAsset;
            // Seeded under the key "CommonBackgroundGUI" so GetGUI with that name hits the cache;
            // ReleaseGUI restores this entry after clearing.
            m_GUILoader.AddAssetbundle("CommonBackgroundGUI", m_Commonbg);
        }
    }

    /// <summary>
    /// Static field initializers run before the constructor, so the preload loop can fill this
    /// dictionary; no Release method clears it.
    /// </summary>
    static Dictionary<string, UnityEngine.Object> m_Atlas = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// 靜態變數，ResourceManager的單例物件
    /// </summary>
    public static ResourceManager Instance
    {
        get
        {
            // Created lazily on first read, which is when the constructor's preloading happens.
            if (instance == null)
            {
                instance = new ResourceManager();
            }

            return instance;
        }
    }
   
    /// <summary>
    /// 取得特效
    /// </summary>
    /// <param name="name">名稱</param>
    /// <param name="isCache">是否進行資源快取，若為false，則使用LoadAssetBundle方法讀取</param>
    /// <returns>傳回特效物件</returns>
    public GameObject GetEffect(string name, bool isCache = true)
    {
		// Passing isCache false loads without storing the result, but a cached object with this
		// name is still returned if present.
		UnityEngine.Object sourceObj = m_EffectLoader.GetResourceObj( name , isCache);
		if(sourceObj == null)
			return null;
		
		// Effects are instantiated copies, so each call yields a new object the caller owns, then
		// layered if EnableAssignLayer is set.
		return AssginLayer(CloneObj(sourceObj) as GameObject); 
    }

    /// <summary>
    /// 取得動作檔
    /// </summary>
    /// <param name="name">檔案名稱</param>
    /// <param name="isCache">是否進行資源快取，若為false，則使用LoadAssetBundle方法讀取</param>
    /// <returns>傳回動作檔</returns>
    public ActData GetActData(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_ActDataLoader.GetResourceObj(name, isCache);
		if (sourceObj == null)
			return null;

		// ActData is cloned so callers can change their copy without touching the cached source.
		return CloneObj(sourceObj) as ActData; 
    }

    /// <summary>
    /// 讀取語音
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isCache"></param>
    /// <returns></returns>
    public AudioClip GetOS(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_OSLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        // The clip is the cached object itself, not a copy; GetSound, GetMusic and GetGUI likewise
        // return the cached object.
        return sourceObj as AudioClip;
    }



    /// <summary>
    /// 取得音效素材
    /// </summary>
    /// <param name="name">名稱</param>
    /// <param name="isCache">是否進行資源快取，若為false，則使用LoadAssetBundle方法讀取</param>
    /// <returns></returns>
    public AudioClip GetSound(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_SoundLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        return sourceObj as AudioClip;
    }

    /// <summary>
    /// 取得音樂檔
    /// </summary>
    /// <param name="name">名稱</param>
    /// <param name="isCache">是否進行資源快取，若為false，則使用LoadAssetBundle方法讀取</param>
    /// <returns></returns>
    public AudioClip GetMusic(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_MusicLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        return sourceObj as AudioClip;
    }

    /// <summary>
    /// 取得UI素材，主要是由NGUI模組產生的UIButton, UISlider...等等UI模組
    /// </summary>
    /// <param name="name">名稱</param>
    /// <param name="isCache">是否進行資源快取，若為false，則使用LoadAssetBundle方法讀取</param>
    /// <returns>傳回GUI Object物件</returns>
    public GameObject GetGUI(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_GUILoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        return sourceObj as GameObject;
    }

    /// <summary>
    /// 取得圖集
    /// </summary>
    /// <param name="name">名稱</param>
    /// <param name="isCache">是否進行資源快取，若為false，則使用LoadAssetBundle方法讀取</param>
    /// <returns>傳回Atlas物件</returns>
    public UIAtlas GetAtlas(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_AtlasLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        // The bundle's main asset is expected to be a GameObject carrying a UIAtlas; the component
        // on the cached object is returned, not a copy.
        return (sourceObj as GameObject).GetComponent<UIAtlas>();
    }

    /// <summary>
    /// 取得人物角色的資源
    /// </summary>
    /// <param name="name">名稱</param>
    /// <param name="isCache">是否進行資源快取，若為false，則使用LoadAssetBundle方法讀取</param>
    /// <returns>傳回model物件</returns>
    public GameObject GetPlayer(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_CharacterLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        // Character models take the same clone-then-layer path as effects and fight objects.
        return AssginLayer(CloneObj(sourceObj) as GameObject);
    }

    /// <summary>
    /// 讀取Texture
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isCache"></param>
    /// <returns></returns>
    public Texture GetTexture(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_TextureLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        // Textures are copied with Instantiate, so each call allocates a new texture.
        return CloneObj(sourceObj) as Texture;
    }
    /// <summary>
    /// 讀取戰鬥物件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isCache"></param>
    /// <returns></returns>
    public GameObject GetFightObject(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_FightObjectLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
            return null;

        return AssginLayer(CloneObj(sourceObj) as GameObject);
    }

    /// <summary>
    /// 讀取材質
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isCache"></param>
    /// <returns></returns>
    public Material GetMaterial(string name, bool isCache = true)
    {
        UnityEngine.Object sourceObj = m_MaterialLoader.GetResourceObj(name, isCache);
        if (sourceObj == null)
        {
            // Material misses are the only misses this class logs.
            Debug.Log("no material");
            return null;
        }

        return CloneObj(sourceObj) as Material;
    }

    /// <summary>
    /// 複製物件，並保留原本的名稱
    /// </summary>
    /// <param name="sourceObj">來源物件</param>
    /// <returns>傳回複製出來的物件</returns>
    private UnityEngine.Object CloneObj(UnityEngine.Object sourceObj)
	{
		// Instantiate gives the copy a "(Clone)" suffix; copying the source name back keeps it
		// equal to the asset name for lookups by name.
		UnityEngine.Object obj = UnityEngine.Object.Instantiate(sourceObj );
        obj.name = sourceObj.name;

		return obj;
	}

	/// <summary>
	/// 清除所有緩存
	/// </summary>
	public void	ReleaseAll()
	{
		// Only drops cached references; the statically held shader, font, atlases and background
		// stay, and unlike ReleaseAtlas and ReleaseGUI the atlas and GUI caches are not re-seeded.
		m_ActDataLoader.Clear();
		m_EffectLoader.Clear();
		m_GUILoader.Clear();
		m_AtlasLoader.Clear();
		m_SoundLoader.Clear();
		m_MusicLoader.Clear();
		m_MaterialLoader.Clear();
		m_CharacterLoader.Clear();
		m_OSLoader.Clear();
		m_TextureLoader.Clear();
		m_FightObjectLoader.Clear();
	}

	/// <summary>
	/// 釋放動作檔暫存
	/// </summary>
	public void ReleaseActData()
	{
		m_ActDataLoader.Clear();
	}

	/// <summary>
	/// 釋放玩家用的素材
	/// </summary>
	public void ReleasePlayer()
	{
		m_CharacterLoader.Clear();
	}

    /// <summary>
    /// 釋放Fight用的素材
    /// </summary>
    public void ReleaseFight()
    {
        m_FightObjectLoader.Clear();
    }

	/// <summary>
	/// 設定此角色物件於哪個層級顯示
	/// </summary>
	/// <param name="layer">層級數值</param>
	public void SetLayer(int layer)
	{
		// Applies only to objects obtained afterwards and only while EnableAssignLayer is true;
		// the layer is 0 until set.
		this.m_Layer = layer;
	}


    /// <summary>
    /// 設定此角色物件於哪個層級顯示
    /// </summary>
    /// <param name="gameObject">角色物件</param>
    /// <returns>回復本體</returns>
    private GameObject	AssginLayer( GameObject gameObject )
	{
		if(EnableAssignLayer)
		{
			// GetComponentsInChildren includes the root's own Transform but by default skips
			// inactive children, so inactive parts keep their layer.
			Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();

			foreach( Transform t in transforms )
			{
				t.gameObject.layer = this.m_Layer;
			}
		}

		return gameObject;
	}

    /// <summary>
    /// 釋放圖片
    /// </summary>
    public void ReleaseAtlas( )
    {
        // Each preloaded atlas from m_Atlas is put back after clearing, so preloaded atlases
        // survive the release while others are dropped.
        m_AtlasLoader.Clear();

        foreach (KeyValuePair<string, UnityEngine.Object> kv in m_Atlas)
        {
            m_AtlasLoader.AddAssetbundle(kv.Key, kv.Value);
        }
    }

    public void ReleaseGUI()
    {
        m_GUILoader.Clear();
        // Same re-seeding as ReleaseAtlas, for the single preloaded background.
        m_GUILoader.AddAssetbundle("CommonBackgroundGUI", m_Commonbg);
    }

    public void ReleaseMusic()
    {
        m_MusicLoader.Clear();
    }

    public void ReleaseOS()
    {
        m_OSLoader.Clear();
    }

    public void ReleaseSound()
    {
        m_SoundLoader.Clear();
    }

    public void ReleaseEffect()
    {
        m_EffectLoader.Clear();
    }

    public void ReleaseMaterial()
    {
        m_MaterialLoader.Clear();
    }

    public void ReleaseTexture()
    {
        m_TextureLoader.Clear();
    }
}
