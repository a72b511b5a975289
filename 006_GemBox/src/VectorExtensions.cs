using System.Numerics;

using System;

internal static class VectorExtensions
{
    /// <summary>
    /// When the largest component difference is above 0 and below 1 the tolerance is scaled by it,
    /// which turns the test into a relative one for small differences. A zero difference keeps the
    /// tolerance.
    /// </summary>
    public static bool NearlyEquals(this Coordinate first, Coordinate second, float tolerance)
    {
        Vector2 difference = Vector2.Abs((Vector2)(first - second));

        float largest = Math.Max(difference.X, difference.Y);
        if (largest < 1 && largest > 0)
        {
            tolerance *= largest;
        }

        return difference.X < tolerance && difference.Y < tolerance;
    }

    public static bool NearlyEquals(this Vector2 first, Vector2 second, float tolerance)
    {
        Vector2 difference = Vector2.Abs(first - second);

        float largest = Math.Max(difference.X, difference.Y);
        if (largest < 1 && largest > 0)
        {
            tolerance *= largest;
        }

        return difference.X < tolerance && difference.Y < tolerance;
    }
}
