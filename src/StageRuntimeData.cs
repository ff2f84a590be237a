/*
 * Keeps the current round together with the rounds already played, so the engine can serialize
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StageRuntimeData
{
    public RoundData CurrentRound;
    /// <summary>
    /// Starts as an empty list, not null, so it can be appended to right away.
    /// </summary>
    public List<RoundData> History = new List<RoundData>();
}
