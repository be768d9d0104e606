// Stand-in for DOTween's extension methods: tween settings (TweenSettingsExtensions), queries
// (TweenExtensions), and the shortcuts on engine components (ShortcutExtensions, DOTweenModuleUI).
// A shortcut's tween has that component as its target and reads its start value at its first update.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        // true: runs on unscaled time, so it goes on while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        // Without it a tween is linear.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // Replaces the tween's completion callback.
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Adds t at the end of s; a killed tween, or one already in a sequence, is not added.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t != null && t.active && t.sequenceParent == null && t != s)
            {
                s.Add(t);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        // False for a killed tween, as in DOTween.
        public static bool IsComplete(this Tween t)
        {
            return t.active && t.isComplete;
        }

        public static int CompletedLoops(this Tween t)
        {
            return t.active ? t.completedLoops : 0;
        }
    }

    public static class ShortcutExtensions
    {
        // Kills the tweens made on this component; returns how many.
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Register(new ValueTweener(target, duration,
                () => start = target.position,
                e => target.position = start + (endValue - start) * e));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Register(new ValueTweener(target, duration,
                () => start = target.localPosition.y,
                e =>
                {
                    Vector3 p = target.localPosition;
                    p.y = start + (endValue - start) * e;
                    target.localPosition = p;
                }));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Register(new ValueTweener(target, duration,
                () => start = target.localScale,
                e => target.localScale = start + (endValue - start) * e));
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Register(new ValueTweener(target, duration,
                () => start = target.alpha,
                e => target.alpha = start + (endValue - start) * e));
        }

        // Types endValue over the start text: the first characters of endValue, as many as the
        // eased progress gives, then the rest of the start text.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            string start = string.Empty;
            string end = endValue ?? string.Empty;
            return DOTween.Register(new ValueTweener(target, duration,
                () => start = target.text,
                e =>
                {
                    int n = (int)System.Math.Round(end.Length * e);
                    n = n < 0 ? 0 : n > end.Length ? end.Length : n;
                    target.text = end.Substring(0, n) + (start.Length > n ? start.Substring(n) : string.Empty);
                }));
        }
    }
}
