/*
 * Computes the integer box that encloses a list of pixel points. It tracks the smallest and
 * largest X and Y seen, then passes the four extremes to BoundingBox3.amfo.
 */
using System.Collections.Generic;

internal static class BoundsExtensions
{
    public static BoundingBox3 GetBounds(this IReadOnlyList<PixelPoint> quadPoints)
    {
        // Each bound starts at the opposite extreme so the first point sets all four; an empty
        // list passes int.MaxValue and int.MinValue through unchanged.
        var minX = int.MaxValue;
        var maxX = int.MinValue;
        var minY = int.MaxValue;
        var maxY = int.MinValue;

        foreach (PixelPoint point in quadPoints)
        {
            if (minX > point.GetPixelX())
            {
                minX = point.GetPixelX();
            }

            if (maxX < point.GetPixelX())
            {
                maxX = point.GetPixelX();
            }

            if (minY > point.GetPixelY())
            {
                minY = point.GetPixelY();
            }

            if (maxY < point.GetPixelY())
            {
                maxY = point.GetPixelY();
            }
        }

        return BoundingBox3.amfo(minX, minY, maxX, maxY);
    }
}
