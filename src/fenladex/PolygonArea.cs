/*
 * Provides geometry queries on a 2D polygon given as an ordered vertex list. The list is kept by
 * reference. Its queries are perimeter length, a cached bounding rectangle, and a point-in-polygon
 * test. It can also scatter random points over a triangulation supplied as index triples. Each
 * triangle is paired with its area for a WeightedRandom pick, and then a point is sampled inside
 * the chosen triangle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenladex
{
    public class PolygonArea
    {
        private struct Triangle
        {
            public Vector2 A, B, C;

            float area;
            public float Area
            {
                get
                {
                    // Heron's formula is computed once and cached. A zero area is treated as not
                    // yet computed, so degenerate triangles recompute it on every call. The Max(0,
                    // …) absorbs small negative rounding errors for very thin triangles.
                    if (area <= 0)
                    {
                        float l1 = Vector2.Distance(A, B);
                        float l2 = Vector2.Distance(B, C);
                        float l3 = Vector2.Distance(C, A);
                        float s = (l1 + l2 + l3)/2;

                        area = Mathf.Sqrt(Mathf.Max(0, s*(s - l1)*(s - l2)*(s - l3)));
                    }
                    return area;
                }
            }

            public Vector2 Center
            {
                get { return (A + B + C) * 0.33333f; }
            }

            /// <summary>
            /// http://stackoverflow.com/questions/4778147/sample-random-point-in-triangle
            /// </summary>
            public Vector2 RandomPointInside
            {
                // Lerps a random amount along AB, then moves from C toward that point by the
                // square root of a second random value. The square root spreads points evenly over
                // the area instead of bunching them near C.
                get
                {
                    var mid = Vector2.Lerp(A, B, Random.value);
                    var r2 = Random.value;
                    return (1 - Mathf.Sqrt(r2)) * C + Mathf.Sqrt(r2) * mid;
                }
            }
        }


        List<Vector2> verts;
        Rect boundsCache;
        bool boundsDirty = true;
        

        public PolygonArea (List<Vector2> contour)
        {
            // The caller's list is stored without copying, so later changes to it affect every
            // query.
            verts = contour;
        }


        public float GetBorderLength ()
        {
            // The modulo closes the loop from the last vertex back to the first. An empty list
            // returns 0.
            int count = verts.Count;

            float dist = 0f;

            for (int i = 0; i < count; i++)
            {
                var p0 = verts[i];
                var p1 = verts[(i + 1) % count];
                dist += Vector3.Distance(p0, p1);
            }

            return dist;
        }


        public IList<Vector2> EvenlyDistributePoints (int pointCount, int[] triIndices)
        {
            var triangles = new List<KeyValuePair<Triangle, float>>();

            float area = 0f;

            // triIndices must hold whole triples of valid indices into the vertex list. The area
            // total is summed but is not used afterwards.
            for (int i = 0; i < triIndices.Length; i += 3)
            {
                var tri = new Triangle();
                tri.A = verts[triIndices[i + 0]];
                tri.B = verts[triIndices[i + 1]];
                tri.C = verts[triIndices[i + 2]];

                area += tri.Area;

                triangles.Add(new KeyValuePair<Triangle, float>(tri, tri.Area));
            }

            var random = new WeightedRandom<Triangle>(triangles);

            var points = new List<Vector2>(pointCount);

            for (int i = 0; i < pointCount; i++)
            {
                var tri = random.GetRandom();
                points.Add(tri.RandomPointInside);
            }

            return points;
        }


        /// <summary>
        /// The bounds are computed on the first call and then reused. Nothing marks them dirty
        /// again, so vertices must not change after the first call. An empty vertex list throws at
        /// verts[0].
        /// </summary>
        public Rect GetBounds ()
        {
            if (!boundsDirty)
            {
                return boundsCache;
            }

            float xMin = verts[0].x;
            float xMax = verts[0].x;
            float yMin = verts[0].y;
            float yMax = verts[0].y;

            for (int i = 1; i < verts.Count; i++)
            {
                var v = verts[i];

                xMin = Mathf.Min(v.x, xMin);
                xMax = Mathf.Max(v.x, xMax);
                yMin = Mathf.Min(v.y, yMin);
                yMax = Mathf.Max(v.y, yMax);
            }

            boundsDirty = false;
            boundsCache = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
            return boundsCache;
        }


        public bool IsInside (Vector2 p)
        {
            var bounds = GetBounds();

            // A cheap rejection for points outside the bounding box, which runs before the
            // per-edge loop.
            if (p.x < bounds.xMin || p.x > bounds.xMax || p.y < bounds.yMin || p.y > bounds.yMax)
            {
                return false;
            }
            
            bool r = false;
            int j = verts.Count - 1;
            for (int i = 0; i < verts.Count; i++)
            {
                // An even-odd crossing test: edge j→i counts when it straddles p.y and crosses the
                // horizontal line to the right of p. The straddle check guarantees the divisor is
                // non-zero. For the square (0,0),(2,0),(2,2),(0,2) and p=(1,1), only the crossing
                // at x=2 lies to the right, which gives one toggle, so p is inside.
                if (verts[i].y > p.y != verts[j].y > p.y)
                {
                    if (p.x < (verts[j].x - verts[i].x) * (p.y - verts[i].y) / (verts[j].y - verts[i].y) + verts[i].x)
                        r = !r;
                }
                j = i;
            }
            return r;
        }
    }
}
