/*
 * Keeps a two-point edge collider stretched between the pos1 and pos2 transforms, recomputed every
 * frame as offsets from this object.
 */
using UnityEngine;
[RequireComponent(typeof(EdgeCollider2D))]
public class DynaCol : MonoBehaviour {
    EdgeCollider2D col;
	// Use this for initialization
	void Start ()
    {
        col = GetComponent<EdgeCollider2D>();
        if (col.pointCount != 2) {
            col.points = new Vector2[2];
        }
	}

    public Transform pos1;
    public Transform pos2;
	// Update is called once per frame
	void Update () {
	    if (pos1 != null && pos2 != null) {
            // Points are offsets from this object's position, lowered by edgeRadius so that the
            // top of the rounded edge lies on the line between the two transforms.
            col.points = new Vector2[2] { (Vector2)pos1.position - (Vector2)this.transform.position - Vector2.up * col.edgeRadius, (Vector2)pos2.position - (Vector2)this.transform.position - Vector2.up * col.edgeRadius };

        }
	}
}
