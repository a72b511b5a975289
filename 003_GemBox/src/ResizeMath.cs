/*
 * Resampling helpers: ComputeScale multiplies the resampler's value by the downscale ratio and
 * rounds up; the others pass ceil(center−radius) or truncated center+radius to MathHelper.aglr.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ResizeMath
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float ComputeScale<TResampler>(in TResampler resampler, int sourceSize, int destinationSize) where TResampler : struct, Brush2
	{
		float ratio = (float)sourceSize / (float)destinationSize;
		// Upscaling keeps ratio 1; 200→100 turns a value of 2 into 4.
		if (ratio < 1f)
		{
			ratio = 1f;
		}
		return MathF.Ceiling(resampler.__na7453c77406117703bbe6191() * ratio);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int ClampedSpan(float radius, float center, int min, int max)
	{
		return MathHelper.aglr((int)MathF.Ceiling(center - radius), min, max);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int ClampedEnd(float radius, float center, int min, int max)
	{
		return MathHelper.aglr((int)(center + radius), min, max);
	}
}
