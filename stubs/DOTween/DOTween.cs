// Stand-in for DOTween's DG.Tweening.DOTween: the tween engine (DOTween.To for int and float, and the
// per-frame update that Engine.Step drives). A small replacement written from the game's calls.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public static class DOTween
    {
        static readonly List<Tweener> live = new List<Tweener>();
        // Tweens made while Step runs (e.g. in an OnComplete) wait here until the next Step.
        static readonly List<Tweener> pending = new List<Tweener>();
        static bool stepping;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return Add(new Tweener(null, duration,
                () => start = getter(),
                e => setter(start + (endValue - start) * e),
                () => setter(endValue)));
        }

        // Ints are interpolated as floats and rounded.
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            float start = 0f;
            return Add(new Tweener(null, duration,
                () => start = getter(),
                e => setter((int)Math.Round(start + (endValue - start) * e, MidpointRounding.AwayFromZero)),
                () => setter(endValue)));
        }

        internal static Tweener Add(Tweener t)
        {
            (stepping ? pending : live).Add(t);
            return t;
        }

        /// <summary>Advances every live tween by one frame (called by UnityEngine.Engine.Step).</summary>
        internal static void Step(float dt, float unscaledDt)
        {
            stepping = true;
            try
            {
                foreach (Tweener t in live.ToArray())
                {
                    if (t.IsDone) continue;
                    try
                    {
                        t.Advance(t.isIndependentUpdate ? unscaledDt : dt);
                    }
                    catch (Exception e)
                    {
                        // As DOTween's safe mode: a failing tween is logged and dropped, the others go on.
                        UnityEngine.Debug.LogException(e);
                        t.Kill(false);
                    }
                }
            }
            finally
            {
                stepping = false;
                live.RemoveAll(t => t.IsDone);
                live.AddRange(pending);
                pending.Clear();
                live.RemoveAll(t => t.IsDone);
            }
        }

        /// <summary>Kills every tween without completing it (Engine.Reset).</summary>
        public static void Clear()
        {
            foreach (Tweener t in live) t.MarkKilled();
            foreach (Tweener t in pending) t.MarkKilled();
            live.Clear();
            pending.Clear();
        }

        // Kills, without completing, the live tweens whose target is one of the given objects.
        internal static int KillTargets(object a, object b)
        {
            int n = 0;
            foreach (Tweener t in live.ToArray())
                if (Hit(t, a, b)) { t.Kill(false); n++; }
            foreach (Tweener t in pending.ToArray())
                if (Hit(t, a, b)) { t.Kill(false); n++; }
            return n;
        }

        static bool Hit(Tweener t, object a, object b)
        {
            object target = t.target;
            return !t.IsDone && target != null && (ReferenceEquals(target, a) || ReferenceEquals(target, b));
        }
    }
}
