/*
 * Forwards distance, dot product, length, normalization, interpolation and component reads to
 * System.Numerics.Vector2. Each wrapper asks the JIT for aggressive inlining, and AreNearlyEqual
 * adds a tolerance check built on DistanceSquared.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class Vector2Helpers
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Distance(Vector2 first, Vector2 second)
	{
		return Vector2.Distance(first, second);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float DistanceSquared(Vector2 first, Vector2 second)
	{
		return Vector2.DistanceSquared(first, second);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Dot(Vector2 first, Vector2 second)
	{
		return Vector2.Dot(first, second);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 Normalize(Vector2 vector)
	{
		return Vector2.Normalize(vector);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Length(Vector2 vector)
	{
		return vector.Length();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float LengthSquared(Vector2 vector)
	{
		return vector.LengthSquared();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 Lerp(Vector2 first, Vector2 second, float amount)
	{
		// Vector2.Lerp does not clamp amount: 0 yields first, 1 yields second, and 2 extrapolates
		// past second.
		return Vector2.Lerp(first, second, amount);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float GetX(Vector2 vector)
	{
		return vector.X;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float GetY(Vector2 vector)
	{
		return vector.Y;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool AreNearlyEqual(Vector2 first, Vector2 second)
	{
		// Comparing squared distance avoids a square root. The threshold matches a distance of
		// about 1.1E-6, so points 1E-6 apart give 1E-12 and count as equal.
		return DistanceSquared(first, second) < 1.2E-12f;
	}
}
