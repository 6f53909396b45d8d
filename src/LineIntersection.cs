/*
 * The crossing point of two lines (each given by two points), shared by DirectionIndicators and
 * WorldAlignedGui to pin their markers to the screen edge. For parallel lines result is left as
 * it was.
 */
using UnityEngine;

public static class LineIntersection {
	public static void Point(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, ref Vector2 result) {
		Vector2 a = a2 - a1;
		Vector2 b = b2 - b1;
		float cross = a.x * b.y - a.y * b.x;
		if (Mathf.Abs(cross) < 1e-6f) {
			return;
		}
		Vector2 toB = b1 - a1;
		float t = (toB.x * b.y - toB.y * b.x) / cross;
		result = a1 + a * t;
	}
}

public partial class DirectionIndicators {
	static void LineIntersectionPoint(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, ref Vector2 result) {
		LineIntersection.Point(a1, a2, b1, b2, ref result);
	}
}

public partial class WorldAlignedGui {
	static void LineIntersectionPoint(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, ref Vector2 result) {
		LineIntersection.Point(a1, a2, b1, b2, ref result);
	}
}
