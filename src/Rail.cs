using UnityEngine;

/// <summary>
/// A rail for the mine cart. On Awake it puts itself on layer 29 (the layer the cart's ray looks
/// for), lays an edge collider along its line and makes the dummy that rides the line (a child
/// named "RailDummy") when none is set.
/// </summary>
[RequireComponent(typeof(RailLine))]
public class Rail : MonoBehaviour
{
    public RailLine line;
    public RailDummy dummy;
    public float railLength;

    void Awake()
    {
        if (line == null)
        {
            line = GetComponent<RailLine>();
        }
        gameObject.layer = 29;
        railLength = line.Length;

        EdgeCollider2D col = GetComponent<EdgeCollider2D>();
        if (col == null)
        {
            col = gameObject.AddComponent<EdgeCollider2D>();
        }
        Vector2[] pts = new Vector2[line.points.Count];
        for (int i = 0; i < pts.Length; i++)
        {
            pts[i] = line.points[i];
        }
        col.points = pts;

        if (dummy == null)
        {
            dummy = new GameObject("RailDummy").AddComponent<RailDummy>();
            dummy.transform.SetParent(transform);
        }
        dummy.rail = this;
        dummy.distance = 0;
    }
}
