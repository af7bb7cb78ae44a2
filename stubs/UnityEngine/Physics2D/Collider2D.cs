// Stand-in for the engine's 2D colliders (UnityEngine Collider2D, BoxCollider2D, CircleCollider2D, EdgeCollider2D): world shapes from the transform (boxes as their world AABB).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                var l = new List<Shape2D>();
                GetShapes(l);
                if (l.Count == 0) return new Bounds(transform.position, Vector3.zero);
                Vector2 lo = l[0].Min, hi = l[0].Max;
                foreach (var s in l) { lo = Vector2.Min(lo, s.Min); hi = Vector2.Max(hi, s.Max); }
                var b = new Bounds();
                b.SetMinMax(new Vector3(lo.x, lo.y, transform.position.z), new Vector3(hi.x, hi.y, transform.position.z));
                return b;
            }
        }

        internal abstract void GetShapes(List<Shape2D> into);

        // A local point of the collider (offset included) in world space.
        internal Vector2 World(Vector2 p)
        {
            Transform t = transform;
            return (Vector2)(t.position + t.rotation * Vector3.Scale(new Vector3(p.x + offset.x, p.y + offset.y, 0f), t.lossyScale));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;

        internal override void GetShapes(List<Shape2D> into)
        {
            Transform t = transform;
            Vector3 ex = t.rotation * new Vector3(size.x * t.lossyScale.x * 0.5f, 0f, 0f);
            Vector3 ey = t.rotation * new Vector3(0f, size.y * t.lossyScale.y * 0.5f, 0f);
            // A rotated box is stored as its world axis-aligned box, so it collides and casts as
            // that box in this stub. Unity keeps the box oriented.
            into.Add(new Shape2D { kind = 0, c = World(Vector2.zero), h = new Vector2(Mathf.Abs(ex.x) + Mathf.Abs(ey.x), Mathf.Abs(ex.y) + Mathf.Abs(ey.y)), r = edgeRadius });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void GetShapes(List<Shape2D> into)
        {
            Vector3 s = transform.lossyScale;
            into.Add(new Shape2D { kind = 1, c = World(Vector2.zero), r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) });
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public float edgeRadius;
        Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points { get { return (Vector2[])pts.Clone(); } set { pts = (Vector2[])value.Clone(); } }
        public int pointCount { get { return pts.Length; } }

        internal override void GetShapes(List<Shape2D> into)
        {
            for (int i = 0; i + 1 < pts.Length; i++)
                into.Add(new Shape2D { kind = 2, a = World(pts[i]), b = World(pts[i + 1]), r = edgeRadius });
        }
    }
}
