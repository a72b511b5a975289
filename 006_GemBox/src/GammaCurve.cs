/*
 * Converts between gamma-encoded and linear values with a piecewise curve: a linear segment below
 * a small threshold and a power function above it. For example, LinearToSrgb(0.01) returns 0.045.
 */
using System;
using System.Runtime.CompilerServices;

internal static class GammaCurve
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float SrgbToLinear(float value)
	{
		if (value < 0.081f)
			return value / 4.5f;

		return MathF.Pow((value + 0.099f) / 1.099f, 2.2222223f);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float LinearToSrgb(float value)
	{
		if (value < 0.018f)
			return 4.5f * value;

		return 1.099f * MathF.Pow(value, 0.45f) - 0.099f;
	}
}
