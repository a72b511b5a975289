/*
 * Inlined wrappers over System.Numerics.Vector2 that pass their arguments straight through, plus
 * IsNearZero, which compares two points rather than testing a single vector.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class Vector2Helpers
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Distance(Vector2 value1, Vector2 value2)
    {
        return Vector2.Distance(value1, value2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float DistanceSquared(Vector2 value1, Vector2 value2)
    {
        return Vector2.DistanceSquared(value1, value2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Dot(Vector2 value1, Vector2 value2)
    {
        return Vector2.Dot(value1, value2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 Normalize(Vector2 value)
    {
        // As with Vector2.Normalize, a zero vector yields NaN components because its length is
        // zero.
        return Vector2.Normalize(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Length(Vector2 position)
    {
        return position.Length();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float LengthSquared(Vector2 position)
    {
        return position.LengthSquared();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 Lerp(Vector2 value1, Vector2 value2, float amount)
    {
        return Vector2.Lerp(value1, value2, amount);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetX(Vector2 position)
    {
        return position.X;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetY(Vector2 position)
    {
        return position.Y;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsNearZero(Vector2 value1, Vector2 value2)
    {
        // True when the squared distance is below 1.2e-12, that is when the points lie less than
        // about 1.1e-6 apart. For example, points 1e-6 apart give 1e-12 and pass, while points
        // 2e-6 apart give 4e-12 and do not.
        return DistanceSquared(value1, value2) < 12e-13f;
    }
}
