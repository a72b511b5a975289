/*
 * Per-pixel color helpers that do three jobs. They weight RGB into a single luma value, they scale
 * between 8-bit and 16-bit channels, and they apply a 4x4 matrix plus an offset row to Vector4
 * pixels, either one at a time or across a span.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class ColorMath
{
	/// <summary>
	/// The W weight is 0, so alpha never affects luma. The three weights sum to 1, so full white
	/// maps to the top of the range.
	/// </summary>
	static readonly Vector4 LumaWeights = new Vector4(0.2126f, 0.7152f, 0.0722f, 0);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int LumaIndex(ref Vector4 a, int b) => (int)MathF.Round(Vector4.Dot(a, LumaWeights) * (b - 1));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte LumaByte(byte a, byte b, byte c) => (byte)(a * 0.2126f + b * 0.7152f + c * 0.0722f + 0.5f);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ushort LumaUShort(ushort a, ushort b, ushort c) => (ushort)(a * 0.2126f + b * 0.7152f + c * 0.0722f + 0.5f);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ushort LumaUShort(float a, float b, float c) => (ushort)(a * 0.2126f + b * 0.7152f + c * 0.0722f + 0.5f);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte UShortToByte(ushort a) => (byte)(((a * 255) + 32895) >> 16);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ushort ByteToUShort(byte a) => (ushort)(a * 257);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int BitsNeeded(int a) => Math.Max(1, (int)Math.Ceiling(Math.Log(a, 2)));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int PowerOfTwo(int a) => 1 << a;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void TransformPixel(
		ref Vector4 a,
		ref AffineMatrix b)
	{
		// The components are copied first because a is overwritten in place, and each output row
		// must read the original values.
		var x = a.X;
		var y = a.Y;
		var z = a.Z;
		var w = a.W;

		a.X = x * b.vts +
			y * b.vtw +
			z * b.vua +
			w * b.vue +
			b.vui;
		a.Y = x * b.vtt +
			y * b.vtx +
			z * b.vub +
			w * b.vuf +
			b.vuj;
		a.Z = x * b.vtu +
			y * b.vty +
			z * b.vuc +
			w * b.vug +
			b.vuk;
		a.W = x * b.vtv +
			y * b.vtz +
			z * b.vud +
			w * b.vuh +
			b.vul;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void TransformPixels(
		Span<Vector4> a,
		ref AffineMatrix b)
	{
		var length = a.Length;
		ref var vec = ref MemoryMarshal.GetReference(a);

		// JIT will remove bounds checks when vec is accessed
		// using this for loop and Unsafe.Add.
		for (var i = 0; i < length; i++)
			TransformPixel(ref Unsafe.Add(ref vec, i), ref b);
	}
}
