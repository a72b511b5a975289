/// <summary>
/// Base for argument-free formula functions: any argument yields ErrorValue.umv, otherwise
/// ComputeNow computes the value for the given row and column.
/// </summary>
internal abstract class FunctionBase : dff, CalcFunctionBase
{
	public Expression Evaluate(Expression[] args, int rowIndex, int columnIndex)
	{
		Expression result;
		if (args.Length != 0)
		{
			result = ErrorValue.umv;
		}
		else
		{
			result = this.ComputeNow(rowIndex, columnIndex);
		}
		return result;
	}

	public abstract Expression ComputeNow(int rowIndex, int columnIndex);
}
