/*
 * Averages colour samples, weighting each sample's colour by its alpha times a caller-given
 * weight, so transparent samples add coverage but no colour. Accumulate adds a sample into a
 * ColorSum, and ToColor turns the totals into a Pixel.
 */
using System.Runtime.CompilerServices;

internal static class AverageColorHelper
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Accumulate(ref ColorSum sum, float red, float green, float blue, float alpha, float weight)
	{
		var weightedAlpha = alpha * weight;
		sum.redSum += red * weightedAlpha;
		sum.greenSum += green * weightedAlpha;
		sum.blueSum += blue * weightedAlpha;
		sum.alphaSum += weightedAlpha;
		sum.weightSum += weight;
	}

	internal static Pixel ToColor(ref ColorSum sum)
	{
		if (sum.weightSum == 0 || sum.alphaSum <= 0)
			return new Pixel(0, 0, 0, 0);

		// The colour is divided by total alpha, which undoes the weighting; alpha itself is the
		// weighted sum divided by weightSum.
		return new Pixel(ClampToByte(sum.redSum / sum.alphaSum), ClampToByte(sum.greenSum / sum.alphaSum), ClampToByte(sum.blueSum / sum.alphaSum), ClampToByte(sum.alphaSum / sum.weightSum));
	}

	static byte ClampToByte(float value)
	{
		// Adding 0.5 before the truncating cast rounds to nearest, so 127.5 becomes 128; results
		// outside 0–255 are clamped.
		value += 0.5f;

		if (value < 0f)
			return 0;

		if (value > 255f)
			return 255;

		return (byte) value;
	}

	internal struct ColorSum
	{
		internal float redSum, greenSum, blueSum, alphaSum, weightSum;
	}
}
