/*
 * Inlined wrappers over System.Numerics.Vector2 for distance, dot product, length, normalization,
 * interpolation and component access. AreNearlyEqual compares squared distance, which avoids a
 * square root; its threshold of 1.2E-12 corresponds to a distance of about 1.1E-6.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class Vector2Utils
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Distance(Vector2 vector1, Vector2 vector2)
	{
		return Vector2.Distance(vector1, vector2);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float DistanceSquared(Vector2 vector1, Vector2 vector2)
	{
		return Vector2.DistanceSquared(vector1, vector2);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Dot(Vector2 vector1, Vector2 vector2)
	{
		return Vector2.Dot(vector1, vector2);
	}

	/// <summary>
	/// A zero vector has length 0, so normalizing it gives NaN components.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 Normalize(Vector2 value)
	{
		return Vector2.Normalize(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Length(Vector2 v)
	{
		return v.Length();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float LengthSquared(Vector2 v)
	{
		return v.LengthSquared();
	}

	/// <summary>
	/// The amount is not clamped: 2 extrapolates past value2, and -1 extrapolates before value1.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 Lerp(Vector2 value1, Vector2 value2, float amount)
	{
		return Vector2.Lerp(value1, value2, amount);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float GetX(Vector2 v)
	{
		return v.X;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float GetY(Vector2 v)
	{
		return v.Y;
	}

	/// <summary>
	/// Worked case: (0,0) and (1E-6,0) have squared distance 1E-12, which is below the threshold,
	/// so they match; (2E-6,0) gives 4E-12 and does not.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool AreNearlyEqual(Vector2 a, Vector2 b)
	{
		return Vector2Utils.DistanceSquared(a, b) < 1.2E-12f;
	}
}
