using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class GeometryUtils {
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Square(float value) {
		return value * value;
	}

	/// <summary>
	/// Returns the area of a polygon.<br/>
	/// Positive area implies a counter-clockwise polygon.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Area(Vector2Collection polygon) {
		float area = 0f;

		int count = polygon.Count;
		// Fewer than three points enclose no area, so zero is returned.
		if (count < 3)
			return area;

		// Starting from the last vertex closes the polygon, so the edge from the last point back
		// to the first is included in the sum.
		Vector2 previousPoint = polygon[count - 1];
		for (int i = 0; i < count; i++) {
			var point = polygon[i];
			// Shoelace term: for a unit square (0,0),(1,0),(1,1),(0,1) the terms sum to 2, and
			// halving gives area 1.
			area += (previousPoint.Y + point.Y) * (previousPoint.X - point.X);
			previousPoint = point;
		}

		return area * 0.5f;
	}

	/// <summary>
	/// Removes a consecutive duplicate points.
	/// </summary>
	public static Vector2Collection RemoveConsecutiveDuplicates(Vector2Collection points, bool closed) {
		int count = points.Count;
		var result = new Vector2Collection(count);

		// An empty input gives an empty result, which also keeps the read of points[0] in range.
		if (count == 0)
			return result;

		var lastPoint = points[0];
		result.Add(lastPoint);
		for (int i = 1; i < count; i++) {
			if (lastPoint != points[i]) {
				lastPoint = points[i];
				result.Add(lastPoint);
			}
		}

		// For a closed path a final point equal to the first would repeat the closing vertex, so
		// it is dropped.
		if (closed && lastPoint == result[0])
			result.RemoveAt(result.Count - 1);

		return result;
	}
	
	public static Vector2Collection CreateEllipse(Vector2 center, float radiusX, float radiusY, int pointCount) {
		// A non-positive X radius yields an empty collection, while a non-positive Y radius falls
		// back to a circle.
		if (radiusX <= 0f)
			return new Vector2Collection();
		if (radiusY <= 0f)
			radiusY = radiusX;
		// Use an equation for circumference of an ellipse to get the total number of points.
		if (pointCount <= 2)
			pointCount = (int) MathF.Ceiling(MathF.PI * MathF.Sqrt((radiusX + radiusY) * 0.5f));

		// Each step rotates by a fixed angle, so sine and cosine are computed once. With 8 points
		// the step is 45 degrees.
		float sin = MathF.Sin(2f * MathF.PI / pointCount), cos = MathF.Cos(2f * MathF.PI / pointCount);
		float xNew = cos, yNew = sin;

		var gEllipse = new Vector2Collection(pointCount) {
			new Vector2(center.X + radiusX, center.Y)
		};

		var tmp = new Vector2(radiusX, radiusY);
		for (int i = 1; i < pointCount; i++) {
			// The unit-circle point is scaled per axis by the radii, which turns the circle into
			// an ellipse.
			gEllipse.Add(center + tmp * new Vector2(xNew, yNew));
			// Apply Rotation.
			float xTemp = xNew * cos - yNew * sin;
			yNew = yNew * cos + xNew * sin;
			// The old X value is kept in xTemp because both new coordinates need the unrotated
			// pair.
			xNew = xTemp;
		}

		return gEllipse;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Dot(Vector2 left, Vector2 right) {
		return Vector2.Dot(left, right);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Cross(Vector2 left, Vector2 right) {
		// The sign convention here is the opposite of Orientation, so swapping the arguments flips
		// the sign.
		return left.Y * right.X - right.Y * left.X;
	}

	/// <summary>
	/// Cross product of vectors <paramref name="middle"/>-<paramref name="start"/> and <paramref name="end"/>-<paramref name="middle"/>,
	/// also called Orientation or Direction.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Orientation(Vector2 start, Vector2 middle, Vector2 end) {
		return (middle.X - start.X) * (end.Y - middle.Y) - (middle.Y - start.Y) * (end.X - middle.X);
	}

	/// <summary>
	/// Dot product of vectors <paramref name="middle"/>-<paramref name="start"/> and <paramref name="end"/>-<paramref name="middle"/>.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Dot(Vector2 start, Vector2 middle, Vector2 end) {
		return Vector2.Dot(middle - start, end - middle);
	}

	/// <summary>
	/// Returns whether the number is in interval [-0.000_01; 0.000_01].
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNearZero(float value) {
		return MathF.Abs(value) <= 1e-05f;
	}

	/// <summary>
	/// Squared perpendicular distance from point <paramref name="point" /> to infinite line formed by <paramref name="lineStart" /> and
	/// <paramref name="lineEnd" />.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float SquaredDistanceToLine(Vector2 point, Vector2 lineStart, Vector2 lineEnd) {
		var bb = point - lineStart;
		var cc = lineEnd - lineStart;
		// A degenerate line would divide by zero, so zero is returned instead.
		if (cc == Vector2.Zero)
			return 0f;
		// The squared cross product over the squared length gives the squared distance without a
		// square root. For example, point (0,2) against the line from (0,0) to (1,0) gives 4.
		return Square(Cross(cc, bb)) / Dot(cc, cc);
	}

	/// <summary>
	/// Line-line intersection test by determining the orientation of <paramref name="start2" /> and
	/// <paramref name="end2" /> WRT the line [<paramref name="start1" />; <paramref name="end1" />], and vice versa.<br />
	/// Allows touching vertices (collinear orientation).
	/// </summary>
	public static bool SegmentsIntersect(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2, bool allowTouching) {
		if (allowTouching) {
			float cabc = Orientation(start1, start2, end2), cabd = Orientation(end1, start2, end2);
			// Same side?
			if (cabc * cabd > 0f)
				return false;

			float cgdc = Orientation(start2, start1, end1), cgdd = Orientation(end2, start1, end1);
			// Same side?
			if (cgdc * cgdd > 0f)
				return false;

			// Colinear?
			return !(cabc == 0f && cabd == 0f && cgdc == 0f && cgdd == 0f);
		}

		// Strict inequalities mean that touching or collinear segments never count here.
		return Orientation(start1, start2, end2) * Orientation(end1, start2, end2) < 0f &&
		       Orientation(start2, start1, end1) * Orientation(end2, start1, end1) < 0f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool TryIntersectLines(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2, out Vector2 intersection) {
		var vab = end1 - start1;
		var vcd = end2 - start2;
		float judgeA = Cross(vab, vcd);
		// Parallel or degenerate lines have no single intersection point.
		if (judgeA == 0) {
			intersection = default;
			return false;
		}

		float jaA = Cross(start1, vab), jcA = Cross(start2, vcd);
		intersection = (vab * jcA - vcd * jaA) / judgeA;
		return intersection != new Vector2(float.MaxValue);
	}
	
	/// <summary>
	/// Line Segment Intersection P from Graphics Gem III:<br />
	/// <see href="http://www.realtimerendering.com/intersections.html#I3" />
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool TryIntersectSegmentLine(Vector2 segmentStart, Vector2 segmentEnd, Vector2 lineStart, Vector2 lineEnd, out Vector2 intersection) {
		var vab = segmentEnd - segmentStart;
		var vcd = lineEnd - lineStart;
		float judgeA = Cross(vab, vcd);
		if (judgeA == 0) {
			intersection = default;
			return false;
		}

		float fr = ((segmentStart.X - lineStart.X) * vcd.Y - (segmentStart.Y - lineStart.Y) * vcd.X) / judgeA;
		// The result is clamped to the segment endpoints, so a line that meets the segment's
		// extension still returns true with the nearer endpoint.
		if (fr <= 0f)
			intersection = segmentStart;
		else if (fr >= 1f)
			intersection = segmentEnd;
		else
			intersection = segmentStart + fr * vab;

		return true;
	}

	/// <summary>
	/// Closest point on segment [<paramref name="segmentStart" />, <paramref name="segmentEnd" />] from point <paramref name="point" />.
	/// </summary>
	public static Vector2 ClosestPointOnSegment(Vector2 point, Vector2 segmentStart, Vector2 segmentEnd) {
		if (segmentStart == segmentEnd)
			return segmentStart;

		var vbc = segmentEnd - segmentStart;
		var aa = (point - segmentStart) * vbc;
		// This is the projection parameter along the segment, clamped to [0,1] below. Projecting
		// (2,5) onto (0,0)-(4,0) gives 0.5, which is the point (2,0).
		float fr = (aa.X + aa.Y) / Dot(vbc, vbc);
		if (fr < 0f)
			fr = 0f;
		else if (fr > 1f)
			fr = 1f;

		return segmentStart + vbc * fr;
	}

	/// <summary>
	/// Reverses the order of vertices in the specified <paramref name="polygon"/>.
	/// </summary>
	public static Vector2Collection Reversed(Vector2Collection polygon) {
		// The input collection is reversed in place and returned, not copied.
		polygon.Reverse();
		return polygon;
	}
}
