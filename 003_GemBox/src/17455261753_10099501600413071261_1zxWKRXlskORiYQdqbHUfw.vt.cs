/// <summary>
/// Base for two-operand numeric operators. Evaluate resolves each operand in the cell, converts it
/// to double and passes both to the subclass's Compute; a CodedException thrown along the way is
/// returned as its error.
/// </summary>
internal abstract class BinaryArithmeticFunction : FormulaFunctionBase
{
	public abstract double Compute(double left, double right);

	public static CalcFunctionBase Addition = new hnl();

	public static CalcFunctionBase SafeDivision = new SafeDivider();

	public static CalcFunctionBase Product = new MultiplyOperator2();

	public static CalcFunctionBase Quotient = new kaj();

	public static CalcFunctionBase Power = new SubtractOperator2();

	protected double EvaluateOperand(Expression operand, int row, int column)
	{
		return ValueConverter3.acfg(ValueConverter3.acfb(operand, row, column));
	}

	/// <summary>
	/// Called from the <c>Evaluator</c> to evaluate this function.
	/// </summary>
	/// <returns>The function evaluation result.</returns>
	public override Expression Evaluate(int row, int column, Expression left, Expression right)
	{
		try
		{
			double leftValue = EvaluateOperand(left, row, column);
			double rightValue = EvaluateOperand(right, row, column);
			double num = Compute(leftValue, rightValue);
			// A zero result returns the shared NumberValue.bkug for every subclass except
			// SubtractOperator2, the type Power holds. After that check, NaN or infinity becomes
			// umy.
			if (num == 0.0 && !(this is SubtractOperator2))
			{
				return NumberValue.bkug;
			}
			if (double.IsNaN(num) || double.IsInfinity(num))
			{
				return ErrorValue.umy;
			}
			return new NumberValue(num);
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
	}
}
