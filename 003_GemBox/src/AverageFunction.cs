/// <summary>
/// Averages the numbers with MathFunctions2.Average; an empty array raises a division-by-zero error
/// instead.
/// </summary>
internal sealed class AverageFunction : ArrayFunctionBase
{
	protected internal override double Evaluate(double[] values)
	{
		if (values.Length < 1)
		{
			throw new CodedException(ErrorValue.DivisionByZero);
		}
		return MathFunctions2.Average(values);
	}
}
