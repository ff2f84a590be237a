/*
 * Keeps the camera it is on turned toward Target, turning at Speed (a share of the way per second).
 */
using UnityEngine;

public class Monitor : MonoBehaviour
{
    public float Speed = 1f;
    public Transform Target;

    void Update()
    {
        if (Target == null)
            return;
        Vector3 direction = Target.position - transform.position;
        if (direction == Vector3.zero)
            return;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Mathf.Clamp01(Speed * Time.deltaTime));
    }
}
