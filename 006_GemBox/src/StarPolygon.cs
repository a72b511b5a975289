/*
 * Builds a star outline of alternating outer and inner points around a center. Every constructor
 * ends in CreateSegment, which passes the computed path to the polygon base.
 */
using System.Numerics;

internal sealed class StarPolygon : PolygonGeometry
{
	public StarPolygon(Coordinate center, int prongs, float innerRadius, float outerRadius, float angle)
		: base(CreateSegment(center, innerRadius, outerRadius, prongs, angle))
	{
	}

	public StarPolygon(Coordinate center, int prongs, float innerRadius, float outerRadius)
		: this(center, prongs, innerRadius, outerRadius, 0f)
	{
	}

	public StarPolygon(float x, float y, int prongs, float innerRadius, float outerRadius, float angle)
		: this(new Coordinate(x, y), prongs, innerRadius, outerRadius, angle)
	{
	}

	public StarPolygon(float x, float y, int prongs, float innerRadius, float outerRadius)
		: this(new Coordinate(x, y), prongs, innerRadius, outerRadius)
	{
	}

	/// <summary>
	/// Requires at least two prongs and radii of zero or more. Each point is a vertical vector of
	/// the current radius, rotated by a growing angle in radians and then shifted by center.
	/// </summary>
	private static LinearPath CreateSegment(Vector2 center, float innerRadius, float outerRadius, int prongs, float angle)
	{
		Guard.MustBeGreaterThanOrEqualTo(prongs, 2, ResourceStrings.GetString(-1865257282));
		Guard.MustBeGreaterThanOrEqualTo(innerRadius, 0f, ResourceStrings.GetString(-1865257311));
		Guard.MustBeGreaterThanOrEqualTo(outerRadius, 0f, ResourceStrings.GetString(-1865257328));
		Vector2 vector = new Vector2(0f, innerRadius);
		Vector2 vector2 = new Vector2(0f, outerRadius);
		// Five prongs give 10 points spaced 2π/10, or 36 degrees, starting at angle.
		int num = prongs * 2;
		float num2 = (float)(System.Math.PI * 2.0 / (double)num);
		float num3 = angle;
		Coordinate[] array = new Coordinate[num];
		Vector2 vector3 = vector;
		for (int i = 0; i < num; i++)
		{
			// The toggle runs before the first point, so point 0 uses the outer radius, and with
			// equal radii every point has the same length.
			if (vector3 == vector)
			{
				vector3 = vector2;
			}
			else
			{
				vector3 = vector;
			}
			Vector2 vector4 = Vector2.Transform(vector3, Matrix3x2.CreateRotation(num3));
			array[i] = (Coordinate)(vector4 + center);
			num3 += num2;
		}
		return new LinearPath(array);
	}
}
