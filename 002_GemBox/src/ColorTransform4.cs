/*
 * Converts a color with the XyzToLinearRgb matrix, encodes each channel with the sRGB transfer
 * curve and then applies anvc. Create returns CustomColorSpace2 when a source white point is
 * given, ScaledTransform for a white point other than D65, and otherwise the shared Default.
 */
using System;
using System.Runtime.CompilerServices;

internal class ColorTransform4 : ColorFilter
{
	protected ColorTransform4()
	{
	}

	public static readonly ColorTransform4 Default = new ColorTransform4();

	protected static readonly RgbColor2 D65WhitePoint = new RgbColor2(0.95047, 1.0, 1.08883);

	private static readonly Matrix3x3 XyzToLinearRgb = new Matrix3x3(new double[]
	{
		3.2406255,
		-1.537208,
		-0.4986286,
		-0.9689307,
		1.8757561,
		0.0415175,
		0.0557101,
		-0.2040211,
		1.0569959
	});

	public static ColorTransform4 Create(RgbColor2 whitePoint, RgbColor2? sourceWhitePoint)
	{
		if (sourceWhitePoint.HasValue)
		{
			return new CustomColorSpace2(whitePoint, sourceWhitePoint.GetValueOrDefault());
		}

		if (whitePoint != D65WhitePoint)
		{
			return new ScaledTransform(whitePoint);
		}

		return Default;
	}

	public override RgbColor2 Adapt(RgbColor2 color)
	{
		color = XyzToLinearRgb * color;
		color = new RgbColor2(ApplyGamma(color.anux), ApplyGamma(color.anuy), ApplyGamma(color.anuz));
		color.anvc();
		return color;
	}

	/// <summary>
	/// Uses the linear segment at or below 0.0031308 and 1.055 * v^(1/2.4) - 0.055 above it; for
	/// example, 0.001 maps to 0.01292.
	/// </summary>
	private static double ApplyGamma(double value)
	{
		if (value <= 0.0031308)
		{
			return 12.92 * value;
		}

		return 1.055 * Math.Pow(value, 0.4166666666666667) - 0.055;
	}
}
