/// <summary>
/// Requires at least four arguments, otherwise throwing a CodedException with umv; resolves the
/// first four, reads the first and fourth as doubles and the middle two as integers, and returns
/// AmortizationMath.Principal of them once EnsureFinite has checked it.
/// </summary>
internal sealed class DistributionFunction : FormulaFunction
{
	public DistributionFunction()
	{
	}

	protected override double Evaluate(Expression[] args, int row, int column)
	{
		if (args.Length < 4)
		{
			throw new CodedException(ErrorValue.umv);
		}
		Expression first = ValueConverter3.acfb(args[0], row, column);
		Expression second = ValueConverter3.acfb(args[1], row, column);
		Expression third = ValueConverter3.acfb(args[2], row, column);
		Expression fourth = ValueConverter3.acfb(args[3], row, column);
		double num = ValueConverter3.acfg(first);
		int num2 = ValueConverter3.acff(second);
		int num3 = ValueConverter3.acff(third);
		double num4 = ValueConverter3.acfg(fourth);
		double result = AmortizationMath.Principal(num, num2, num3, num4);
		FormulaFunction.EnsureFinite(result);
		return result;
	}
}
