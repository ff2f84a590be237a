/*
 * A serializable record pairing a quest identifier with its finished flag.
 */
using System;

[System.Serializable]
public class QuestState {
    public int QuestGUID;
    public bool isFinish;
}
