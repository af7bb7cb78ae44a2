// Stand-in for the engine's Renderer, SpriteRenderer and LineRenderer (UnityEngine): drawing state, world bounds,
// and OnBecameVisible/OnBecameInvisible as a renderer enters or leaves Camera.main's orthographic view.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];
        bool instanced;

        public bool isVisible { get; internal set; }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // Per-renderer copies of the shared materials, made on first use (a default one when there is none).
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    instanced = true;
                    sharedMaterials = sharedMaterials.Length == 0 ? new[] { new Material() }
                        : System.Array.ConvertAll(sharedMaterials, m => m ? new Material(m) : null);
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = (Material[])value.Clone(); instanced = true; }
        }

        public Material material
        {
            get { return materials[0]; }
            set { sharedMaterial = value; instanced = true; }
        }

        internal override void OnCreated() { instanced = false; }

        // Local box before the transform: 1x1 units around the pivot unless a subclass knows better.
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }

        public virtual Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds;
                Transform t = transform;
                Vector3 min = Vector3.one * float.MaxValue, max = -min;
                for (int i = 0; i < 4; i++)
                {
                    Vector3 c = lb.center + new Vector3((i & 1) == 0 ? -lb.extents.x : lb.extents.x, i < 2 ? -lb.extents.y : lb.extents.y, 0f);
                    Vector3 p = t.position + t.rotation * Vector3.Scale(c, t.lossyScale);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();

        /// <summary>
        /// Visibility here is judged only against Camera.main's orthographic rectangle in x and y,
        /// once after each LateUpdate, while Unity culls against every rendering camera, scene view
        /// cameras included, so a renderer outside the main view can still count as visible there.
        /// </summary>
        static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            var now = new HashSet<Renderer>();
            if (cam != null)
            {
                Vector3 c = cam.transform.position;
                float hh = cam.orthographicSize, hw = hh * cam.aspect;
                foreach (Renderer r in FindObjectsOfType<Renderer>())
                {
                    if (!r.enabled) continue;
                    Bounds b = r.bounds;
                    if (b.max.x >= c.x - hw && b.min.x <= c.x + hw && b.max.y >= c.y - hh && b.min.y <= c.y + hh)
                        now.Add(r);
                }
            }
            foreach (Renderer r in now)
                if (visible.Add(r)) Tell(r, true);
            visible.RemoveWhere(r =>
            {
                if (now.Contains(r)) return false;
                if (r != null) Tell(r, false);
                return true;
            });
        }

        static void Tell(Renderer r, bool v)
        {
            r.isVisible = v;
            r.gameObject.SendMessage(v ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
        }

        [ModuleInitializer]
        internal static void Hook()
        {
            Host.AfterLateUpdate += UpdateVisibility;
            Host.OnReset += visible.Clear;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds { get { return sprite ? sprite.bounds : base.LocalBounds; } }
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        Vector3[] points = { Vector3.zero, Vector3.forward };

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }

        /// <summary>
        /// These bounds span only the line's points and leave out the line width, which Unity's
        /// bounds include around them.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 min = Vector3.one * float.MaxValue, max = -min;
                foreach (Vector3 q in points)
                {
                    Vector3 p = useWorldSpace ? q : transform.position + transform.rotation * Vector3.Scale(q, transform.lossyScale);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}
