// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds and WaitForEndOfFrame, and the
// scheduler that steps coroutines once per frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool endOfFrame;
        internal Coroutine waitFor;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner && !co.done && which(co)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        // Runs the coroutine until its next yield.
        static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.endOfFrame = false;
            co.resumeAt = 0;
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { EngineHost.ReportException(ex); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.yieldFrame = Time.frameIndex;
                switch (y)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other: if (!other.done) co.waitFor = other; else co.resumeAt = Time.now; return;
                    case WaitForSeconds w: co.resumeAt = Time.now + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    default: co.resumeAt = Time.now; return;   // null and anything else: next frame
                }
            }
        }

        // After Update: resume the coroutines whose wait is over (not those that yielded in this very pass).
        internal static void RunFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.endOfFrame) continue;
                if (co.waitFor != null) { if (co.waitFor.done) Step(co); continue; }
                if (co.yieldFrame < Time.frameIndex && co.resumeAt <= Time.now + 1e-6) Step(co);
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
                if (!co.done && co.endOfFrame && co.yieldFrame <= Time.frameIndex) Step(co);
        }

        internal static void Clear() => running.Clear();
    }
}
