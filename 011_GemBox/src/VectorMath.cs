/*
 * Aggressively inlined wrappers over System.Numerics.Vector2 operations, plus a tolerance test for
 * nearly coincident points.
 */
using System.Numerics;

internal static class VectorMath
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float VectorDistance(Vector2 first, Vector2 second)
	{
		return Vector2.Distance(first, second);
	}

	/// <summary>
	/// Squared forms skip the square root and still order distances correctly.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float VectorDistanceSquared(Vector2 first, Vector2 second)
	{
		return Vector2.DistanceSquared(first, second);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float VectorDot(Vector2 first, Vector2 second)
	{
		return Vector2.Dot(first, second);
	}

	/// <summary>
	/// A zero vector has length 0, so the result has NaN components.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Vector2 VectorNormalize(Vector2 value)
	{
		return Vector2.Normalize(value);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float VectorLength(Vector2 v)
	{
		return v.Length();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float VectorLengthSquared(Vector2 value)
	{
		return value.LengthSquared();
	}

	/// <summary>
	/// amount is not clamped, so values outside 0 to 1 extrapolate past the two points.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Vector2 VectorLerp(Vector2 first, Vector2 second, float amount)
	{
		return Vector2.Lerp(first, second, amount);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float GetVectorX(Vector2 value)
	{
		return value.X;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float GetVectorY(Vector2 v)
	{
		return v.Y;
	}

	/// <summary>
	/// The squared threshold of 1.2E-12 means points closer than about 1.1E-6 count as equal; for
	/// example, points 1E-6 apart give 1E-12, which passes.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool AreNearlyEqual(Vector2 first, Vector2 second)
	{
		return VectorDistanceSquared(first, second) < 1.2E-12f;
	}
}
