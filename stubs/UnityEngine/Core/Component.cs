// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour (coroutines) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] internal static GameObject owner;
        internal GameObject go;
        // Lifecycle state kept by Host: awake ran, OnEnable ran (and no OnDisable since), Start ran, being destroyed now.
        internal bool awoken, on, started, dead;
        internal Action upd, fix, late;

        /// <summary>The object is set before the subclass constructor body runs.</summary>
        protected Component() { go = owner; }

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        internal virtual bool isEnabled => true;
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set { if (enabledFlag == value) return; enabledFlag = value; Host.Sync(this); } }
        public bool isActiveAndEnabled => enabledFlag && go.activeH;
        internal override bool isEnabled => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!go.activeH || dead || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                return null;
            }
            var co = new Coroutine(this, routine);
            routines.Add(co);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Finish();

        /// <summary>
        /// Internal here, while Unity's MonoBehaviour.StopAllCoroutines is public.
        /// </summary>
        internal void StopAllCoroutines()
        {
            foreach (var co in routines.ToArray()) co.Finish();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only runs the constructor, while Unity's CreateInstance also calls the new object's
        /// Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
