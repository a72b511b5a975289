/// <summary>
/// Converts a color from the input white point to unit white, scales each channel by invPower, adds
/// offset, and maps the result to the reference white before the base transform. Because offset is
/// 1 − invPower, a channel value of 1 stays 1; for example, pow.Y = 0.2 gives 1.25 and −0.25.
/// </summary>
internal sealed class ColorCorrection : ColorTransformBase
{
	private static readonly ColorVector white = new ColorVector(1.0d, 1.0d, 1.0d);
	private static readonly MatrixValue invWhite = ColorMath.GetConversionMatrix(white, ColorTransformBase.ReferenceWhite);

	readonly MatrixValue valueMatrix;
	readonly double invPower;
	readonly ColorVector offset;

	public ColorCorrection(ColorVector input, ColorVector pow)
	{
		this.valueMatrix = ColorMath.GetConversionMatrix(input, white);

		var convToRGB = ColorMath.GetConversionMatrix(input, ColorTransformBase.ReferenceWhite);
		if (!convToRGB.IsIdentity())
			pow = convToRGB * pow;

		this.invPower = 1.0d / (1.0d - pow.Y);

		double o = 1.0d - this.invPower;

		this.offset = new ColorVector(o, o, o);
	}

	public override ColorVector Transform(ColorVector rgb)
	{
		if (!this.valueMatrix.IsIdentity())
			rgb = this.valueMatrix * rgb;

		rgb = (this.invPower * rgb) + this.offset;

		rgb = invWhite * rgb;

		return base.Transform(rgb);
	}
}
