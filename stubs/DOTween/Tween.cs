// Stand-in for DOTween's tweens (DG.Tweening.Tween, Tweener, Sequence, Ease): a tween moves a
// value from its start to its end over its duration, eased, then runs OnComplete.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InCubic,
        OutCubic,
        InBack,
        OutBack
    }

    public delegate void TweenCallback();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        // Float steps of 1/60 s may fall a hair short of the duration: that counts as the end.
        const double Epsilon = 1e-5;

        internal object target;
        internal float duration;
        internal Ease ease = Ease.Linear;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal Sequence sequenceParent;
        internal bool isComplete;
        internal int completedLoops;
        internal double elapsed;

        internal Tween()
        {
            active = true;
        }

        // False once killed (by DOKill, by the end of an auto-killed tween, or with its target).
        public bool active { get; internal set; }

        // True from the tween's first update.
        public bool playedOnce { get; internal set; }

        // Seconds played.
        public float position { get; internal set; }

        // Takes the start value; runs at the first update.
        internal virtual void Startup()
        {
        }

        // Shows the tween at its elapsed time.
        internal abstract void Render();

        internal virtual void Kill()
        {
            active = false;
        }

        // Moves the tween to the given time; at the end, completes it and calls OnComplete. A tween
        // whose target was destroyed is killed quietly.
        internal void Goto(double time)
        {
            if (!active || isComplete)
            {
                return;
            }
            if (target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Startup();
            }
            elapsed = time >= duration - Epsilon ? duration : Math.Max(0, time);
            position = (float)elapsed;
            Render();
            if (elapsed >= duration)
            {
                isComplete = true;
                completedLoops = 1;
                try
                {
                    onComplete?.Invoke();
                }
                finally
                {
                    if (autoKill && sequenceParent == null)
                    {
                        Kill();
                    }
                }
            }
        }

        // The standard formulas (Back overshoot 1.70158).
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    t -= 1;
                    return t * t * t + 1;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    // A tweener over a value: startup reads the start value, apply sets the value for an eased
    // progress (0 at the start, 1 at the end, beyond them for the Back eases).
    internal sealed class ValueTweener : Tweener
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        internal ValueTweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup()
        {
            startup?.Invoke();
        }

        internal override void Render()
        {
            float t = duration > 0 ? (float)(elapsed / duration) : 1;
            apply(Evaluate(ease, t));
        }
    }

    // Plays its appended tweens one after another, on its own update setting.
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<double> offsets = new List<double>();

        internal Sequence()
        {
        }

        internal void Add(Tween t)
        {
            t.sequenceParent = this;
            children.Add(t);
            offsets.Add(duration);
            duration += t.duration;
        }

        internal override void Render()
        {
            for (int i = 0; i < children.Count; i++)
            {
                if (elapsed >= offsets[i])
                {
                    children[i].Goto(elapsed - offsets[i]);
                }
            }
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Tween t in children)
            {
                t.Kill();
            }
        }
    }
}
