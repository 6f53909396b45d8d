// Stand-in for UnityEngine.Object: name, Unity's rule that a destroyed object equals null,
// Instantiate (hierarchy copy, see Clone.cs), Destroy (at the end of the frame), DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal bool destroyed, dying;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original) where T : Object => Clone.Instantiate(original, null, false, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone.Instantiate(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => Clone.Instantiate(original, parent, worldPositionStays, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone.Instantiate(original, null, true, position, rotation);

        /// <summary>Destroys the object (a GameObject with its children and components, or one component) at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.dying) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            obj.dying = true;
            Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity ignores DontDestroyOnLoad on a non-root object and logs a warning that it
            // works only on root objects. This stub instead keeps the whole hierarchy under that
            // object's root.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Host.objects)
            {
                if (go.destroyed || !go.activeH) continue;
                int before = found.Count;
                if (go is T g) found.Add(g);
                foreach (var c in go.components) if (c is T t && !c.destroyed) found.Add(t);
                if (found.Count > before && go.isTemplate) found.RemoveRange(before, found.Count - before);
            }
            return found.ToArray();
        }
    }
}
