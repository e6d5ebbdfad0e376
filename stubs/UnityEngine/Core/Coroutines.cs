// Stand-in for Unity's coroutines and yield instructions, and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal bool done;
        internal int stepFrame = -1;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public float waitTime { get; set; }
        /// <summary>
        /// Unity sets the end time from waitTime at the first keepWaiting check and clears it when
        /// the wait ends. This stub fixes the end when the instance is built, so time before the
        /// first yield counts, a later waitTime change is ignored, and a reused instance does not
        /// wait again.
        /// </summary>
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool _isDone;
        internal volatile float progressValue;
        Action<AsyncOperation> _completed;
        public bool isDone { get { return _isDone; } }
        public float progress { get { return progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
        // Ends the operation; its completed event runs on the main thread.
        internal void Complete()
        {
            progressValue = 1f;
            Engine.OnMainThread(() => { _isDone = true; _completed?.Invoke(this); _completed = null; });
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        internal enum Phase { Fixed, Frame }
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in running.Where(c => c.owner == (object)owner && which(c)).ToArray()) { c.done = true; running.Remove(c); }
        }

        static Phase PhaseOf(object w)
        {
            return w is WaitForFixedUpdate ? Phase.Fixed : Phase.Frame;
        }

        internal static void Resume(Phase phase)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done || PhaseOf(c.waitingOn) != phase) continue;
                if (c.owner == null) { c.done = true; running.Remove(c); continue; }
                if (IsWaiting(c) || (phase == Phase.Frame && c.stepFrame == Time.frameCount)) continue;
                Step(c);
            }
        }

        static bool IsWaiting(Coroutine c)
        {
            switch (c.waitingOn)
            {
                case Coroutine other: return !other.done;
                case AsyncOperation op: return !op.isDone;
                case CustomYieldInstruction cy: return cy.keepWaiting;
                default: return false;
            }
        }

        static void Step(Coroutine c)
        {
            c.waitingOn = null;
            c.stepFrame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); more = false; c.stack.Clear(); break; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingOn = y ?? new object();
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) { c.waitingOn = new object(); }
                return;
            }
            c.done = true;
            running.Remove(c);
        }
    }
}
