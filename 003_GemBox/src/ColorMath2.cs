/*
 * Colour arithmetic helpers: relative luminance with the usual 0.2126/0.7152/0.0722 weights,
 * rounding conversions between 8-bit and 16-bit channels, bit-count helpers, and a 5x4 colour
 * matrix applied to single vectors or whole spans in place.
 */
using System.Numerics;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class ColorMath2
{
	private static readonly Vector4 LuminanceWeights = new Vector4(0.2126f, 0.7152f, 0.0722f, 0f); // https://en.wikipedia.org/wiki/Luminance_(relative)

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int LuminanceToIndex(ref Vector4 vi, int colorCount)
		=> (int)MathF.Round(Vector4.Dot(vi, LuminanceWeights) * (colorCount - 1));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte ToLuminance8(byte r, byte g, byte b)
		=> (byte)(r * 0.2126f + g * 0.7152f + b * 0.0722f + 0.5f);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ushort ToLuminance16(ushort r, ushort g, ushort b)
		=> (ushort)(r * 0.2126f + g * 0.7152f + b * 0.0722f + 0.5f);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ushort ToLuminance16(float r, float g, float b)
		=> (ushort)(r * 0.2126f + g * 0.7152f + b * 0.0722f + 0.5f);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte Narrow16To8(ushort value) // Normalize
		=> (byte)(((value * 255) + 32895) >> 16);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ushort Widen8To16(byte value) // Expand
		=> (ushort)(value * 257);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int CeilLog2(int count) => Math.Max(1, (int)Math.Ceiling(Math.Log(count, 2)));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int PowerOfTwo(int shift) => 1 << shift;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void TransformColor(ref Vector4 vi, ref ColorMatrix2 m)
	{
		// https://en.wikipedia.org/wiki/Matrix_multiplication_algorithm
		float x = vi.X,
			y = vi.Y,
			z = vi.Z,
			w = vi.W;

		// The vector is a row multiplied by the 4x4 part, and the fifth row M51..M54 is added as a
		// constant offset; the originals are copied into locals first because vi is overwritten in
		// place.
		vi.X = x * m.M11 + y * m.M21 + z * m.M31 + w * m.M41 + m.M51;
		vi.Y = x * m.M12 + y * m.M22 + z * m.M32 + w * m.M42 + m.M52;
		vi.Z = x * m.M13 + y * m.M23 + z * m.M33 + w * m.M43 + m.M53;
		vi.W = x * m.M14 + y * m.M24 + z * m.M34 + w * m.M44 + m.M54;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void TransformColors(Span<Vector4> vert, ref ColorMatrix2 m)
	{
		ref Vector4 v = ref MemoryMarshal.GetReference(vert); // Optimization: Removing bounds checks in loop.
		for (int i = 0; i < vert.Length; i++)
		{
			TransformColor(ref Unsafe.Add(ref v, i), ref m);
		}
	}
}
