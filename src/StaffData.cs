/*
 * Pairs a title label with a name-list label, assigned in the inspector.
 */
using UnityEngine;

public class StaffData : MonoBehaviour {

	public UILabel Title ;
	public UILabel NameList ;
}
