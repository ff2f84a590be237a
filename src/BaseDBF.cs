/*
 * Base for every data record: holds the GUID and requires each record to supply a ParseJson step.
 */
using System;
/// <summary>
/// 資料表基底
/// </summary>
public abstract class BaseDBF :I_BaseDBF
{
    protected int m_GUID;
    public int GUID
    {
        get { return m_GUID; }
        set { m_GUID = value; }
    }
    public abstract void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record);

    protected BaseDBF(){}
}
