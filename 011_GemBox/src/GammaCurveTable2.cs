/*
 * Builds a table of steps + 1 integers sampling a curve over 0..1, scaled by scale and shifted
 * down by bias. Indexes up to threshold * steps use a straight line; later ones use gain *
 * x^exponent - offset, each rounded half-up.
 */
using System;
using System.Text;

internal sealed class GammaCurveTable2 : IntArrayBase
{
	protected internal GammaCurveTable2(int steps, int scale, double threshold, double linearSlope, double gain, double exponent, double offset) : base(steps + 1, scale)
	{
		double stepSize = 1.0 / (double)steps;
		// With steps 4 and threshold 0.5 this is 2, so indexes 0..2 are linear and 3..4 use the
		// power curve.
		int linearEnd = (int)Math.Floor(threshold * (double)steps);
		linearSlope *= (double)scale;
		// For scale 255 the bias is 128, so stored values lie roughly from -128 up to 127.
		int bias = (scale + 1) / 2;
		int index = 0;
		while (index <= linearEnd)
		{
			// Adding 0.5 before Floor rounds half-up; with slope 1, scale 255 and steps 4, index 1
			// gives floor(64.25) - 128 = -64.
			this.values[index] = (int)(Math.Floor(linearSlope * ((double)index * stepSize) + 0.5) - (double)bias);
			index++;
		}
		gain *= (double)scale;
		offset *= (double)scale;
		while (index <= steps)
		{
			this.values[index] = (int)(Math.Floor(gain * Math.Pow((double)index * stepSize, exponent) - offset + 0.5) - (double)bias);
			index++;
		}
	}

	public static GammaCurveTable2 Create(int steps, int scale, double threshold, double linearSlope, double gain, double exponent, double offset)
	{
		return new GammaCurveTable2(steps, scale, threshold, linearSlope, gain, exponent, offset);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder("[");
		return stringBuilder.Append(']').ToString();
	}
}
