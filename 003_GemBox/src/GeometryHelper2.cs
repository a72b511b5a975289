/*
 * Tests whether two line segments cross, using a 0.001 tolerance: near-parallel pairs are
 * rejected, and crossings just past an endpoint still count. The point is written to intersection
 * only when the method returns true.
 */
using System.Numerics;
using System.Runtime.Versioning;

#nullable enable

internal static class GeometryHelper2
{
	public static bool TryIntersectSegments(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2, ref Vector2 intersection)
	{
		float deltaX1 = end1.X - start1.X;
		float deltaY1 = end1.Y - start1.Y;
		float deltaX2 = end2.X - start2.X;
		float deltaY2 = end2.Y - start2.Y;
		float denominator = 0f - deltaX2 * deltaY1 + deltaX1 * deltaY2;
		if (denominator > -0.001f && denominator < 0.001f)
		{
			return false;
		}
		float s = (0f - deltaY1) * (start1.X - start2.X) + deltaX1 * (start1.Y - start2.Y);
		s /= denominator;
		float t = deltaX2 * (start1.Y - start2.Y) - deltaY2 * (start1.X - start2.X);
		t /= denominator;
		// For example, (0,0)-(2,0) against (1,-1)-(1,1) gives denominator 4, s = t = 0.5 and the
		// point (1,0).
		if (s > -0.001f && s < 1.001f && t > -0.001f && t < 1.001f)
		{
			intersection.X = start1.X + t * deltaX1;
			intersection.Y = start1.Y + t * deltaY1;
			return true;
		}
		return false;
	}
}
