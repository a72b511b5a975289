/// <summary>
/// Dispatches a formula call by argument count: one argument goes to the single-operand Evaluate,
/// two to the two-operand overload, and zero or three or more yield ErrorValue.umv.
/// </summary>
internal abstract class MultiArgFunction : IFunctionArgs, CalcFunctionBase, IFunctionOverloads
{
	public Expression Evaluate(Expression[] args, int rowIndex, int columnIndex)
	{
		switch (args.Length)
		{
		case 1:
			return this.Evaluate(rowIndex, columnIndex, args[0]);
		case 2:
			return this.Evaluate(rowIndex, columnIndex, args[0], args[1]);
		default:
			return ErrorValue.umv;
		}
	}

	public abstract Expression Evaluate(int rowIndex, int columnIndex, Expression operand);

	public abstract Expression Evaluate(int rowIndex, int columnIndex, Expression first, Expression second);
}
