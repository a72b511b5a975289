/*
 * Provides thin wrappers over System.Numerics.Vector2, each marked for aggressive inlining, plus a
 * tolerance-based equality test.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Normalized on a zero vector divides by a zero length and yields NaN components. Interpolate does
/// not clamp fraction, so values outside 0 to 1 extrapolate past a or b.
/// </summary>
internal static class Vector2Helpers
{
	// Distance
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Distance(Vector2 a, Vector2 b) => Vector2.Distance(a, b);

	// DistanceSquared
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float DistanceSquared(Vector2 a, Vector2 b) => Vector2.DistanceSquared(a, b);

	// Dot
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Dot(Vector2 a, Vector2 b) => Vector2.Dot(a, b);

	// Normalize
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 Normalized(Vector2 a) => Vector2.Normalize(a);

	// Length
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Length(Vector2 a) => a.Length();

	// LengthSquared
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float LengthSquared(Vector2 a) => a.LengthSquared();

	// Lerp
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 Interpolate(Vector2 a, Vector2 b, float fraction) => Vector2.Lerp(a, b, fraction);

	// X
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float GetX(Vector2 a) => a.X;

	// Y
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float GetY(Vector2 a) => a.Y;

	/// <summary>
	/// Comparing the squared distance avoids a square root. The threshold 1.2e-12 matches a
	/// distance of about 1.1e-6, so points closer than that count as equal.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNearlyEqual(Vector2 a, Vector2 b) => DistanceSquared(a, b) < 1.2e-12f;
}
