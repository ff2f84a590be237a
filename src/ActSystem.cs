/*
 * Hands event data to a newly added M_ActProcessor component on a scene object, through one lazily
 * created shared instance. The overloads lead into the two-argument one, which returns null for
 * null data or outside play mode, uses a new GameObject named after the data when no runner is
 * given, and resets the data after attaching it.
 */
using UnityEngine;
public class ActSystem
{
    private ActSystem()
    {
        // Time.time when Instance is first read, since construction happens lazily there.
        createTime = Time.time;
    }
    public float createTime;
    static private ActSystem instance = null;
    static public ActSystem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ActSystem();
            }
            return instance;
        }
    }

    public M_ActProcessor GetActProcessor(string actDataName)
    {
        ActData actData = ResourceManager.Instance.GetActData(actDataName);
        
        return GetActProcessor(actData);
    }

    public M_ActProcessor GetActProcessor(ActData actData)
    {
        if (null == actData)
        {
            return null;
        }

        return GetActProcessor(actData, new GameObject(actData.name));
    }

    public M_ActProcessor GetActProcessor(ActData actData, GameObject actRunner)
    {
        if (null == actData)
        {
            return null;
        }

        if (false == Application.isPlaying)
        {
            return null;
        }

        GameObject actObject = actRunner;
        if (null == actRunner)
        {
            actObject = new GameObject(actData.name);
        }

        M_ActProcessor processor = actObject.AddComponent<M_ActProcessor>();

        processor.m_ActData = actData;
        // Resets the data after the processor holds it.
        actData.Reset();

        return processor;
    }

}
