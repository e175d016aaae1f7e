// Stand-in for DOTween's Tweener: one running tween with OnComplete/OnUpdate/SetEase/SetUpdate/Kill,
// advanced by DOTween.Step. A small replacement written from the game's calls.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutCubic,
        InBack,
        OutBounce,
    }

    public enum UpdateType
    {
        Normal,
        Late,
        Fixed,
    }

    public class Tweener
    {
        // The Unity object the tween drives (null for DOTween.To); when it is destroyed the tween
        // is dropped without completing.
        internal readonly UnityEngine.Object target;
        internal bool isIndependentUpdate;

        readonly float duration;
        readonly Action startup;        // reads the start value, on the first step
        readonly Action<float> apply;   // sets the value for an eased position 0..1
        readonly Action land;           // sets the exact end value
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        TweenCallback onUpdate;
        float elapsed;
        bool started;
        bool done;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply, Action land)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            this.land = land;
        }

        internal bool IsDone { get { return done; } }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        public Tweener OnUpdate(TweenCallback action) { onUpdate = action; return this; }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

        // Every update type runs in the same engine step here; independent tweens use unscaled time.
        public Tweener SetUpdate(UpdateType updateType, bool isIndependentUpdate)
        {
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        /// <summary>Stops the tween; with complete, first jumps to the end and runs OnComplete.</summary>
        public Tweener Kill(bool complete = false)
        {
            if (done) return this;
            done = true;
            if (complete && !TargetGone())
            {
                if (!started) { started = true; startup(); }
                land();
                if (onComplete != null) onComplete();
            }
            return this;
        }

        internal void MarkKilled() { done = true; }

        bool TargetGone()
        {
            return (object)target != null && target == null;
        }

        internal void Advance(float dt)
        {
            if (TargetGone()) { done = true; return; }
            if (!started) { started = true; startup(); }
            elapsed += dt;
            bool end = duration <= 0f || elapsed >= duration;
            if (end) land();
            else apply(Evaluate(ease, elapsed / duration));
            if (onUpdate != null) onUpdate();
            if (end && !done)
            {
                done = true;
                if (onComplete != null) onComplete();
            }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutCubic:
                    if (t < 0.5f) return 4f * t * t * t;
                    float u = 2f * t - 2f;
                    return 0.5f * u * u * u + 1f;
                case Ease.InBack:
                    const float s = 1.70158f;
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: // OutQuad
                    return t * (2f - t);
            }
        }
    }
}
