using System.Numerics;

/// <summary>
/// Segment intersection with a 0.001 tolerance in both parameters, so touching endpoints count as
/// hits.
/// </summary>
internal static class LineIntersection
{
    public static bool IntersectSegments(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 ip)
    {
        float num = p2.X - p1.X;
        float num2 = p2.Y - p1.Y;
        float num3 = p4.X - p3.X;
        float num4 = p4.Y - p3.Y;
        // Cross product of the two directions; near zero means parallel or collinear, which
        // reports no intersection.
        float num5 = -num3 * num2 + num * num4;
        if (num5 > -0.001f && num5 < 0.001f)
        {
            return false;
        }
        float num6 = (-num2 * (p1.X - p3.X) + num * (p1.Y - p3.Y)) / num5;
        float num7 = (num3 * (p1.Y - p3.Y) - num4 * (p1.X - p3.X)) / num5;
        if (num6 > -0.001f && num6 < 1.001f && num7 > -0.001f && num7 < 1.001f)
        {
            // The point is interpolated along the first segment; ip is left unchanged when false
            // is returned.
            ip.X = p1.X + num7 * num;
            ip.Y = p1.Y + num7 * num2;
            return true;
        }
        return false;
    }
}
