// Stand-in for UnityEngine.Events: UnityAction and UnityEvent / UnityEvent<T0> with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Shared listener list; Invoke runs a snapshot, so listeners may add listeners. Listeners are
    /// runtime state: not serialized, so an Instantiate'd copy starts without the original's listeners, as in Unity.</summary>
    [Serializable] public abstract class UnityEventBase<TAction> where TAction : System.Delegate
    {
        [NonSerialized] List<TAction> calls;
        protected List<TAction> listeners => calls ??= new List<TAction>();
        public void AddListener(TAction call) => listeners.Add(call);
    }

    [Serializable] public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }

    [Serializable] public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var call in listeners.ToArray()) call(arg0); }
    }
}
