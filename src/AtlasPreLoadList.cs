/*
 * Holds a list of Unity assets that can be edited in the inspector.
 */
using System.Collections.Generic ;
using UnityEngine ;
using System ;

public class AtlasPreLoadList : MonoBehaviour
{
	[SerializeField]
	public 	List<UnityEngine.Object> 		Asset = new List<UnityEngine.Object>() ;
}
