// Stand-in for the promises library (namespace Promises): Deferred / Promise with Done and Fail callbacks.
// A promise settles once (later Resolve/Reject calls are ignored); a callback added after it settled runs at once.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise<T>
    {
        enum State { Pending, Resolved, Rejected }
        State state;
        T value;
        readonly List<Action<T>> done = new List<Action<T>>(), fail = new List<Action<T>>();

        public bool IsResolved => state == State.Resolved;

        public Promise<T> Done(Action<T> callback) => Add(done, State.Resolved, callback);
        public Promise<T> Done(Action callback) => Done(_ => callback());
        public Promise<T> Fail(Action<T> callback) => Add(fail, State.Rejected, callback);

        Promise<T> Add(List<Action<T>> list, State when, Action<T> callback)
        {
            if (state == when) callback(value);
            else if (state == State.Pending) list.Add(callback);
            return this;
        }

        protected void Settle(bool resolved, T result)
        {
            if (state != State.Pending) return;
            state = resolved ? State.Resolved : State.Rejected;
            value = result;
            var run = resolved ? done.ToArray() : fail.ToArray();
            done.Clear(); fail.Clear();
            foreach (var callback in run) callback(result);
        }
    }

    public class Deferred<T> : Promise<T>
    {
        public void Resolve(T result) => Settle(true, result);
        public void Resolve() => Settle(true, default);
        public void Reject(T reason) => Settle(false, reason);
        public void Reject() => Settle(false, default);
        public Promise<T> Promise() => this;
    }

    /// <summary>A promise without a value.</summary>
    public class Promise
    {
        protected readonly Deferred<object> inner = new Deferred<object>();
        public bool IsResolved => inner.IsResolved;
        public Promise Done(Action callback) { inner.Done(callback); return this; }
    }

    public class Deferred : Promise
    {
        public void Resolve() => inner.Resolve();
        public Promise Promise() => this;
    }
}
