/*
 * Builds a regular polygon as a ShapeGroup. The shorter overloads supply a zero start angle, or
 * build the center from x and y.
 */
using System;
using System.Numerics;

internal sealed class RegularPolygon : ShapeGroup
{
	public RegularPolygon(FloatPoint2 center, int sides, float radius, float angle)
		: base(CreatePolygon(center, radius, sides, angle))
	{
	}

	public RegularPolygon(FloatPoint2 center, int sides, float radius)
		: this(center, sides, radius, 0f)
	{
	}

	public RegularPolygon(float x, float y, int sides, float radius, float angle)
		: this(new FloatPoint2(x, y), sides, radius, angle)
	{
	}

	public RegularPolygon(float x, float y, int sides, float radius)
		: this(new FloatPoint2(x, y), sides, radius)
	{
	}

	/// <summary>
	/// Rotates (0, radius) by angle, angle + step, and so on, then offsets each point by center.
	/// With 4 sides, step is π/2, so a zero angle gives four points a quarter turn apart, starting
	/// at center + (0, radius).
	/// </summary>
	private static Polygon CreatePolygon(FloatPoint2 center, float radius, int sides, float angle)
	{
		Guard2.RequireLessThanOrEqual(sides, 2, ResourceStrings.ResolveString(1898438951));
		Guard2.RequireLessThanOrEqual(radius, 0f, ResourceStrings.ResolveString(1898438998));

		var start = new FloatPoint2(0f, radius);
		float step = (float)(Math.PI * 2 / sides);
		float currentAngle = angle;
		var points = new FloatPoint2[sides];

		for (int i = 0; i < sides; i++)
		{
			var rotated = FloatPoint2.Transform(start, Matrix3x2.CreateRotation(currentAngle));
			points[i] = rotated + center;
			currentAngle += step;
		}

		return new Polygon(points);
	}
}
