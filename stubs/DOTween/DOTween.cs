// Stand-in for DOTween's entry point (DG.Tweening.DOTween) and its hidden updater: the tweens run
// on the Update of a hidden "[DOTween]" object, on scaled time, or unscaled with SetUpdate(true).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens being played, and completed ones kept alive (SetAutoKill(false)) until they are
        // killed; not counting those inside a sequence.
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Register(new ValueTweener(null, duration, null, e => setter(startValue + (endValue - startValue) * e)));
        }

        // Starts playing t from the next update.
        internal static T Register<T>(T t) where T : Tween
        {
            EnsureRunner();
            tweens.Add(t);
            return t;
        }

        // Kills the live tweens whose target is target; returns how many.
        internal static int Kill(object target)
        {
            int count = 0;
            foreach (Tween t in tweens)
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.Kill();
                    count++;
                }
            }
            return count;
        }

        // The updater is made on first use. If it was destroyed (EngineLoop.Reset destroys every
        // scene object) its tweens are forgotten and a new one is made.
        static void EnsureRunner()
        {
            if (runner != null)
            {
                return;
            }
            if (!ReferenceEquals(runner, null))
            {
                foreach (Tween t in tweens)
                {
                    t.Kill();
                }
                tweens.Clear();
            }
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenRunner>();
        }

        // One frame for every playing tween. An exception in a tween's setter or OnComplete kills
        // that tween; the others still run, then the first exception goes on to the engine's log.
        internal static void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            Exception first = null;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isComplete || t.sequenceParent != null)
                {
                    continue;
                }
                try
                {
                    t.Goto(t.elapsed + (t.isIndependentUpdate ? unscaled : scaled));
                }
                catch (Exception e)
                {
                    if (t.active && !t.isComplete)
                    {
                        t.Kill();
                    }
                    if (first == null)
                    {
                        first = e;
                    }
                    else
                    {
                        Debug.LogError(e);
                    }
                }
            }
            tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
            if (first != null)
            {
                ExceptionDispatchInfo.Capture(first).Throw();
            }
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }
}
