/*
 * Backs the system settings window: it holds the widget references, computes first-run defaults
 * and relays widget changes as events. On Start it hooks the resolution popup, full-screen toggle
 * and three volume sliders to private handlers, fills the popup with supported resolutions and
 * numbers the quality and skill-show buttons. Each handler raises its event with the widget's
 * current value, and applying the change is left to the listeners. The default quality is worked
 * out once from a device list file, the GPU fill rate or system memory, and is cached in static
 * fields that the fog default also reads.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using fenrirel;
using UnityEngine;

class UISystemSetting : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UISystemSetting";

    #region 按鈕        

    public UIButton ImageButtonDefault;
    public UIButton ImageButtonOK;
    public UIButton ImageButtonCancel;

    #endregion 按鈕        

    #region 視窗解析度

    public UIToggle ToggleFullScreen;
    public UIToggle ToggleFullScreenClose;
    public UISlider SliderMusic;
    public UISlider SliderVoice;
    public UISlider SliderSound;
    public UIPopupList PopupListResolution;

    // 註解:因為跟巨集重複,所以無法使用縮寫了QQ    
    public UILabel LabelSystemSettingTitle;
    public UILabel LabelImageOption;
    public UILabel LabelResolution;
    public UILabel LabelFullScreen;
    public UILabel LabelToggleFullScreen;
    public UILabel LabelToggleFullScreenClose;
    public UILabel LabelSoundOption;
    public UILabel LabelMusic;
    public UILabel LabelVoice;
    public UILabel LabelSound;
    public UILabel LabelButtonDefault;
    public UILabel LabelButtonOK;
    public UILabel LabelButtonCancel;
    public UIToggle ToggleQualityH;
    public UIToggle ToggleQualityN;
    public UIToggle ToggleQualityL;
    public UILabel LabelToggleQualityH;
    public UILabel LabelToggleQualityN;
    public UILabel LabelToggleQualityL;
    public UIToggle ToggleAutoPlayON;
    public UILabel LabelToggleAutoPlayON;
    public UILabel LabelToggleAutoPlay;
    public UIToggle ToggleFogON;
    public UILabel LabelToggleFogON;
    public UILabel LabelToggleFog;
    public List<UIButton> QualityButtons;
    public UILabel LabelQuality;

    // 極速技表演
    public UILabel LabelSupSkillShow;
    public UIToggle ToggleSupSkillShow;
    public UIToggle ToggleSupSkillShowSkip;
    public List<UIButton> SupSkillShowButtons;
    public UILabel LabelToggleSupSkillShow;
    public UILabel LabelToggleSupSkillShowSkip;

    public List<string> supportResolution;

    #endregion 視窗解析度

    #region 

    private UISystemSetting() : base("UISystemSetting")
    {
    }
    #endregion 

    /// <summary>
    /// 第一次要使用日文語系時的預設畫質設定
    /// </summary>
    public static Enum_QuilitySettingType DefaultQuility
    {
        // Computed only on the first read. Each path below ends with _CheckedDefaultQuility set,
        // so later reads return the cached _DefaultQuility.
        get
        {
            if (!_CheckedDefaultQuility)
            {
                // Resolves to a dbf folder beside the data folder; without the file the lookup
                // falls through to the fill-rate test.
                var target = Path.Combine(Application.dataPath, "../dbf/VideoList.json");
                if (File.Exists(target))
                {
                    var content = File.ReadAllText(target);
                    // Each entry pairs a device Name with the quality Type to use for that device.
                    var jsonResult = JsonMapper.ToObject<VideoList[]>(content);

                    var graphicsDeviceName = SystemInfo.graphicsDeviceName;
                    // The NVIDIA prefix is removed (case-sensitive) and spaces trimmed before a
                    // case-insensitive comparison, so "NVIDIA Foo 1" becomes "Foo 1" and matches a
                    // list Name of "foo 1".
                    graphicsDeviceName = graphicsDeviceName.Replace("NVIDIA", string.Empty);
                    graphicsDeviceName = graphicsDeviceName.Trim();

                    for (var i = 0; i < jsonResult.Length; i++)
                    {
                        // The first matching entry wins; with no match the flag stays false and
                        // the fill-rate tier runs.
                        if (graphicsDeviceName.ToLower() == jsonResult[i].Name.ToLower())
                        {
                            _DefaultQuility = jsonResult[i].Type;
                            _CheckedDefaultQuility = true;
                            break;
                        }
                    }
                }
                // A negative fill rate skips this tier. Example: 4500 is below 6000 but at least
                // 3000, giving Good.
                if (!_CheckedDefaultQuility && SystemInfo.graphicsPixelFillrate >= 0)
                {
                    if (SystemInfo.graphicsPixelFillrate >= 6000)
                    {
                        _DefaultQuility = Enum_QuilitySettingType.Fantastic;
                    }
                    else if (SystemInfo.graphicsPixelFillrate >= 3000)
                    {
                        _DefaultQuility = Enum_QuilitySettingType.Good;
                    }
                    else
                    {
                        _DefaultQuility = Enum_QuilitySettingType.Fastest;
                    }
                    _CheckedDefaultQuility = true;                    
                }

                if (!_CheckedDefaultQuility)
                {
                    // Last tier, reached only when the fill rate is negative and no list entry
                    // matched. Memory is in megabytes, so 3072 gives Good, and exactly 4096 also
                    // gives Good because the test is strictly greater.
                    if (SystemInfo.systemMemorySize > 4096)
                    {
                        _DefaultQuility = Enum_QuilitySettingType.Fantastic;
                    }
                    else if (SystemInfo.systemMemorySize > 2048)
                    {
                        _DefaultQuility = Enum_QuilitySettingType.Good;
                    }
                    else
                    {
                        _DefaultQuility = Enum_QuilitySettingType.Fastest;
                    }

                    _CheckedDefaultQuility = true;   
                }
            }

            return _DefaultQuility;
        }
    }

    /// <summary>
    /// 第一次要使用日文語系時的水霧預設
    /// </summary>
    public static bool DefaultEnableFog
    {
        get
        {
            var enableFog = false;
            // Reading DefaultQuility here runs its one-time detection if it has not run yet; only
            // Fantastic turns fog on, and any other value leaves it false.
            switch (DefaultQuility)
            {
                case Enum_QuilitySettingType.Fantastic:
                    enableFog = true;
                    break;
                case Enum_QuilitySettingType.Fastest:
                case Enum_QuilitySettingType.Good:
                    enableFog = false;
                    break;
            }

            return enableFog;
        }
    }

    #region pre-defined setting value

    // 是否全螢幕
    public const bool DefaultFullScreen = true;
    // 是否開啟極速攻擊技能動畫
    public const bool DefaultSupSkill = true;
    // BGM
    public const int DefaultMusicVol = 50;
    // 音效
    public const int DefaultEffectVol = 50;
    // 語音
    public const int DefaultSpeechVol = 50;
    // 劇情是否自動播放
    public const bool DefaultAutoPlayStory = true;

    // 除非有特殊原因不然一律選擇可支援的解析度中最高規格的解析度
    public static int DefaultResolutionW
    {
        // Uses the last entry of Screen.resolutions, and DefaultResolutionH reads the same last
        // entry, so the two form one listed mode as long as the list does not change.
        get
        {
            var resolutions = Screen.resolutions;
            return resolutions[resolutions.Length - 1].width;
        }
    }

    public static int DefaultResolutionH
    {
        get
        {
            var resolutions = Screen.resolutions;
            return resolutions[resolutions.Length - 1].height;
        }
    }

    #endregion pre-defined setting value

    #region 畫質、前提銜接相關的數據

    #region settings delegate

    public delegate void onChange(string msg);

    public delegate void onClick(bool msg);

    public delegate void onSliderScroll(float msg);

    #endregion settings delegate

    #region settings handle

    /// <summary>
    /// Raised with the popup's selected text; the items GetSupportResolution builds read as width,
    /// "x", height, such as "1280x1024".
    /// </summary>
    public event onChange OnPopupListChange;
    public event onClick OnToggleFullScreenChange;

    // 單純改變聲音設置       
    public event onSliderScroll OnSliderMusicChange;
    public event onSliderScroll OnSliderVoiceChange;
    public event onSliderScroll OnSliderSoundChange;

    #endregion settings handle

    private void Start()
    {
        // NGUI calls these handlers when each widget's value changes; the handlers only forward
        // that value to this class's events.
        EventDelegate.Add(PopupListResolution.onChange, OnClickPopupListResolution);
        EventDelegate.Add(ToggleFullScreen.onChange, OnClickToggleFullScreen);
        EventDelegate.Add(SliderMusic.onChange, OnScrollSliderMusic);
        EventDelegate.Add(SliderVoice.onChange, OnScrollSliderVoice);
        EventDelegate.Add(SliderSound.onChange, OnScrollSliderSound);
        if (PopupListResolution != null)
        {
            GetSupportResolution();
        }
        // Each button's userData holds its index in its own list, so code reading userData can
        // tell which button in the list was pressed.
        for (int i = 0; i < QualityButtons.Count; i++)
        {
            QualityButtons[i].userData = i;            
        }
        for (int i = 0; i < SupSkillShowButtons.Count; i++)
        {
            SupSkillShowButtons[i].userData = i;
        }
    }

    private static bool _CheckedDefaultQuility;
    private static Enum_QuilitySettingType _DefaultQuility;

    /// <summary>
    /// Like the other four handlers, it checks for subscribers first, because raising an event that
    /// has none would throw a NullReferenceException.
    /// </summary>
    private void OnClickPopupListResolution()
    {
        if (OnPopupListChange != null)
            OnPopupListChange(PopupListResolution.value);
    }

    private void OnClickToggleFullScreen()
    {
        if (OnToggleFullScreenChange != null)
            OnToggleFullScreenChange(ToggleFullScreen.value);
    }

    /// <summary>
    /// 取得螢幕支援解析度    
    /// </summary>
    private void GetSupportResolution()
    {
        var resolutions = Screen.resolutions;
        // The item list is rebuilt from scratch, so calling this again does not repeat earlier
        // items.
        PopupListResolution.items.Clear();

        if (resolutions == null)
            Debug.LogError("Get Screen Resolution error");

        // Modes narrower than 1024 or shorter than 768 are skipped: 1280x720 is dropped for its
        // height, while 1024x768 is kept and listed as "1024x768".
        foreach (var resolution in resolutions)
        {
            // 遊戲解析度至少要大於一定水平
            if (resolution.width < 1024)
            {
                continue;
            }
            if (resolution.height < 768)
            {
                continue;
            }
            // Items follow the order of Screen.resolutions, so the popup lists modes in the order
            // the platform reports them.
            string lbText = resolution.width + "x" + resolution.height;
            PopupListResolution.items.Add(lbText);
        }
    }

    /// <summary>
    /// Passes the slider's current value unchanged; turning it into a volume is left to the
    /// subscriber.
    /// </summary>
    private void OnScrollSliderMusic()
    {
        if (OnSliderMusicChange != null)
            OnSliderMusicChange(SliderMusic.value);
    }

    private void OnScrollSliderVoice()
    {
        if (OnSliderVoiceChange != null)
            OnSliderVoiceChange(SliderVoice.value);
    }

    private void OnScrollSliderSound()
    {
        if (OnSliderSoundChange != null)
            OnSliderSoundChange(SliderSound.value);
    }

    #endregion 畫質、前提銜接相關的數據
}
