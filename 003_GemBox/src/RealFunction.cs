/*
 * Evaluates a single double by passing it to MathFunctions.asjv.
 */
#pragma warning disable
internal sealed class RealFunction : MathFunctionBase
{
	public RealFunction()
	{
	}

	public override double Evaluate(double value)
	{
		return MathFunctions.asjv(value);
	}
}
