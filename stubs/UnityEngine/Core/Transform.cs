// Stand-in for UnityEngine.Transform and RectTransform: a real parent/child hierarchy with local position,
// rotation and scale; world values are composed through the parents. No rendering or layout.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        protected Transform() { }

        /// <summary>
        /// This is read-only in this stub. In Unity, setting parent reparents the object the way
        /// SetParent(value, true) does; here, public reparenting goes through the two-argument
        /// SetParent.
        /// </summary>
        public Transform parent => parentT;
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// An out-of-range index throws the list's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException saying the Transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right => rotation * Vector3.right;

        static Vector3 Div(Vector3 v, Vector3 s) => new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lp + lr * Vector3.Scale(ls, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentT == null ? p : parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var w = parentT == null ? v : parentT.InverseTransformVector(v);
            return Div(Quaternion.Inverse(lr) * w, ls);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is object && p.destroyed) p = null;
            for (var a = p; a != null; a = a.parentT) if (a == this) { Debug.LogError("Cannot make " + name + " a child of itself or of its descendant"); return; }
            Vector3 wp = position, sc = lossyScale; Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; ls = p == null ? sc : Div(sc, p.lossyScale); }
            RefreshActive(false);
        }

        /// <summary>Recomputes activeInHierarchy below here and runs the messages that follow from it.</summary>
        internal void RefreshActive(bool onlyIfChanged)
        {
            bool a = go.activeSelf && (parentT == null || parentT.go.activeH);
            if (onlyIfChanged && a == go.activeH) return;
            go.activeH = a;
            foreach (var c in go.components.ToArray()) Host.Sync(c);
            foreach (var ch in children.ToArray()) ch.RefreshActive(onlyIfChanged);
        }

        /// <summary>Replaces this plain Transform with a RectTransform in place (Unity does it when a UI component is added).</summary>
        internal RectTransform ToRect()
        {
            var r = (RectTransform)go.Attach(typeof(RectTransform));
            go.components.RemoveAt(go.components.Count - 1);
            go.SetTransform(r);
            r.lp = lp; r.lr = lr; r.ls = ls; r.parentT = parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            r.children.AddRange(children);
            foreach (var c in children) c.parentT = r;
            children.Clear(); parentT = null; destroyed = true;
            return r;
        }

        internal void CopyLocal(Transform from) { lp = from.lp; lr = from.lr; ls = from.ls; }
        internal void Detach() { parentT?.children.Remove(this); parentT = null; }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 size, anchored;

        RectTransform() { }

        /// <summary>
        /// Here sizeDelta is the full rectangle size, with no anchors and the pivot fixed at the
        /// centre, so rect, offsetMin and offsetMax come from it alone. In Unity, stretched anchors
        /// add a share of the parent's size to sizeDelta, and a different pivot shifts the
        /// rectangle.
        /// </summary>
        public Vector2 sizeDelta { get => size; set => size = value; }

        /// <summary>The rectangle around the pivot (centre); a root Canvas spans the screen.</summary>
        public Rect rect
        {
            get
            {
                var s = size;
                if (go.GetComponent<Canvas>() != null && (parent == null || parent.GetComponentInParent<Canvas>() == null))
                    s = new Vector2(Screen.width, Screen.height);
                return new Rect(-s.x / 2, -s.y / 2, s.x, s.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchored - size / 2;
            set { var max = offsetMax; size = max - value; anchored = (max + value) / 2; }
        }
        public Vector2 offsetMax
        {
            get => anchored + size / 2;
            set { var min = offsetMin; size = value - min; anchored = (value + min) / 2; }
        }

        internal void CopyRect(RectTransform from) { size = from.size; anchored = from.anchored; }
    }
}
