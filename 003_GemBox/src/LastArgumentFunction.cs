/// <summary>
/// Formula function that returns its only argument, or the second of two, exactly as given.
/// </summary>
internal sealed class LastArgumentFunction : MultiArgFunction
{
	public override Expression Evaluate(int rowIndex, int columnIndex, Expression operand)
	{
		return operand;
	}

	public override Expression Evaluate(int rowIndex, int columnIndex, Expression first, Expression second)
	{
		return second;
	}
}
