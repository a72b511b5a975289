/*
 * Converts a CIELAB color, stored as X = L*, Y = a*, Z = b*, to XYZ scaled by the white point. It
 * then passes the result through a ColorTransform4 built from the white and black points.
 */
using System;

internal sealed class ColorTransform : ColorFilter
{
	private readonly RgbColor2 whitePoint;

	private readonly ColorConstants[] constants;

	private readonly ColorTransform4 inner;

	public ColorTransform(RgbColor2 whitePoint, RgbColor2? blackPoint, ColorConstants[] constants)
	{
		this.whitePoint = whitePoint;
		this.constants = constants;
		inner = ColorTransform4.Create(whitePoint, blackPoint);
	}

	public void ApplyMatrix(ref RgbColor2 color)
	{
		// Needs at least three entries in constants.
		color.Transform(constants[0], constants[1], constants[2]);
	}

	public override RgbColor2 Adapt(RgbColor2 color)
	{
		double fy = (color.X + 16d) / 116d;
		double fx = fy + color.Y / 500d;
		double fz = fy - color.Z / 200d;
		color = new RgbColor2(whitePoint.X * InverseCompand(fx), whitePoint.Y * InverseCompand(fy), whitePoint.Z * InverseCompand(fz));
		return inner.Adapt(color);
	}

	public void Convert(Span<double> source, Span<double> destination)
	{
		RgbColor2 result = Adapt(new RgbColor2(source[0], source[1], source[2]));
		destination[0] = result.X;
		destination[1] = result.Y;
		destination[2] = result.Z;
	}

	private static double InverseCompand(double value)
	{
		// Inverse of the Lab companding step: cube above the threshold, linear segment below it.
		if (!(value < 0.20689655172413793))
		{
			return value * value * value;
		}
		return 0.12841854934601665 * (value - 0.13793103448275862);
	}
}
