// Stand-in for the engine's 2D physics (UnityEngine Physics2D): queries by layer mask and the fixed step
// (bodies, push-out against solid colliders, trigger enter/exit, collision enter). Unlike the engine,
// trigger messages do not need a Rigidbody2D on either side (the game's player moves by its transform).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // A world shape: kind 0 box (centre c, half size h, rounded by r), 1 circle (c, r), 2 segment (a, b, radius r).
    internal struct Shape2D
    {
        public int kind;
        public Vector2 c, h, a, b;
        public float r;

        public void Project(Vector2 ax, out float lo, out float hi)
        {
            float m, e;
            if (kind == 0) { m = Vector2.Dot(c, ax); e = h.x * Mathf.Abs(ax.x) + h.y * Mathf.Abs(ax.y) + r; }
            else if (kind == 1) { m = Vector2.Dot(c, ax); e = r; }
            else { float p = Vector2.Dot(a, ax), q = Vector2.Dot(b, ax); m = (p + q) * 0.5f; e = Mathf.Abs(p - q) * 0.5f + r; }
            lo = m - e; hi = m + e;
        }
        public Vector2 Min { get { float x0, x1, y0, y1; Project(Vector2.right, out x0, out x1); Project(Vector2.up, out y0, out y1); return new Vector2(x0, y0); } }
        public Vector2 Max { get { float x0, x1, y0, y1; Project(Vector2.right, out x0, out x1); Project(Vector2.up, out y0, out y1); return new Vector2(x1, y1); } }

        public Vector2 Closest(Vector2 p)
        {
            if (kind == 0) return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
            if (kind == 1) return c;
            Vector2 e = b - a;
            float d = e.sqrMagnitude;
            return d < 1e-12f ? a : a + e * Mathf.Clamp01(Vector2.Dot(p - a, e) / d);
        }

        Vector2 Axis(int i, in Shape2D other)
        {
            if (kind == 0) return i == 0 ? Vector2.right : i == 1 ? Vector2.up : Vector2.zero;
            if (i > 0) return Vector2.zero;
            if (kind == 1) return other.Closest(c) - c;
            return Vector2.Perpendicular(b - a);
        }

        // Separating axis test; n points from B into A (A's way out), depth is the overlap on it.
        public static bool Overlap(in Shape2D A, in Shape2D B, float skin, out Vector2 n, out float depth)
        {
            n = Vector2.up; depth = float.MaxValue;
            for (int i = 0; i < 4; i++)
            {
                Vector2 ax = i < 2 ? A.Axis(i, B) : B.Axis(i - 2, A);
                if (ax.sqrMagnitude < 1e-12f) continue;
                ax = ax.normalized;
                float al, ah, bl, bh;
                A.Project(ax, out al, out ah);
                B.Project(ax, out bl, out bh);
                float ov = Mathf.Min(ah, bh) - Mathf.Max(al, bl);
                if (ov < -skin) return false;
                if (ov < depth) { depth = ov; n = al + ah < bl + bh ? -ax : ax; }
            }
            return true;
        }

        // Ray (unit d) against the shape: distance t, 0 when o starts inside.
        public bool Ray(Vector2 o, Vector2 d, out float t, out Vector2 nrm)
        {
            t = 0f; nrm = -d;
            if (kind == 1)
            {
                Vector2 oc = o - c;
                float bb = Vector2.Dot(oc, d), cc = oc.sqrMagnitude - r * r;
                if (cc <= 0f) return true;
                float disc = bb * bb - cc;
                if (disc < 0f) return false;
                t = -bb - Mathf.Sqrt(disc);
                nrm = (o + d * t - c).normalized;
                return t >= 0f;
            }
            if (kind == 2)
            {
                // The rounded edge is taken as the segment moved by its radius toward the ray.
                Vector2 e = b - a;
                nrm = Vector2.Perpendicular(e).normalized;
                if (Vector2.Dot(nrm, d) > 0f) nrm = -nrm;
                Vector2 ao = a + nrm * r - o;
                float den = d.x * e.y - d.y * e.x;
                if (Mathf.Abs(den) < 1e-9f) return false;
                t = (ao.x * e.y - ao.y * e.x) / den;
                float u = (ao.x * d.y - ao.y * d.x) / den;
                return t >= 0f && u >= 0f && u <= 1f;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                // The edge radius widens the box on each axis, so its rounded corners are hit as
                // square ones, while Unity's ray meets a rounded box on its curve.
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, ci = i == 0 ? c.x : c.y, hi = (i == 0 ? h.x : h.y) + r;
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < ci - hi || oi > ci + hi) return false;
                    continue;
                }
                float t1 = (ci - hi - oi) / di, t2 = (ci + hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; nrm = i == 0 ? new Vector2(-Mathf.Sign(di), 0f) : new Vector2(0f, -Mathf.Sign(di)); }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0f) return false;
            if (tmin <= 0f) { nrm = -d; return true; }
            t = tmin;
            return true;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true, queriesStartInColliders = true;

        class PairKey : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) p, (Collider2D, Collider2D) q) { return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2); }
            public int GetHashCode((Collider2D, Collider2D) p) { return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2); }
        }
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>(new PairKey());
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(new PairKey());

        [ModuleInitializer]
        internal static void Hook()
        {
            Host.PhysicsStep += Step;
            Host.OnReset += () =>
            {
                gravity = new Vector2(0f, -9.81f);
                queriesHitTriggers = queriesStartInColliders = true;
                triggers.Clear();
                touching.Clear();
            };
        }

        // Live colliders (enabled, on active scene objects) with their world shapes.
        static List<(Collider2D col, List<Shape2D> shapes)> Live(int mask, bool triggersToo)
        {
            var res = new List<(Collider2D, List<Shape2D>)>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (mask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggersToo)) continue;
                var l = new List<Shape2D>();
                c.GetShapes(l);
                if (l.Count > 0) res.Add((c, l));
            }
            return res;
        }

        static bool Hits(List<Shape2D> shapes, in Shape2D q)
        {
            Vector2 n; float d;
            foreach (var s in shapes) if (Shape2D.Overlap(s, q, 0f, out n, out d)) return true;
            return false;
        }

        static List<Collider2D> Overlap(Shape2D q, int mask)
        {
            var res = new List<Collider2D>();
            foreach (var (c, l) in Live(mask, queriesHitTriggers)) if (Hits(l, q)) res.Add(c);
            return res;
        }

        static Shape2D Area(Vector2 a, Vector2 b) { return new Shape2D { kind = 0, c = (a + b) * 0.5f, h = new Vector2(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y)) * 0.5f }; }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            var l = Overlap(Area(pointA, pointB), layerMask);
            return l.Count > 0 ? l[0] : null;
        }
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var l = Overlap(Area(pointA, pointB), layerMask);
            int n = Mathf.Min(l.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = l[i];
            return n;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            var res = new List<RaycastHit2D>();
            foreach (var (c, l) in Live(layerMask, queriesHitTriggers))
            {
                RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
                foreach (var s in l)
                {
                    float t; Vector2 n;
                    if (s.Ray(origin, d, out t, out n) && t <= distance && t < best.distance && (t > 0f || queriesStartInColliders))
                        best = new RaycastHit2D { collider = c, distance = t, point = origin + d * t, normal = n, fraction = float.IsInfinity(distance) || distance <= 0f ? t : t / distance };
                }
                if (best.collider != null) res.Add(best);
            }
            res.Sort((p, q) => p.distance.CompareTo(q.distance));
            return res.ToArray();
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        static void Send(Collider2D c, string msg, object arg)
        {
            if (!c || !c.gameObject.activeInHierarchy) return;
            c.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = c.attachedRigidbody;
            if (rb && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 n, Vector2 p, float depth)
        {
            Rigidbody2D rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            return new Collision2D
            {
                collider = other, otherCollider = self,
                relativeVelocity = (ro ? ro.velocity : Vector2.zero) - (rs ? rs.velocity : Vector2.zero),
                contacts = new[] { new ContactPoint2D { point = p, normal = n, separation = -depth, collider = other, otherCollider = self } }
            };
        }

        // Deepest contact between two colliders' shapes (n from b into a).
        static bool Contact(List<Shape2D> la, List<Shape2D> lb, float skin, out Vector2 n, out float depth, out Vector2 point)
        {
            n = Vector2.up; depth = float.MinValue; point = Vector2.zero;
            foreach (var a in la)
                foreach (var b in lb)
                {
                    Vector2 nn; float dd;
                    if (!Shape2D.Overlap(a, b, skin, out nn, out dd) || dd <= depth) continue;
                    n = nn; depth = dd;
                    // The single contact point is the centre of the two shapes' overlapping
                    // bounding boxes, while Unity builds contacts from the collision manifold,
                    // which can hold more than one point.
                    point = (Vector2.Max(a.Min, b.Min) + Vector2.Min(a.Max, b.Max)) * 0.5f;
                }
            return depth > float.MinValue;
        }

        static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        // Colliders on one body never pair; colliders without bodies do not pair within one hierarchy.
        static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Integrate(dt);
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);

            var live = Live(AllLayers, true);
            var rbs = new Rigidbody2D[live.Count];
            for (int i = 0; i < live.Count; i++) rbs[i] = live[i].col.attachedRigidbody;

            // Dynamic bodies are pushed out of solid colliders along the smallest overlap axis.
            for (int i = 0; i < live.Count; i++)
            {
                Rigidbody2D rb = rbs[i];
                if (live[i].col.isTrigger || !rb || rb.bodyType != RigidbodyType2D.Dynamic || !rb.simulated) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    Vector2 n, p; float depth;
                    if (j == i || live[j].col.isTrigger || ReferenceEquals(rbs[j], rb) || !Contact(live[i].shapes, live[j].shapes, 0f, out n, out depth, out p) || depth <= 0f) continue;
                    // The overlap is removed by moving the position the full depth and cancelling
                    // only the velocity into the surface, while Unity's solver also applies
                    // friction and bounciness from the physics materials.
                    rb.position += n * depth;
                    float vn = Vector2.Dot(rb.velocity, n);
                    if (vn < 0f) rb.velocity -= n * vn;
                    for (int k = 0; k < live.Count; k++)
                        if (ReferenceEquals(rbs[k], rb)) { live[k].shapes.Clear(); live[k].col.GetShapes(live[k].shapes); }
                }
            }

            // Pairs are tracked for enter and exit only, so OnTriggerEnter2D, OnTriggerExit2D and
            // OnCollisionEnter2D are the only messages sent, while Unity also sends
            // OnTriggerStay2D, OnCollisionStay2D and OnCollisionExit2D.
            var nowTrig = new HashSet<(Collider2D, Collider2D)>(new PairKey());
            var nowTouch = new HashSet<(Collider2D, Collider2D)>(new PairKey());
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i].col, b = live[j].col;
                    if (rbs[i] ? ReferenceEquals(rbs[i], rbs[j]) : !rbs[j] && (Under(a.transform, b.transform) || Under(b.transform, a.transform))) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { var s = a; a = b; b = s; }
                    var key = (a, b);
                    Vector2 n, p; float depth;
                    bool trig = a.isTrigger || b.isTrigger;
                    // A solid pair counts here when either collider has a Rigidbody2D of any body
                    // type, simulated or not, while Unity reports contacts for kinematic or static
                    // pairs only with useFullKinematicContacts and ignores colliders whose body
                    // has simulated set to false.
                    if (!trig && !rbs[i] && !rbs[j]) continue;
                    if (!Contact(ReferenceEquals(a, live[i].col) ? live[i].shapes : live[j].shapes, ReferenceEquals(a, live[i].col) ? live[j].shapes : live[i].shapes, trig ? 0f : 0.01f, out n, out depth, out p)) continue;
                    if (trig)
                    {
                        nowTrig.Add(key);
                        if (!triggers.Contains(key)) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
                    }
                    else
                    {
                        nowTouch.Add(key);
                        if (!touching.Contains(key)) { Send(a, "OnCollisionEnter2D", MakeCollision(a, b, n, p, depth)); Send(b, "OnCollisionEnter2D", MakeCollision(b, a, -n, p, depth)); }
                    }
                }
            foreach (var (a, b) in triggers)
                if (!nowTrig.Contains((a, b))) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
            triggers = nowTrig;
            touching = nowTouch;
        }
    }
}
