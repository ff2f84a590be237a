/*
 * Holds camera tuning values for fights and finds, by squared distance, the listed node nearest a
 * given camera; returns null when the node list is empty.
 */
using UnityEngine;


public class FightCameraSetting : MonoBehaviour
{
	public Transform[] nodes;
	public int MeleeFOV;
	public int RangeFOV;
	public float ZoomInDuration;
	public float TurnToTargetDuration;

	public Transform FindOutCloseNode(Transform camera)
	{
		float MinLength= float.MaxValue;
		Transform result = null;
		foreach(Transform Node in nodes)										
		{
			float Length = (Node.position - camera.position).sqrMagnitude;
			if(Length < MinLength )
			{
				MinLength = Length;
				result = Node;
			}
		}
		return result;
	}


}
