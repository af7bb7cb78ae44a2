// Stand-in for DOTween's shortcut extension methods (DG.Tweening) on the engine's components that the project tweens.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static T On<T>(T t, object target) where T : Tween { t.target = target; return t; }

        /// <summary>
        /// The snapping argument is ignored in this stub, and the same holds for DOMoveY and
        /// DOAnchorPosY; in DOTween, passing true makes the tween snap its values to whole numbers.
        /// </summary>
        public static Tween DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(DOTween.Vector(() => t.position, v => t.position = v, endValue, duration), t);
        }

        public static Tween DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.Float(() => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration), t);
        }

        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, false, endValue, duration, mode);
        }

        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, true, endValue, duration, mode);
        }

        // Fast takes the shortest way to the end angles; the AxisAdd modes add the euler angles to the current rotation step by step.
        static Tween Rotate(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            ValueTween<Vector3> tw;
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
            {
                Vector3 last = Vector3.zero;
                tw = DOTween.Vector(() => Vector3.zero, v =>
                {
                    var q = Quaternion.Euler(v - last);
                    last = v;
                    if (mode == RotateMode.LocalAxisAdd)
                        t.localRotation = t.localRotation * q;
                    else
                        t.rotation = q * t.rotation;
                }, endValue, duration);
            }
            else
            {
                tw = DOTween.Vector(() => local ? t.localEulerAngles : t.eulerAngles, v =>
                {
                    if (local)
                        t.localRotation = Quaternion.Euler(v);
                    else
                        t.rotation = Quaternion.Euler(v);
                }, endValue, duration);
                if (mode == RotateMode.Fast)
                    tw.shortest = (a, b) => new Vector3(Near(a.x, b.x), Near(a.y, b.y), Near(a.z, b.z));
            }
            return On(tw, t);
        }

        static float Near(float from, float to)
        {
            float d = (to - from) % 360;
            return from + (d > 180 ? d - 360 : d < -180 ? d + 360 : d);
        }

        public static Tween DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return On(new ValueTween<Quaternion>(() => t.rotation, q => t.rotation = q, endValue, duration,
                (a, b, p) => Quaternion.SlerpUnclamped(a, b, p), (a, b) => a * b, null), t);
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return On(DOTween.Vector(() => t.localScale, v => t.localScale = v, endValue, duration), t);
        }

        public static Tween DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return On(DOTween.Float(() => g.alpha, a => g.alpha = a, endValue, duration), g);
        }

        public static Tween DOFade(this AudioSource s, float endValue, float duration)
        {
            return On(DOTween.Float(() => s.volume, v => s.volume = v, endValue, duration), s);
        }

        public static Tween DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return On(DOTween.Float(() => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration), r);
        }

        public static Tween DOIntensity(this Light l, float endValue, float duration)
        {
            return On(DOTween.Float(() => l.intensity, i => l.intensity = i, endValue, duration), l);
        }

        public static Tween DOAnchorPosY(this RectTransform r, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.Float(() => r.anchoredPosition.y, y => { var p = r.anchoredPosition; p.y = y; r.anchoredPosition = p; }, endValue, duration), r);
        }

        // Kills the tweens on this target.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
