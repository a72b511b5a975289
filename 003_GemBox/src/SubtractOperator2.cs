/// <summary>
/// Subtraction: Compute returns the first operand minus the second, so (5, 3) gives 2.
/// </summary>
internal sealed class SubtractOperator2 : BinaryArithmeticFunction
{
	public SubtractOperator2()
	{
	}

	public override double Compute(double target, double result)
	{
		return target - result;
	}
}
