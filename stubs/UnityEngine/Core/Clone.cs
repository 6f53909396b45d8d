// Stand-in for the copy Unity's Instantiate makes: the whole hierarchy (names, activity, tag, layer, transforms) and
// each component's serialized fields: public and [SerializeField] fields, lists and arrays element by element,
// [Serializable] plain classes deep-copied; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Clone
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> stop = new HashSet<Type> { typeof(object), typeof(ValueType), typeof(Object), typeof(Component),
            typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform) };

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            // The original is cast to GameObject, so passing a component throws
            // InvalidCastException here, whereas Unity's Instantiate accepts a component, copies
            // its whole GameObject and returns the copy's matching component.
            var src = (GameObject)(Object)original;
            Host.Build(() =>
            {
                var root = CopyTree(src, null, map);
                root.name = src.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                var t = root.transform;
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation; }
                else if (src.transform.parent != null && (parent == null || worldPositionStays))
                { t.position = src.transform.position; t.rotation = src.transform.rotation; t.localScale = src.transform.lossyScale; }
                if (parent != null) t.SetParent(parent, worldPositionStays);
            });
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            map[src] = go;
            var t = go.transform;
            if (src.transform is RectTransform sr) { var r = t.ToRect(); r.CopyRect(sr); t = r; }
            t.CopyLocal(src.transform);
            map[src.transform] = t;
            if (parent != null) t.SetParent(parent, false);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = go.Attach(c.GetType());
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
            }
            if (!src.activeSelf) go.SetActive(false);
            foreach (var child in src.transform.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        /// <summary>The fields Unity would serialize; for the engine's own types (this assembly), all of their state.</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && !stop.Contains(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
                    l.Add(f);
                }
            }
            return fieldCache[type] = l.ToArray();
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case string _: return v;
                case Array a when a.Rank == 1:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Element(a.GetValue(i), map, depth), i);
                    return na;
            }
            var t = v.GetType();
            // A struct field gets an unchanged copy of the struct, so Object references and lists
            // inside it still point at the original's, whereas Unity's serializer copies
            // serializable structs member by member and remaps their references into the clone.
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(Element(e, map, depth));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && depth < 10)
            {
                var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }

        static object Element(object e, Dictionary<Object, Object> map, int depth)
        {
            var c = Copy(e, map, depth);
            return c == Skip ? e : c;
        }
    }
}
