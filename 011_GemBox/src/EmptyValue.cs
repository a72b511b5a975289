/// <summary>
/// A colour matrix effect with no parameters, fixed to the matrix returned by
/// ColorMatrices.GetCool.
/// </summary>
internal sealed class EmptyValue : MatrixEffect
{
	public EmptyValue()
		: base(ColorMatrices.GetCool())
	{
	}
}
