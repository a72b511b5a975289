/*
 * Builds a closed shape whose vertices are spaced evenly on a circle around a center. Every
 * constructor feeds CreatePolygon, which checks the arguments and computes the points.
 */
using System.Numerics;

internal sealed class RegularPolygonShape : ClosedShape
{
	public RegularPolygonShape(Point2F center, int sides, float radius, float startAngle) : base(CreatePolygon(center, radius, sides, startAngle)) { }

	public RegularPolygonShape(Point2F center, int sides, float radius) : this(center, sides, radius, 0) { }

	public RegularPolygonShape(float cx, float cy, int sides, float radius, float startAngle) : this(new Point2F(cx, cy), sides, radius, startAngle) { }

	public RegularPolygonShape(float cx, float cy, int sides, float radius) : this(new Point2F(cx, cy), sides, radius) { }

	private static Polygon CreatePolygon(Point2F center, float radius, int sides, float startAngle)
	{
		Guard.NotLess(sides, 2, StringTable.GetLabel(-535607712));
		Guard.NotLess(radius, 0f, StringTable.GetLabel(-535606881));

		Point2F start = new Point2F(0, radius);

		// The step is 2π/sides radians, the unit Matrix3x2.CreateRotation expects. With 4 sides
		// and a start angle of 0, the vertices come from rotating (0, r) by 0, π/2, π and 3π/2,
		// then shifting each by the center.
		float angleDelta = (float)(2 * System.Math.PI / sides);
		float angle = startAngle;

		Point2F[] points = new Point2F[sides];

		for (int i = 0; i < sides; i++)
		{
			Point2F rotated = Point2F.Transform(start, Matrix3x2.CreateRotation(angle));
			points[i] = rotated + center;
			angle += angleDelta;
		}

		return new Polygon(points);
	}
}
