/// <summary>
/// Passes arg1, and arg2 cast to int (e.g. 2.9 becomes 2), to MathFunctions.asjg.
/// </summary>
internal sealed class TruncateFunction : BinaryNumericFunction
{
	public override double Compute(double arg1, double arg2)
	{
		return MathFunctions.asjg(arg1, (int)arg2);
	}
}
