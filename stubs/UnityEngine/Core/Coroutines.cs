// Stand-in for Unity's coroutines and yield instructions: YieldInstruction, WaitForSeconds (scaled time),
// WaitForSecondsRealtime (unscaled), WaitUntil, CustomYieldInstruction (keepWaiting), Coroutine. A yielded
// IEnumerator runs nested; a yielded Coroutine is waited for; anything else (null) waits one frame.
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

    // A YieldInstruction here too (Unity's is not), so that a yieldable wait can be returned as YieldInstruction.
    public abstract class CustomYieldInstruction : YieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int lastFrame = -1;
        object wait;      // null: next frame; Coroutine: until done; CustomYieldInstruction: until !keepWaiting
        float until;      // for WaitForSeconds (scaled time)

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        /// <summary>Called once a frame by the player loop: resumes the routine when what it waits for is over.</summary>
        internal void Tick()
        {
            if (done || lastFrame == Time.frameCount) return;
            bool ready;
            try
            {
                ready = wait switch
                {
                    Coroutine c => c.done,
                    CustomYieldInstruction y => !y.keepWaiting,
                    WaitForSeconds _ => Time.time >= until,
                    _ => true,
                };
            }
            catch (Exception e) { Debug.LogException(e, owner); Finish(); return; }
            if (ready) Step();
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Step()
        {
            lastFrame = Time.frameCount;
            wait = null;
            for (int guard = 0; !done; guard++)
            {
                if (stack.Count == 0 || guard > 100000) { Finish(); return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Finish(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                switch (top.Current)
                {
                    case CustomYieldInstruction y:
                        bool keep;
                        try { keep = y.keepWaiting; }
                        catch (Exception e) { Debug.LogException(e, owner); Finish(); return; }
                        if (!keep) continue;
                        wait = y; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    case Coroutine c:
                        if (c.done) continue;
                        wait = c; return;
                    case WaitForSeconds w: wait = w; until = Time.time + w.seconds; return;
                    default: return;
                }
            }
        }

        internal void Finish() { done = true; stack.Clear(); owner.routines.Remove(this); }
    }
}
