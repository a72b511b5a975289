/*
 * Puts a polygon's points in place into the winding order asked for, reversing the span when the
 * sign of the summed cross products disagrees with the direction.
 */
using System;

internal static class PolygonWinding
{
	public static void OrientPolygon(Span<Metrics> points, int direction)
	{
		// A zero area sign, as with fewer than two points, never causes a reversal.
		if ( GetWindingSign(points) * direction < 0 )
			points.Reverse();
	}

	private static int GetWindingSign(ReadOnlySpan<Metrics> points)
	{
		float area = 0f;
		for ( int i = 0; i < points.Length - 1; i++ )
		{
			Metrics current = points[i];
			Metrics next = points[i + 1];
			area += current.GetX() * next.GetY() - next.GetX() * current.GetY();
		}
		return Math.Sign(area);
	}
}
