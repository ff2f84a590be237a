/*
 * Inspector debug settings: the editor field picks which test mode applies (none, cutscene or
 * action tool), and the two serializable classes hold each mode's test parameters.
 */
using UnityEngine;
using System;


public class EOA4_DebugSetting : MonoBehaviour {
	public EditorType editor = EditorType.NONE;
	public UnitTestActToolSetting actToolData;
	public UnitTestCutsceneSetting cutsceneData;
	public enum EditorType {
		NONE,
		CUTSCENE,
		ACTTOOL
	}
}

[Serializable]
public class UnitTestActToolSetting
{
	public bool reloadActData = false;
	public int AttackRole = 0;
	public int AttackArmy = 0;
	public int DefenseRole;
	public int DefenseArmy = 0;
}

[Serializable]
public class UnitTestCutsceneSetting
{
	public int StageGUID;
	public bool StartEvent = false;
	public bool EndEvent = false;	
}
