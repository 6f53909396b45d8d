// Stand-in for UnityEngine's Physics and colliders: no collision response; a collider is queried as a sphere of
// radius 0.5 (scaled) about its pivot (Raycast, OverlapSphereNonAlloc), and Simulate steps every Rigidbody.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public const int AllLayers = -1;
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>One fixed step: every Rigidbody on an active scene object integrates and moves its transform.</summary>
        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);
        }

        /// <summary>Fills results with the colliders on the mask's layers whose sphere overlaps the given one; returns how many.</summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            int n = 0;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (n >= results.Length) break;
                if ((layerMask & (1 << c.gameObject.layer)) != 0
                    && (c.transform.position - position).magnitude <= radius + c.WorldRadius) results[n++] = c;
            }
            return n;
        }
    }

    /// <summary>Any collider: no geometry is read, it is the sphere of radius 0.5 (scaled) about its pivot.</summary>
    public abstract class Collider : Component
    {
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return 0.5f * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        /// <summary>Casts the ray against this collider's sphere; hit is the entry point (or the origin when it starts inside).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 c = transform.position, d = ray.direction, oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, d), q = oc.sqrMagnitude - r * r;
            if (d.sqrMagnitude == 0f || (q > 0f && b > 0f)) return false;
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            if (t > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t };
            return true;
        }
    }

    /// <summary>A unit box about its pivot (the sphere through its half extent).</summary>
    public class BoxCollider : Collider { }

    public class MeshCollider : Collider { }
}
