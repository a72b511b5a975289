/// <summary>
/// Base for one-argument numeric formula functions. Evaluate reads the argument as a number,
/// applies Compute, rejects non-finite results and returns either a number or the error value
/// carried by a CodedException. ComputeSingleArgument lets CodedException propagate and does not
/// check whether the result is finite.
/// </summary>
internal abstract class MathFunctionBase : FunctionBase2
{
	public abstract double Compute(double d);

	protected MathFunctionBase()
	{
	}

	public override Expression Evaluate(int row, int column, Expression argument)
	{
		double result;
		try
		{
			double value = FormulaFunction.EvaluateChecked(argument, row, column);
			result = Compute(value);
			FormulaFunction.EnsureFinite(result);
		}
		catch (CodedException e)
		{
			return e.Error();
		}
		return new NumberValue(result);
	}

	protected double ComputeSingleArgument(Expression[] arguments, int row, short column)
	{
		if (arguments.Length != 1)
		{
			// Any count other than exactly one argument, including zero, becomes an argument-count
			// error.
			throw new CodedException(ErrorValue.ArgumentsCount);
		}
		double value = FormulaFunction.EvaluateChecked(arguments[0], row, column);
		return Compute(value);
	}
}
