/*
 * Supplies fixed answers: never disabled and a default index of zero. The two offset methods leave
 * the pixel span and the quantization tables passed by reference unchanged.
 */
using System;

internal static class DefaultValues
{
	public static bool IsDisabled()
	{
		return false;
	}

	public static int GetDefaultIndex()
	{
		return 0;
	}

	public static void ApplyOffsets(ReadOnlySpan<Rgb24> pixels, ref QuantTable first, ref QuantTable second, ref QuantTable third)
	{
	}

	public static void ApplyOffsetsWithCount(ReadOnlySpan<Rgb24> pixels, ref QuantTable first, ref QuantTable second, ref QuantTable third, ref QuantTable fourth, int count)
	{
	}
}
