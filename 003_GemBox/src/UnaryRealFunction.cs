/// <summary>
/// Evaluates one number by passing it unchanged to MathFunctions.Apply.
/// </summary>
internal sealed class UnaryRealFunction : MathFunctionBase
{
	public override double Evaluate(double value)
	{
		return MathFunctions.Apply(value);
	}
}
