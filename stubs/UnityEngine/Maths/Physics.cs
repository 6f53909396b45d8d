// Stand-in for UnityEngine's Physics and colliders: no collision response; a collider is queried as a sphere of
// its size (Raycast, OverlapSphereNonAlloc), and Simulate steps every Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>One fixed step: every Rigidbody on an active scene object integrates and moves its transform.</summary>
        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Step(dt);
        }

        /// <summary>Fills results with the enabled colliders on the mask's layers whose sphere overlaps the given one; returns how many.</summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            int n = 0;
            foreach (var c in ActiveColliders(layerMask))
            {
                if (n >= results.Length) break;
                if ((c.WorldCenter - position).magnitude <= radius + c.WorldRadius) results[n++] = c;
            }
            return n;
        }

        internal static IEnumerable<Collider> ActiveColliders(int layerMask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    yield return c;
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        internal Vector3 WorldCenter => transform.TransformPoint(LocalCenter);
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return LocalRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        protected abstract Vector3 LocalCenter { get; }
        protected abstract float LocalRadius { get; }

        /// <summary>Casts the ray against this collider's sphere; hit is the entry point (or the origin when it starts inside).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 c = WorldCenter, d = ray.direction, oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, d), q = oc.sqrMagnitude - r * r;
            if (d.sqrMagnitude == 0f || (q > 0f && b > 0f)) return false;
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            if (t > maxDistance) return false;
            Vector3 p = ray.GetPoint(t);
            hitInfo = new RaycastHit { point = p, distance = t, normal = (p - c).normalized, collider = this };
            return true;
        }
    }

    /// <summary>A box, queried as the sphere through its largest half extent.</summary>
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        protected override Vector3 LocalCenter => m_Center;
        protected override float LocalRadius => Math.Max(m_Size.x, Math.Max(m_Size.y, m_Size.z)) / 2f;
    }

    /// <summary>A mesh collider, queried as a sphere of radius 0.5 (scaled) about its pivot: no geometry is read here.</summary>
    public class MeshCollider : Collider
    {
        protected override Vector3 LocalCenter => Vector3.zero;
        protected override float LocalRadius => 0.5f;
    }
}
