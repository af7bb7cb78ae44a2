/*
 * Each frame, turns one local axis of this transform along the line between it and target, and
 * does nothing while target is null.
 */
using UnityEngine;

public class BoneLookat : MonoBehaviour {
    public Transform target;
    public enum LookAxe
    {
        x,
        y,
        z,
    };
    public LookAxe lookAxe;
    /// <summary>
    /// By default the axis points away from the target, and invert makes it point toward it. For
    /// example, with self at the origin, target at (0,0,5) and lookAxe z, forward becomes (0,0,-1),
    /// or (0,0,1) with invert.
    /// </summary>
    public bool invert;

    void Start () {
	
	}
	

	void Update () {

        if (target != null)
        {
            switch (lookAxe)
            {
                case LookAxe.x:
                    if (invert)
                        transform.right = (target.position - transform.position).normalized;
                    else
                        transform.right = (transform.position - target.position).normalized;
                    break;
                case LookAxe.y:
                    if (invert)
                        transform.up = (target.position - transform.position).normalized;
                    else
                        transform.up = (transform.position - target.position).normalized;
                    break;
                case LookAxe.z:
                    if (invert)
                        transform.forward = (target.position - transform.position).normalized;
                    else
                        transform.forward = (transform.position - target.position).normalized;
                    break;
            }
        }
	}
}
