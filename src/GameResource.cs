/*
 * Wraps one Unity object with usage bookkeeping: every read of Resource stamps the current time
 * and bumps a read counter that stops at uint.MaxValue, while assigning it stamps the time and
 * restarts the count at 1.
 */
using System;

public class GameResource
{
    private UnityEngine.Object m_Resource;

    private DateTime m_LastUseTime;

    private uint m_ReadCount;

    public GameResource()
    {
        m_Resource = null;
        m_LastUseTime = DateTime.MinValue;
        m_ReadCount = 0;
    }

    /// <summary>
    /// 資源
    /// </summary>
    public UnityEngine.Object Resource
    {
        get
        {
            m_LastUseTime = System.DateTime.Now;

            if (m_ReadCount < uint.MaxValue)
            {
                m_ReadCount++;
            }

            return m_Resource;
        }
        set
        {
            m_LastUseTime = System.DateTime.Now;
            m_ReadCount = 1;
            m_Resource = value;
        }
    }

}
