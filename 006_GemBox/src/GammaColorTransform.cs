/*
 * Color transform driven by one component: it takes adwx, raises it to the exponent when one is
 * set, scales baseColor by it and passes the result to the inner transform. TransformGray puts the
 * gray input in all three components and reduces the output to a weighted luminance.
 */
using System;

internal sealed class GammaColorTransform : ColorMath
{
	private readonly ColorVector baseColor;
	private readonly double? exponent;
	private readonly ColorTransformBase innerTransform;

	public GammaColorTransform(ColorVector color1, ColorVector? color2, double? amplitude)
	{
		baseColor = color1;
		// An exponent of 1 is stored as null, so Pow is skipped.
		exponent = amplitude == 1 ? default : amplitude;
		innerTransform = ColorTransformBase.qbg(color1, color2);
	}

	public override ColorVector Transform(ColorVector color)
	{
		double r = color.adwx;

		if (exponent != null)
			r = Math.Pow(r, exponent.GetValueOrDefault());

		color = r * baseColor;

		return innerTransform.Transform(color);
	}

	public void TransformGray(Span<double> input, Span<double> output)
	{
		var rgbColor = Transform(new ColorVector(input[0], input[0], input[0]));
		output[0] = (rgbColor.adwx * 0.3) + (rgbColor.adwy * 0.59) + (rgbColor.adwz * 0.11);
	}
}
