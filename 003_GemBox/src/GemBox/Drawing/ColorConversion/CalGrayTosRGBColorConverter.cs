/*
 * Converts one CalGray component to sRGB: the component, raised to the gamma when one is kept,
 * scales the white point into an XYZ colour, which an XYZ-to-sRGB converter built from the white
 * and black points turns into sRGB. The array overload reads one value and writes back one
 * weighted grey.
 */
namespace GemBox.Drawing.ColorConversion;

/// <remarks>
/// See section 6.2.1. in https://www.adobe.com/content/dam/acom/en/devnet/actionscript/articles/PDF32000_2008.pdf
/// </remarks>
internal sealed class CalGrayTosRGBColorConverter : ColorConverter
{
	private readonly ColorVector white;

	private readonly double? gamma;

	private readonly XYZTosRGBColorConverter converter;

	public CalGrayTosRGBColorConverter(ColorVector white, ColorVector? black, double? gamma)
	{
		this.white = white;
		// A gamma of exactly 1.0 is stored as null so Convert skips Math.Pow, since x^1 equals x.
		this.gamma = ((gamma == 1.0) ? ((double?)null) : gamma);
		converter = XYZTosRGBColorConverter.Create(white, black);
	}

	public override ColorVector Convert(ColorVector value)
	{
		double num = value.X;
		if (gamma.HasValue)
		{
			num = Math.Pow(num, gamma.GetValueOrDefault());
		}
		value = num * white;
		return converter.Convert(value);
	}

	public void Convert(double[] inValue, double[] outValue)
	{
		ColorVector colorVector = Convert(new ColorVector(inValue[0], inValue[0], inValue[0]));
		// The 0.3/0.59/0.11 weights fold the sRGB triple back into one grey value; for example (1,
		// 1, 1) gives 1.0.
		outValue[0] = 0.3 * colorVector.X + 0.59 * colorVector.Y + 0.11 * colorVector.Z;
	}
}
