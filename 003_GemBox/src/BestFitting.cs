/// <summary>
/// Two adapters that delegate to MathFunctions: one aggregates an array and returns 0 for an empty
/// array, and the other maps a single value.
/// </summary>
internal sealed class ArrayStatistic : ProviderBase
{
	public ArrayStatistic()
	{
	}

	protected internal override double Evaluate(double[] values)
	{
		if (values.Length == 0)
			return 0d;

		return MathFunctions.Aggregate(values);
	}
}

internal sealed class ScalarEvaluator : MathFunctionBase
{
	public ScalarEvaluator()
	{
	}

	public override double Evaluate(double value)
	{
		return MathFunctions.Apply(value);
	}
}
