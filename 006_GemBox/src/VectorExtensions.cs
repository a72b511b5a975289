using System.Numerics;

using System;

internal static class VectorExtensions
{
    /// <summary>
    /// When the largest component difference is below 1 the tolerance is scaled by it, which turns
    /// the test into a relative one for small differences. A zero difference then yields a zero
    /// tolerance and returns false.
    /// </summary>
    public static bool NearlyEquals(this Coordinate first, Coordinate second, float tolerance)
    {
        Vector2 difference = Vector2.Abs((Vector2)(first - second));

        float largest = Math.Max(difference.X, difference.Y);
        if (largest < 1)
        {
            tolerance *= largest;
        }

        return difference.X < tolerance && difference.Y < tolerance;
    }

    public static bool NearlyEquals(this Vector2 first, Vector2 second, float tolerance)
    {
        Vector2 difference = Vector2.Abs(first - second);

        float largest = Math.Max(difference.X, difference.Y);
        if (largest < 1)
        {
            tolerance *= largest;
        }

        return difference.X < tolerance && difference.Y < tolerance;
    }
}
