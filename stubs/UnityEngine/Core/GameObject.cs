// Stand-in for UnityEngine.GameObject: components, activity (self and in hierarchy), tag, layer,
// AddComponent honouring [RequireComponent], the GetComponent family, FindGameObjectWithTag.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeH = true, asleep, keep, templateRoot, dead;
        bool selfActive = true;
        Transform trans;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.objects.Add(this);
            if (Host.deferDepth > 0) { asleep = true; Host.deferred.Add(this); }
            trans = (Transform)Attach(typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => trans;
        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException when the tag is not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => activeH;
        internal bool isTemplate { get { var t = trans; while (t.parent != null) t = t.parent; return t.gameObject.templateRoot; } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            trans.RefreshActive(true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (type == typeof(Transform)) return trans;
            if (type == typeof(RectTransform)) return GetComponent(type) ?? trans.ToRect();
            var c = Attach(type);
            Host.Sync(c);
            return c;
        }

        /// <summary>Creates a component of the type on this object without waking it.</summary>
        internal Component Attach(Type type)
        {
            Component.owner = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { Component.owner = null; }
            c.go = this;
            components.Add(c);
            return c;
        }

        internal void SetTransform(Transform t) { components[0] = t; trans = t; }

        /// <summary>
        /// Internal here, while Unity's GetComponent(Type) is public.
        /// </summary>
        internal Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        // Unity's rule: the InChildren / InParent forms without includeInactive see only active objects.
        public T GetComponentInChildren<T>()
        {
            if (!activeH) return default;
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var child in trans.children)
            {
                t = child.gameObject.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var l = new List<T>();
            CollectInChildren(l);
            return l.ToArray();
        }

        void CollectInChildren<T>(List<T> l)
        {
            if (!activeH) return;
            foreach (var c in components) if (c is T t) l.Add(t);
            foreach (var child in trans.children) child.gameObject.CollectInChildren(l);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = trans; t != null; t = t.parent)
            {
                if (!t.gameObject.activeH) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Host.objects)
                if (!go.destroyed && go.activeH && go.tag == tag && !go.isTemplate) return go;
            return null;
        }
    }
}
