// Stand-in for the engine's Camera, Light and RenderSettings (UnityEngine): orthographic 2D camera maths, lights as values.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // Screen pixels (origin bottom left) to world: the view is centred on the camera, z is the distance in front of it.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float hh = orthographicSize, hw = hh * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * hw, c.y + (p.y / Screen.height * 2f - 1f) * hh, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float hh = orthographicSize, hw = hh * aspect;
            return new Vector3(((p.x - c.x) / hw + 1f) * 0.5f * Screen.width, ((p.y - c.y) / hh + 1f) * 0.5f * Screen.height, p.z - c.z);
        }
    }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = Default;
        static Color Default { get { return new Color(0.212f, 0.227f, 0.259f, 1f); } }

        [ModuleInitializer]
        internal static void Hook() { Host.OnReset += () => ambientLight = Default; }
    }
}
