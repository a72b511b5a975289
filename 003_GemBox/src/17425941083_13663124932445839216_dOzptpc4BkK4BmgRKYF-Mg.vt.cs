/// <summary>
/// Integer-quotient operator. Both operands are converted to doubles, a CodedException in either
/// conversion yields umv, and a zero denominator yields umu. Otherwise the quotient is truncated
/// toward zero by an int cast, so -7 and 2 give -3.
/// </summary>
internal sealed class QuotientFunction : FormulaFunctionBase, IImageMixer
{
	public static IImageMixer Instance = new QuotientFunction();

	/// <summary>
	/// Called from the <c>Evaluator</c> to evaluate this function.
	/// </summary>
	/// <returns>The function evaluation result.</returns>
	public override Expression Evaluate(int row, int column, Expression numerator, Expression denominator)
	{
		double num = 0.0;
		try
		{
			num = ValueConverter3.acfg(numerator);
		}
		catch (CodedException)
		{
			return ErrorValue.umv;
		}
		double num2 = 0.0;
		try
		{
			num2 = ValueConverter3.acfg(denominator);
		}
		catch (CodedException)
		{
			return ErrorValue.umv;
		}
		if (num2 == 0.0)
		{
			return ErrorValue.umu;
		}
		return new NumberValue((double)(int)(num / num2));
	}

	public Expression Evaluate(Expression[] args, EvalContext context)
	{
		// Takes exactly two arguments; row and column come from the context.
		if (args.Length != 2)
		{
			return ErrorValue.umv;
		}
		return Evaluate(context.annb(), context.annc(), args[0], args[1]);
	}
}
