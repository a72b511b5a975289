using System;
using System.Numerics;

internal static class VectorExtensions
{
    /// <summary>
    /// When the largest difference is above 0 and below 1, tolerance is scaled by it, making the test stricter.
    /// For a largest difference of 0.5 and tolerance 0.1, both components must be below 0.05.
    /// </summary>
    public static bool IsNear(this FloatPoint2 first, FloatPoint2 second, float tolerance)
    {
        Vector2 difference = Vector2.Abs((Vector2)(first - second));
        float largest = MathF.Max(difference.X, difference.Y);
        if (largest < 1f && largest > 0f)
        {
            tolerance *= largest;
        }
        return difference.X < tolerance && difference.Y < tolerance;
    }

    public static bool IsNear(this Vector2 first, Vector2 second, float tolerance)
    {
        Vector2 difference = Vector2.Abs(first - second);
        float largest = MathF.Max(difference.X, difference.Y);
        if (largest < 1f && largest > 0f)
        {
            tolerance *= largest;
        }
        return difference.X < tolerance && difference.Y < tolerance;
    }
}
