/*
 * Tests whether two line segments cross and, when they do, gives the crossing point. For example,
 * (0,0)-(2,0) and (1,-1)-(1,1) give cross 4, s = t = 0.5, and the point (1,0).
 */
using System.Numerics;

internal static class LineIntersection
{
    public static bool IntersectSegments(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 ip)
    {
        float dx1 = p2.X - p1.X;
        float dy1 = p2.Y - p1.Y;
        float dx2 = p4.X - p3.X;
        float dy2 = p4.Y - p3.Y;
        float cross = -dx2 * dy1 + dx1 * dy2;
        // A cross product within 0.001 of zero counts as parallel or degenerate and returns false.
        if (cross > -0.001f && cross < 0.001f)
        {
            return false;
        }
        float s = (-dy1 * (p1.X - p3.X) + dx1 * (p1.Y - p3.Y)) / cross;
        float t = (dx2 * (p1.Y - p3.Y) - dy2 * (p1.X - p3.X)) / cross;
        // Both parameters may reach 0.001 past either end, so near-endpoint hits count. ip is
        // written only on success, using t along the first segment.
        if (s > -0.001f && s < 1.001f && t > -0.001f && t < 1.001f)
        {
            ip.X = p1.X + t * dx1;
            ip.Y = p1.Y + t * dy1;
            return true;
        }
        return false;
    }
}
