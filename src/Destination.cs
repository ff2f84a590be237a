/*
 * Attaches a "Signal" fight object from ResourceManager as a child placed at Offset with identity
 * rotation on start, and draws a red unit cube at that point in the editor.
 */
using UnityEngine;

public class Destination : MonoBehaviour {

    private const string Signal = "Signal";
    public Vector3 Offset = Vector3.zero;

	// Use this for initialization
	void Start () {
        GameObject signal = ResourceManager.Instance.GetFightObject(Signal, true);
        signal.transform.parent = this.gameObject.transform;
        signal.transform.localPosition = this.Offset;
        signal.transform.rotation = Quaternion.identity;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(this.transform.position + this.Offset, Vector3.one);
    }
}
