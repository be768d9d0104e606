/*
 * Wraps a DOTween Tween in Unity CustomYieldInstruction objects so that a coroutine can yield
 * until the tween reaches a given state. Each nested class stores the tween in its constructor.
 * Unity polls keepWaiting every frame, and the coroutine resumes as soon as it returns false.
 * Every condition starts with t.active, so killing the tween always ends the wait, whatever else
 * is still pending.
 */
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Helps configuring custom yield instructions more easily,
    /// since CustomYieldInstruction doesn't allow creation of fully usable instruction objects.
    /// </summary>
    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForCompletion(Tween tween)
            { t = tween; }
            public override bool keepWaiting
            { get { return t.active && !t.IsComplete(); } }
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForRewind(Tween tween)
            { t = tween; }
            public override bool keepWaiting
            { get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); } }
        }

        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForKill(Tween tween)
            { t = tween; }
            public override bool keepWaiting
            { get { return t.active; } }
        }

        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;
            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
            public override bool keepWaiting
            { get { return t.active && t.CompletedLoops() < elapsedLoops; } }
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;
            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
            public override bool keepWaiting
            { get { return t.active && t.position * (t.CompletedLoops() + 1) < position; } }
        }

        public class WaitForStart : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForStart(Tween tween)
            { t = tween; }
            public override bool keepWaiting
            { get { return t.active && !t.playedOnce; } }
        }
    }
}
