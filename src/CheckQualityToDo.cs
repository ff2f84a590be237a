/*
 * At start, disables every listed component and deactivates every listed object when quality is
 * Fastest, and enables or activates them otherwise; null entries are skipped.
 */
using UnityEngine;
public class CheckQualityToDo : MonoBehaviour
{
    public MonoBehaviour[] monos;
    public GameObject[] gameObjs;
    // Use this for initialization
    void Start()
    {
        // Without an application instance, nothing is changed.
        if (null == EOA4Application.instance)
            return;
        bool enable = !(EOA4Application.instance.m_QualitySettingSystem.GetQualitySetting().m_QuilitySetting == Enum_QuilitySettingType.Fastest);
        if (null != monos)
        {
            for (int i = 0; i < monos.Length; i++)
            {
                if (null != monos[i])
                    monos[i].enabled = enable;
            }
        }
        if (null != gameObjs)
        {
            for (int i = 0; i < gameObjs.Length; i++)
            {
                if (null != gameObjs[i])
                    gameObjs[i].SetActive(enable);
            }
        }

    }
}
