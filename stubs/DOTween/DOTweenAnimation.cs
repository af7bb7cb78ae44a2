// Stand-in for DOTween's DOTweenAnimation (DG.Tweening): the inspector component that builds one tween on its own object.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Fade }

    // Builds its tween on Start (or at the first call before that): autoPlay plays it, otherwise it waits paused; its end raises onComplete.
    // The ...ById calls act on the animations of this object with that id; a call on a killed tween builds it again.
    public class DOTweenAnimation : MonoBehaviour
    {
        public new string id = "";
        public DOTweenAnimationType animationType;
        public float duration = 1, delay, endValueFloat;
        public Vector3 endValueV3;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative, isFrom, autoPlay = true, autoKill = true;
        public Tween tween;
        public UnityEngine.Events.UnityEvent onComplete = new UnityEngine.Events.UnityEvent();

        void Start()
        {
            if (tween == null)
                Build();
        }

        void Build()
        {
            var t = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: tween = t.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove:
                    tween = DOTween.Vector(() => t.localPosition, v => t.localPosition = v, endValueV3, duration);
                    tween.target = t;
                    break;
                case DOTweenAnimationType.Rotate: tween = t.DORotate(endValueV3, duration); break;
                case DOTweenAnimationType.LocalRotate: tween = t.DOLocalRotate(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: tween = t.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.Fade: tween = GetComponent<SpriteRenderer>().DOFade(endValueFloat, duration); break;
                default: return;
            }
            tween.SetId(id).SetEase(easeType).SetLoops(loops, loopType).SetRelative(isRelative).SetDelay(delay).SetAutoKill(autoKill).OnComplete(onComplete.Invoke);
            if (isFrom)
                tween.From();
            if (!autoPlay)
                tween.Pause();
        }

        Tween Live()
        {
            if (tween == null || !tween.IsActive())
                Build();
            return tween;
        }

        void ById(string id, System.Action<Tween> action)
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
                if (a.id == id && a.Live() != null)
                    action(a.tween);
        }

        public void DORewind() { Live()?.Rewind(); }
        public void DOPlayBackwards() { Live()?.PlayBackwards(); }
        public void DOPlayById(string id) { ById(id, t => t.Play()); }
        public void DORestartById(string id) { ById(id, t => t.Restart()); }
    }
}
