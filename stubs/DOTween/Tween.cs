// Stand-in for DOTween's core (DG.Tweening): tweens, sequences, eases and loops, advanced by Host.Frame through TweenRunner.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum Ease { Linear, InSine, OutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float delay, waited;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started, complete, alive = true, owned;

        internal Tween() { TweenRunner.all.Add(this); }

        internal bool Live => alive && !complete;
        bool Dead => target is UnityEngine.Object o && o == null;

        // Leftover time once finished, -1 while running or dead (alive false).
        internal float Step(float dt)
        {
            if (Dead) { alive = false; return -1; }
            if (waited < delay) { waited += dt; if (waited < delay) return -1; dt = waited - delay; }
            if (!started) { started = true; Startup(); }
            return Run(dt);
        }

        internal void Complete()
        {
            if (complete) return;
            if (!started) { started = true; Startup(); }
            End();
        }

        internal virtual void Startup() { }
        internal abstract float Run(float dt);
        internal abstract void End();
        // Safe mode (DOTween's default): an error inside the callback is logged, not thrown.
        internal void Finish()
        {
            complete = true;
            try { onComplete?.Invoke(); }
            catch (Exception e) { UnityEngine.Debug.LogWarning("An error inside a tween callback was taken care of: " + e.Message); }
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;
        float pos;
        int done;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.startup = startup; this.apply = apply;
        }

        internal override void Startup() => startup?.Invoke();

        internal override float Run(float dt)
        {
            pos += dt;
            while (pos >= duration - 1e-5f)
            {
                if (duration <= 0 || ++done >= loops && loops >= 0) { End(); return Math.Max(0, pos - duration); }
                pos = Math.Max(0, pos - duration);
            }
            float f = pos / duration;
            apply(Evaluate(ease, loopType == LoopType.Yoyo && done % 2 == 1 ? 1 - f : f));
            return -1;
        }

        internal override void End()
        {
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            Finish();
        }

        static float Evaluate(Ease e, float t)
        {
            const double s = 1.70158;
            double x = t;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: x -= 1; return (float)(x * x * x + 1);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : (float)(0.5 * Math.Pow(2 * x - 2, 3) + 1);
                case Ease.InBack: return (float)(x * x * ((s + 1) * x - s));
                case Ease.OutBack: x -= 1; return (float)(x * x * ((s + 1) * x + s) + 1);
                default: return t * (2 - t); // OutQuad
            }
        }
    }

    // Plays its appended tweens one after another; they are owned by it and not run on their own.
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        int idx;

        internal Sequence() { }

        /// <summary>
        /// The sequence's own loops and ease are never read, so SetLoops and SetEase on a Sequence
        /// have no effect here; in DOTween they repeat and ease the whole sequence.
        /// </summary>
        internal override float Run(float dt)
        {
            for (; idx < items.Count; idx++)
            {
                var c = items[idx];
                dt = c.Step(dt);
                if (!c.alive) { alive = false; return -1; }
                if (dt < 0) return -1;
            }
            Finish();
            return dt;
        }

        internal override void End()
        {
            for (; idx < items.Count; idx++) items[idx].Complete();
            Finish();
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(null, duration, null, e => setter(e == 1 ? endValue : startValue + (endValue - startValue) * e));

        /// <summary>
        /// Matches a tween only by its target, by reference; DOTween's Kill also matches tweens by
        /// an id given with SetId.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            if (targetOrId == null) return 0;
            foreach (var t in TweenRunner.all.ToArray())
            {
                if (!t.Live || t.owned || !ReferenceEquals(t.target, targetOrId)) continue;
                n++;
                t.alive = false;
                if (complete && t.loops >= 0) t.Complete();
            }
            return n;
        }
    }

    // Host.Frame calls Tick after coroutines; a tween created during a Tick first runs on the next one.
    internal static class TweenRunner
    {
        internal static readonly List<Tween> all = new List<Tween>();

        internal static void Tick(float dt)
        {
            foreach (var t in all.ToArray())
                if (t.Live && !t.owned) t.Step(dt);
            all.RemoveAll(t => !t.Live || t.owned);
        }

        internal static void Clear() => all.Clear();
    }

    /// <summary>
    /// An empty component here; DOTween's DOTweenAnimation builds and plays a tween set up in the
    /// inspector.
    /// </summary>
    public class DOTweenAnimation : UnityEngine.MonoBehaviour { }
}

namespace DG.Tweening.Core
{
    // What WaitForCompletion returns: the coroutine waits while the tween is alive and not complete.
    public sealed class TweenWait : UnityEngine.YieldInstruction
    {
        readonly Tween tween;
        internal TweenWait(Tween tween) { this.tween = tween; }
        internal override bool KeepWaiting => tween.Live;
    }
}
