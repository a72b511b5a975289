#nullable disable

using System;
using System.Numerics;

/// <summary>
/// Represents star shape.
/// </summary>
internal sealed class StarShape : ShapeGroup
{
    /// <param name="center">The center of the star to create.</param>
    /// <param name="points">The point count of the star to create.</param>
    /// <param name="outerRadius">The outer radius of the star to create.</param>
    /// <param name="innerRadius">The inner radius of the star to create.</param>
    /// <param name="angleOffset">The rotation angle of the star to create.</param>
    public StarShape(FloatPoint2 center, int points, float outerRadius, float innerRadius, float angleOffset) : base((PathGeometry2)GenerateStarPoints((Vector2)center, outerRadius, innerRadius, points, angleOffset))
    {
    }

    /// <param name="center">The center of the star to create.</param>
    /// <param name="points">The point count of the star to create.</param>
    /// <param name="outerRadius">The outer radius of the star to create.</param>
    /// <param name="innerRadius">The inner radius of the star to create.</param>
    public StarShape(FloatPoint2 center, int points, float outerRadius, float innerRadius) : this(center, points, outerRadius, innerRadius, 0f)
    {
    }

    /// <param name="centerX">The X coordinate of the star's center.</param>
    /// <param name="centerY">The Y coordinate of the star's center.</param>
    /// <param name="points">The point count of the star to create.</param>
    /// <param name="outerRadius">The outer radius of the star to create.</param>
    /// <param name="innerRadius">The inner radius of the star to create.</param>
    /// <param name="angleOffset">The rotation angle of the star to create.</param>
    public StarShape(float centerX, float centerY, int points, float outerRadius, float innerRadius, float angleOffset) : this(new FloatPoint2(centerX, centerY), points, outerRadius, innerRadius, angleOffset)
    {
    }

    /// <param name="centerX">The X coordinate of the star's center.</param>
    /// <param name="centerY">The Y coordinate of the star's center.</param>
    /// <param name="points">The point count of the star to create.</param>
    /// <param name="outerRadius">The outer radius of the star to create.</param>
    /// <param name="innerRadius">The inner radius of the star to create.</param>
    public StarShape(float centerX, float centerY, int points, float outerRadius, float innerRadius) : this(new FloatPoint2(centerX, centerY), points, outerRadius, innerRadius)
    {
    }

    /// <summary>
    /// Builds 2 times points vertices alternating inner and outer, starting inner because p begins
    /// as pOut and flips before use. Example: points 5 gives 10 vertices 36 degrees apart.
    /// </summary>
    private static Polygon GenerateStarPoints(Vector2 center, float outerRadius, float innerRadius, int points, float angleOffset)
    {
        // The Guard2 calls test the point count against 2 and each radius against 0.
        Guard2.RequireLessThanOrEqual(points, 2, ResourceStrings.ResolveString(1898440414));
        Guard2.RequireLessThanOrEqual(outerRadius, 0f, ResourceStrings.ResolveString(1898440403));
        Guard2.RequireLessThanOrEqual(innerRadius, 0f, ResourceStrings.ResolveString(1898440444));

        Vector2 pOut = new Vector2(x: 0, y: outerRadius);
        Vector2 pIn = new Vector2(x: 0, y: innerRadius);
        Vector2 p;

        int pointCount = points * 2;
        float angleDelta = (float)((2 * Math.PI) / pointCount);
        float angle = angleOffset;

        var result = new FloatPoint2[pointCount];
        p = pOut;

        for (int i = 0; i < pointCount; i++)
        {
            // Compares vectors by value, so with equal radii it never alternates and all vertices
            // use the same radius.
            p = p == pOut ? pIn : pOut;

            var x = Transform(p, angle);
            result[i] = (FloatPoint2)(x + center);

            angle += angleDelta;
        }

        return new Polygon(result);

        static Vector2 Transform(Vector2 v, float angle)
        {
            Vector2 v2 = Vector2.Transform(v, Matrix3x2.CreateRotation(angle));
            return v2;
        }
    }
}
