/// <summary>
/// Adapts MathFunctions.asjy to the MathFunctionBase Compute contract.
/// </summary>
internal sealed class ScalarFunction2 : MathFunctionBase
{
	public ScalarFunction2()
	{
	}

	public override double Compute(double t)
	{
		return MathFunctions.asjy(t);
	}
}
