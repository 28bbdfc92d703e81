// Stand-in for Unity's coroutines: YieldInstruction, WaitForSeconds and Coroutine, stepped by Host.Frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // A yielded instruction holds its coroutine while this is true (read each frame).
        internal virtual bool KeepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        double until;
        int frame;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal override bool KeepWaiting => !done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        // Runs to the next yield; nested routines and coroutines run at once and resume this one when they end.
        void Step()
        {
            while (!done)
            {
                if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext())
                {
                    done = true;
                    foreach (Coroutine w in waiters) if (w.wait == this) w.Step();
                    return;
                }
                object y = routine.Current;
                if (y is IEnumerator e) y = Start(owner, e);
                frame = Time.frameCount;
                wait = y;
                if (y is Coroutine c)
                {
                    if (c.done) continue;
                    c.waiters.Add(this);
                    return;
                }
                if (y is WaitForSeconds s) until = Time.now + s.seconds;
                return;
            }
        }

        // Once a frame after Update: resumes what is due.
        internal static void Tick()
        {
            foreach (Coroutine c in Engine.coroutines.ToArray())
            {
                if (c.done || c.frame >= Time.frameCount || c.wait is Coroutine) continue;
                if (c.wait is WaitForSeconds ? Time.now < c.until - 1e-5 : c.wait is YieldInstruction y && y.KeepWaiting) continue;
                c.Step();
            }
            Engine.coroutines.RemoveAll(c => c.done);
        }
    }
}
