/*
 * Converts CalRGB triples to sRGB in three steps. Each component is raised to its per-channel
 * gamma, the triple is multiplied by the matrix, and an XYZ-to-sRGB converter built from the white
 * and black points produces the result. Unit gamma and an identity matrix are dropped at
 * construction, so Convert skips those steps.
 */
namespace GemBox.Drawing.ColorConversion;

/// <remarks>
/// See section 6.2.2. in https://www.adobe.com/content/dam/acom/en/devnet/actionscript/articles/PDF32000_2008.pdf
/// </remarks>
internal sealed class CalRGBTosRGBColorConverter : ColorConverter
{
	private readonly ColorVector? gamma;

	private readonly ColorMatrix matrix;

	private readonly XYZTosRGBColorConverter converter;

	public CalRGBTosRGBColorConverter(ColorVector white, ColorVector? black, ColorVector? gamma, ColorMatrix matrix)
	{
		this.gamma = ((gamma?.IsUnit == true) ? ((ColorVector?)null) : gamma);
		// IsEmpty is tested first because IsIdentity indexes the array and would throw on an empty
		// matrix. An identity matrix is replaced by the empty default, which Convert's IsEmpty
		// check then skips.
		this.matrix = (matrix.IsEmpty || !matrix.IsIdentity) ? matrix : default(ColorMatrix);
		converter = XYZTosRGBColorConverter.Create(white, black);
	}

	public override ColorVector Convert(ColorVector value)
	{
		if (gamma.HasValue)
		{
			value.Pow(gamma.Value);
		}
		if (!matrix.IsEmpty)
		{
			// The vector is a row on the left, so X becomes v.X*m[0] + v.Y*m[3] + v.Z*m[6].
			value *= matrix;
		}
		return converter.Convert(value);
	}

	public void Convert(double[] inValue, double[] outValue)
	{
		ColorVector colorVector = Convert(new ColorVector(inValue[0], inValue[1], inValue[2]));
		outValue[0] = colorVector.X;
		outValue[1] = colorVector.Y;
		outValue[2] = colorVector.Z;
	}
}
