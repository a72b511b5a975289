/// <summary>
/// Makes a polyline's winding match a requested sign by reversing the points in place when the sign
/// of its signed area has the opposite sign.
/// </summary>
internal static class PolygonOrientation
{
    public static void EnsureOrientation(System.Span<FloatPoint2> points, int orientation)
    {
        // A zero area or an orientation of 0 makes the product 0, so nothing is reversed.
        if (GetOrientation((System.ReadOnlySpan<FloatPoint2>) points) * orientation < 0)
        {
            System.MemoryExtensions.Reverse<FloatPoint2>(points);
        }
    }

    private static int GetOrientation(System.ReadOnlySpan<FloatPoint2> points)
    {
        float area = 0f;
        // The closing edge from last to first is not added. For (0,0),(1,0),(1,1) the sum is 0 + 1
        // = 1, so the sign is +1.
        for (int i = 0; i < points.Length - 1; i++)
        {
            FloatPoint2 current = points[i];
            FloatPoint2 next = points[i + 1];
            area += (current.GetX() * next.GetY()) - (next.GetX() * current.GetY());
        }
        return System.Math.Sign(area);
    }
}
