/*
 * Approximate equality for Metrics and Vector2: both component differences must be below the
 * tolerance, which is first scaled by the larger difference when that lies strictly between 0 and
 * 1.
 */
using System;
using System.Numerics;

static class VectorExtensions
{
    public static bool IsNearVector(this Metrics a, Metrics b, float tolerance)
    {
        var delta = Vector2.Abs((Vector2)(a - b));
        var maxDiff = MathF.Max(delta.X, delta.Y);
        // E.g. delta (0.5, 0.2) with tolerance 0.6 scales it to 0.3, so 0.5 fails; an exact match
        // keeps the tolerance unchanged.
        if (maxDiff < 1f && maxDiff > 0f)
            tolerance *= maxDiff;

        return delta.X < tolerance && delta.Y < tolerance;
    }

    public static bool IsNear(this Vector2 a, Vector2 b, float tolerance)
    {
        var delta = Vector2.Abs(a - b);
        var maxDiff = MathF.Max(delta.X, delta.Y);
        if (maxDiff < 1f && maxDiff > 0f)
            tolerance *= maxDiff;

        return delta.X < tolerance && delta.Y < tolerance;
    }
}
