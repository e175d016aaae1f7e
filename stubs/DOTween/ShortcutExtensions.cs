// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOPunchRotation, DOKill, DOAnchorPosX,
// DOFade) on Unity's Transform, RectTransform, Image and Text. A small replacement from the game's calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
        }

        static Tweener V3(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration,
                () => start = get(),
                e => set(Lerp(start, end, e)),
                () => set(end)));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Shakes localEulerAngles around the start: a sine of `vibrato` half-waves whose size falls
        /// to nothing; the swing past the start (opposite the punch) is scaled by elasticity (0..1).
        /// It ends on the start angles.
        /// </summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            float back = Mathf.Clamp01(elasticity);
            int waves = vibrato < 1 ? 1 : vibrato;
            return DOTween.Add(new Tweener(target, duration,
                () => start = target.localEulerAngles,
                e =>
                {
                    float s = (float)Math.Sin(e * waves * Math.PI) * (1f - e);
                    if (s < 0f) s *= back;
                    target.localEulerAngles = start + punch * s;
                },
                () => target.localEulerAngles = start));
        }

        /// <summary>Kills, without completing, the tweens on this component or on its transform.</summary>
        public static int DOKill(this Component target)
        {
            // Real DOTween's DOKill also takes an optional complete flag that jumps tweens to
            // their end first; this stub has no such flag and never completes the tweens it kills.
            return DOTween.KillTargets(target, target.transform);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            Action<float> setX = x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = snapping ? (float)Math.Round(x) : x;
                target.anchoredPosition = p;
            };
            return DOTween.Add(new Tweener(target, duration,
                () => start = target.anchoredPosition.x,
                e => setX(start + (endValue - start) * e),
                () => setX(endValue)));
        }

        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            float start = 0f;
            Action<float> setA = a => { Color c = get(); c.a = a; set(c); };
            return DOTween.Add(new Tweener(target, duration,
                () => start = get().a,
                e => setA(start + (endValue - start) * e),
                () => setA(endValue)));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
