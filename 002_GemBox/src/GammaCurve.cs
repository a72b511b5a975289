/*
 * Converts between encoded and linear values with a curve that is linear near zero and a power
 * function above it. ToLinear reverses ToSrgb. For example, 0.01 encodes to 0.045, and 0.045
 * decodes back to 0.01.
 */
using System;
using System.Runtime.CompilerServices;
using static System.MathF;

internal static class GammaCurve
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float ToLinear(float value)
	{
		if (value >= 0.081f)
		{
			return Pow((value + 0.099f) / 1.099f, 2.2222223f);
		}
		return value / 4.5f;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float ToSrgb(float value)
	{
		if (value >= 0.018f)
		{
			return 1.099f * Pow(value, 0.45f) - 0.099f;
		}
		return 4.5f * value;
	}
}
