// Stand-in for the engine's RectTransform, CanvasGroup and RectTransformUtility (UnityEngine): UI layout as plain values.
namespace UnityEngine
{
    // anchoredPosition is kept as the local position's x/y (anchors and pivot at the parent's pivot).
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public static class RectTransformUtility
    {
        // Without a camera (an overlay canvas) a UI element's world position is already in screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
