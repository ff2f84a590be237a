/*
 * Holds a root transform and a list of position transforms set in the inspector.
 */
using UnityEngine;

public class SuperSkillPosition : MonoBehaviour 
{
    public Transform   root;            // 資料根路徑
    public Transform[] allPositions;
	
}
