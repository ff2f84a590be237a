/*
 * Holds the QualitySetting object and applies it to the engine: window size and mode, quality
 * level, texture size, fog and colour correction. The newest system built is the one Instance names.
 */
using UnityEngine;

public class QualitySettingSystem
{
    public static QualitySettingSystem Instance { get; private set; }

    // The engine's default quality levels run Fastest, Fast, Simple, Good, Beautiful, Fantastic;
    // the presets are three of them.
    static readonly int[] m_QualityLevels = { 0, 3, 5 };

    QualitySetting m_QualitySetting;

    public QualitySettingSystem()
    {
        Instance = this;
    }

    public void Initialize()
    {
        m_QualitySetting = new QualitySetting();
    }

    public QualitySetting GetQualitySetting()
    {
        return m_QualitySetting;
    }

    // The window can change size outside the options screen, so whether it is a window of the
    // monitor's largest size is looked at each frame.
    public void Update()
    {
        Resolution[] resolutions = Screen.resolutions;
        if (resolutions == null || resolutions.Length == 0)
        {
            m_QualitySetting.m_IsMaxResolution = false;
            return;
        }
        Resolution largest = resolutions[resolutions.Length - 1];
        m_QualitySetting.m_IsMaxResolution = !Screen.fullScreen && Screen.width == largest.width && Screen.height == largest.height;
    }

    // At start: everything, the preset in force included.
    public void UpdateGameQuality()
    {
        QualitySettings.SetQualityLevel(m_QualityLevels[(int)m_QualitySetting.m_RealQuilitySetting], true);
        QualitySettings.masterTextureLimit = (int)Enum_TextureQuality.High - (int)m_QualitySetting.m_TextureQuality;
        UpdateGameQuality2();
    }

    // After the options screen: all but the preset, which waits for the next start.
    public void UpdateGameQuality2()
    {
        Screen.SetResolution(m_QualitySetting.m_ResolutionWidth, m_QualitySetting.m_ResolutionHeight, m_QualitySetting.m_EnableFullScreen);
        UpdateSceneQuality();
    }

    // For each scene loaded: its fog and its colour correction effects.
    public void UpdateSceneQuality()
    {
        RenderSettings.fog = m_QualitySetting.m_EnableFog;
        foreach (ColorCorrectionEffect effect in Object.FindObjectsOfType<ColorCorrectionEffect>())
        {
            effect.enabled = m_QualitySetting.m_EnableColor;
        }
    }
}
