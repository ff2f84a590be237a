/*
 * Plain field container with no logic or validation.
 */
using System;
using UnityEngine;

/// <summary>
/// Marks fields for Unity serialization.
/// </summary>
[Serializable]
public class QuestData
{
    public int GUID;

    public bool isFinish;
    public bool isAccept;
    public bool isReachCondition;
    public int FinishCount;

    public bool startEventDone;
    public bool endEventDone;
}
