/*
 * Shows the end-of-stage result screen with the condition lists, a rank picture and up to eight
 * party rows with experience bars, then hands over to the reward screen. Show fills everything
 * from the stage system and clones the row template the first time it runs. ShowContent then
 * starts SetEffect, which slides the panels in on a timed schedule and starts each row's effect.
 * Update checks the experience bars every frame to catch level-ups. Once SetEffect sets
 * m_beginCountDown, Update waits until no bar carries a RunNumberForEXP component, and then
 * SwitchUI hides this screen after ChangeTime seconds and opens m_UIReward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIStageClear : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIStageClear";
    /// <summary>
    /// Fixed number of party rows cloned from the roleInfo template; SetRoleInfo passes null to
    /// every row that has no matching role.
    /// </summary>
    private const int roleInfoCount = 8;
    public UIPanel[] titlePanel;
    public UIPanel[] infoPanel;
    public UIPanel evaluatePanel;
    public UILabel battleResultTitle;
    public UILabel victoryInfoTitle;
    public UILabel bonusTitle;
    public UILabel evaluationTitle;
    public UISprite[] victoryInfos;
    public UISprite[] bonusInfos;
    public UISprite evaluationPic;
    public UIPanel roleInfo;
    public UIButton nextBtn;

    private UILabel[] victoryInfoTexts;
    private UISprite[] victorySprites;
    private UILabel[] bonusInfoTexts;
    private UISprite[] bonusSprites;
    private UIReward m_UIReward;
    /// <summary>
    /// Set only at the end of SetEffect and cleared again when Update starts SwitchUI, so the
    /// hand-over to the reward screen starts at most once per intro run.
    /// </summary>
    private bool m_beginCountDown;

    /// <summary>
    /// Seconds that SwitchUI waits, after all experience animations have finished, before it hides
    /// this screen.
    /// </summary>
    public float ChangeTime = 3;

    private UIEvaluationRoleInfo[] m_EvaluationList;
    /// <summary>
    /// Last seen value of each row's experience bar, in the same order as m_EvaluationList; Update
    /// compares each bar against it to spot a bar that has wrapped back to a lower value.
    /// </summary>
    private float[] m_saveExpChange;
    Dictionary<int, bool> m_VictoryConditions;
    Dictionary<int, bool> m_LoseConditions;
    Dictionary<int, bool> m_BonusConditions;
    StageBonusData m_BonusInfo;

    private UIStageClear()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    /// <summary>
    /// Write-only hook for the reward screen that SwitchUI opens; when it is never set, the clear
    /// screen just hides.
    /// </summary>
    public UIReward setUI
    {
        set
        {
            m_UIReward = value;
        }
    }

    /// <summary>
    /// Runs every frame and needs m_saveExpChange and m_EvaluationList, which exist only after Show
    /// has called GenerateUIEvaluationRoleInfo.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < m_saveExpChange.Length; i++)
        {
            // A drop in the bar value means the bar filled and restarted. Example: saved 0.9 and
            // bar now 0.1, so the level label goes from 5 to 6, the level-up marker shows and the
            // sound plays. A rise only updates the saved value.
            if (m_saveExpChange[i] > m_EvaluationList[i].m_expBar.value)
            {
                // The level is kept only as label text, so that text must stay a plain number for
                // float.Parse.
                m_EvaluationList[i].m_roleLv.text = (float.Parse(m_EvaluationList[i].m_roleLv.text) + 1).ToString();
                m_EvaluationList[i].m_levelUp.gameObject.SetActive(true);
                MusicControlSystem.PlaySound("s_sys_uplevel", 1);
            }
            if (m_saveExpChange[i] != m_EvaluationList[i].m_expBar.value)
            {
                m_saveExpChange[i] = m_EvaluationList[i].m_expBar.value;
            }
        }

        if (m_beginCountDown)
        {
            // i is declared outside the loop so the check below can tell whether the scan reached
            // the end without finding a RunNumberForEXP component.
            int i;
            for (i = 0; i < m_EvaluationList.Length; i++)
            {
                RunNumberForEXP exptext = m_EvaluationList[i].m_expBar.GetComponent<RunNumberForEXP>();
                if (exptext != null)
                {
                    break;
                }
            }

            // No bar is still animating. The flag is cleared first so that later frames do not
            // start a second SwitchUI coroutine.
            if (i >= m_EvaluationList.Length)
            {
                m_beginCountDown = false;
                StartCoroutine(SwitchUI());
            }
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        battleResultTitle.text = GameDataDB.GetString(5070);
        victoryInfoTitle.text = GameDataDB.GetString(5071);
        bonusTitle.text = GameDataDB.GetString(5072);
        evaluationTitle.text = GameDataDB.GetString(5073);
        LabelTitle.text = GameDataDB.GetString(5075);

        // The helper arrays take their sizes from the inspector arrays, so index i addresses the
        // same row in all of them.
        victoryInfoTexts = new UILabel[victoryInfos.Length];
        victorySprites = new UISprite[victoryInfos.Length];
        bonusInfoTexts = new UILabel[bonusInfos.Length];
        bonusSprites = new UISprite[bonusInfos.Length];

        for (int i = 0; i < victoryInfos.Length; i++)
        {
            // Each row needs children with exactly these names; if one is missing, FindChild
            // returns null and the GetComponent call fails. Bonus rows use the same child names as
            // victory rows.
            Transform child = victoryInfos[i].transform.FindChild("Label(Info)");
            victoryInfoTexts[i] = child.GetComponent<UILabel>();
            child = victoryInfos[i].transform.FindChild("Sprite(Victory)");
            victorySprites[i] = child.GetComponent<UISprite>();
        }
        for (int i = 0; i < bonusInfos.Length; i++)
        {
            Transform child = bonusInfos[i].transform.FindChild("Label(Info)");
            bonusInfoTexts[i] = child.GetComponent<UILabel>();
            child = bonusInfos[i].transform.FindChild("Sprite(Victory)");
            bonusSprites[i] = child.GetComponent<UISprite>();
        }
    }

    private void GenerateUIEvaluationRoleInfo()
    {
        // Runs only once: later Show calls find m_EvaluationList already built and reuse the same
        // clones.
        if (m_EvaluationList == null && roleInfo != null)
        {
            m_EvaluationList = new UIEvaluationRoleInfo[roleInfoCount];
            for (int i = 0; i < roleInfoCount; i++)
            {
                m_EvaluationList[i] = new UIEvaluationRoleInfo();
            }
            int index = 0;
            foreach(UIEvaluationRoleInfo roleinfo in m_EvaluationList)
            {
                GameObject clone = Instantiate(roleInfo.gameObject) as GameObject;
                clone.transform.parent = roleInfo.transform.parent;
                UIPanel clonePanel = clone.GetComponent<UIPanel>();
                // Each clone sits 80 units below the one before it. Row 3 lands at the template's
                // y minus 240, with x and z unchanged.
                clone.transform.localPosition = new Vector3(roleInfo.transform.localPosition.x, roleInfo.transform.localPosition.y - 80 * index, roleInfo.transform.localPosition.z);
                clone.transform.rotation = roleInfo.transform.rotation;
                clone.transform.localScale = roleInfo.transform.localScale;
                roleinfo.SetGameObject(clonePanel);
                index++;
            }
            // The template itself is hidden so that only the eight clones show.
            roleInfo.gameObject.SetActive(false);
            m_saveExpChange = new float[m_EvaluationList.Length];
            for (int i = 0; i < m_EvaluationList.Length; i++)
            {
                m_saveExpChange[i] = 0;
            }

        }
    }

    /// <summary>
    /// Order matters here: the rows must exist before SetRoleInfo fills them, and all content is
    /// set before base.Show.
    /// </summary>
    public override void Show()
    {
        GenerateUIEvaluationRoleInfo();
        SetVictoryInfo();
        setBonusInfo();
        SetEvaluationPic();
        SetRoleInfo();
        
        base.Show();
    }
    private void SetVictoryInfo()
    {
        m_VictoryConditions = EOA4Application.instance.m_StageSystem.victoryConditionList;
        // Every row is cleared and hidden first, so rows from an earlier stage do not stay visible
        // when this stage has fewer conditions.
        for (int i = 0; i < victoryInfos.Length; i++)
        {
            victoryInfoTexts[i].text = string.Empty;
            victorySprites[i].gameObject.SetActive(false);
            victoryInfos[i].gameObject.SetActive(false);
        }
        int index = 0;
        // Rows are filled one per condition, in the dictionary's enumeration order. Met conditions
        // are green with their check sprite shown, and unmet ones are white. The number of
        // conditions must not exceed victoryInfos.Length, because index is not bounded.
        foreach (int key in m_VictoryConditions.Keys)
        {
            StageConditionDBF stageCondition = GameDataDB.StageConditionDB.GetData(key);
            victoryInfoTexts[index].text = GameDataDB.GetString(stageCondition.DynNoteID);
            Color color;
            if (m_VictoryConditions[key])
            {
                color = Color.green;
            }
            else
            {
                color = Color.white;
            }
            victoryInfoTexts[index].color = color;
            victoryInfoTexts[index].SetDirty();
            victorySprites[index].gameObject.SetActive(m_VictoryConditions[key]);
            victoryInfos[index].gameObject.SetActive(true);
            index++;
        }
    }

    /// <summary>
    /// Same pattern as SetVictoryInfo, applied to the bonus conditions and the bonus rows.
    /// </summary>
    private void setBonusInfo()
    {
        m_BonusConditions = EOA4Application.instance.m_StageSystem.bonusConditionList;
        for (int i = 0; i < bonusInfos.Length; i++)
        {
            bonusInfoTexts[i].text = string.Empty;
            bonusSprites[i].gameObject.SetActive(false);
            bonusInfos[i].gameObject.SetActive(false);
        }
        int index = 0;
        foreach(int key in m_BonusConditions.Keys)
        {
            StageConditionDBF stageCondition = GameDataDB.StageConditionDB.GetData(key);
            bonusInfoTexts[index].text = GameDataDB.GetString(stageCondition.DynNoteID);
            Color color;
            if (m_BonusConditions[key])
            {
                color = Color.green;
            }
            else
            {
                color = Color.white;
            }
            bonusInfoTexts[index].color = color;
            bonusInfoTexts[index].SetDirty();
            bonusSprites[index].gameObject.SetActive(m_BonusConditions[key]);
            bonusInfos[index].gameObject.SetActive(true);
            index++;
        }
    }

    private void SetEvaluationPic()
    {
        m_BonusInfo = EOA4Application.instance.m_StageSystem.getStageBonus();
        // Ranks 0 to 4 each choose one sprite; any other rank leaves the previous picture in
        // place.
        switch (m_BonusInfo.Rank)
        {
            case 0:
                Utility.ChangeAtlasSprite(evaluationPic, 2101);
                break;
            case 1:
                Utility.ChangeAtlasSprite(evaluationPic, 2102);
                break;
            case 2:
                Utility.ChangeAtlasSprite(evaluationPic, 2103);
                break;
            case 3:
                Utility.ChangeAtlasSprite(evaluationPic, 2104);
                break;
            case 4:
                Utility.ChangeAtlasSprite(evaluationPic, 2105);
                break;
        }
    }

    private void SetRoleInfo()
    {
        m_BonusInfo = EOA4Application.instance.m_StageSystem.getStageBonus();
        int index = 0;
        foreach (UIEvaluationRoleInfo roleInfo in m_EvaluationList)
        {
            // Every row past the end of Roles gets null, and so does every row when Roles is null.
            // SetEffect later shows only the rows whose GUID is positive.
            if (m_BonusInfo.Roles != null && index < m_BonusInfo.Roles.Length)
            {
                roleInfo.SetBeforData(m_BonusInfo.Roles[index]);
            }
            else
            {
                roleInfo.SetBeforData(null);
            }
            index++;
        }
    }

    /// <summary>
    /// Started only from Update, after all experience animations have ended. The wait leaves the
    /// results on screen for ChangeTime seconds.
    /// </summary>
    IEnumerator SwitchUI()
    {
        yield return new WaitForSeconds(ChangeTime);
        Hide();
        if (m_UIReward != null)
        {
            m_UIReward.OpenUIForStage();
        }
    }

    IEnumerator SetEffect()
    {
        // Everything is hidden first so that each part appears only when its slide-in below
        // starts. The flag is cleared so that Update does not switch screens during the intro.
        foreach (UIPanel panel in titlePanel)
            panel.gameObject.SetActive(false);
        foreach (UIPanel panel in infoPanel)
            panel.gameObject.SetActive(false);
        foreach(UIEvaluationRoleInfo evaluation in m_EvaluationList)
            evaluation.m_main.gameObject.SetActive(false);
        evaluatePanel.gameObject.SetActive(false);
        m_beginCountDown = false;

        SmoothCutMove effect;
        foreach (UIPanel panel in titlePanel)
        {
            // Each panel gets a SmoothCutMove set to a one-second ease-out. switchHexVer is false
            // for the titles and the evaluation panel, and true for the info panels and the role
            // rows.
            effect = panel.gameObject.AddComponent<SmoothCutMove>();
            effect.switchHexVer = false;
            effect.easetype = iTween.EaseType.easeOutExpo;
            effect.time = 1;
            effect.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(1);

        foreach (UIPanel panel in infoPanel)
        {
            effect = panel.gameObject.AddComponent<SmoothCutMove>();
            effect.switchHexVer = true;
            effect.easetype = iTween.EaseType.easeOutExpo;
            effect.time = 1;
            effect.gameObject.SetActive(true);
            // Info panels start 0.2 seconds apart; with three panels, the last one starts 0.4
            // seconds after the first.
            yield return new WaitForSeconds(0.2f);
        }

        effect = evaluatePanel.gameObject.AddComponent<SmoothCutMove>();
        effect.switchHexVer = false;
        effect.easetype = iTween.EaseType.easeOutExpo;
        effect.time = 1;
        effect.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);

        foreach (UIEvaluationRoleInfo evaluation in m_EvaluationList)
        {
            effect = evaluation.m_main.gameObject.AddComponent<SmoothCutMove>();
            effect.switchHexVer = true;
            effect.easetype = iTween.EaseType.easeOutExpo;
            effect.time = 1;
            // Rows whose GUID is not positive stay hidden but still use their 0.2 second slot, so
            // the eight rows always add 1.6 seconds.
            if (evaluation.GUID > 0)
                evaluation.m_main.gameObject.SetActive(true);
            else
                evaluation.m_main.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
        }
        
        // BeginEffect starts only after every row has slid in. Once m_beginCountDown is set,
        // Update waits for the rows' experience animations to finish.
        foreach(UIEvaluationRoleInfo evaluation in m_EvaluationList)
        {
            evaluation.BeginEffect();
        }

        m_beginCountDown = true;
    }

    protected override void ShowContent()
    {
        base.ShowContent();

        // The intro sequence starts only after the base class has run its content step.
        StartCoroutine(SetEffect());
    }
}
