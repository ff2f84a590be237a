/*
 * One loaded data table: records by GUID, and an ordered walk over them in file order
 * (ResetByOrder, then GetDataByOrder GetDataSize times).
 */
using System;
using System.Collections.Generic;

public class DBFTable<T> where T : class, I_BaseDBF
{
    private Dictionary<int, T> m_Data = new Dictionary<int, T>();
    private List<T> m_Order = new List<T>();
    private int m_Index;

    public void Add(T record)
    {
        if (m_Data.ContainsKey(record.GUID))
            m_Order.Remove(m_Data[record.GUID]);
        m_Data[record.GUID] = record;
        m_Order.Add(record);
    }

    /// <summary>
    /// The record with this GUID, or null when the table has none (0 included).
    /// </summary>
    public T GetData(int guid)
    {
        T record;
        return m_Data.TryGetValue(guid, out record) ? record : null;
    }

    public int GetDataSize()
    {
        return m_Order.Count;
    }

    public void ResetByOrder()
    {
        m_Index = 0;
    }

    public T GetDataByOrder()
    {
        if (m_Index >= m_Order.Count)
            return null;
        return m_Order[m_Index++];
    }
}
