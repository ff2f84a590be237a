/*
 * One road from begin to end; its Bezier animator, fetched in Awake, moves a target along it, and
 * isReverse marks a backwards run.
 */
using UnityEngine;


public class MapPath : MonoBehaviour {

    public Node begin;
    public Node end;
    public bool isReverse;
    public CameraPathBezierAnimator cpBezierAnimator;

    public GameObject pathTexture;
    // Use this for initialization
    public virtual void Awake()
    {
        cpBezierAnimator = GetComponent<CameraPathBezierAnimator>();
    }
}
