/*
 * A MatrixEffect fixed to the matrix from ColorMatrices.GetWarm.
 */
#pragma warning disable MA0048

internal sealed class DefaultEncoding : MatrixEffect
{
	public DefaultEncoding() : base(ColorMatrices.GetWarm())
	{
	}
}
