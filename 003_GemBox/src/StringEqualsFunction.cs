/// <summary>
/// Compares two formula arguments as text: any argument count other than two yields ErrorValue.umv,
/// otherwise both are formatted and compared with ordinal, case-sensitive equality.
/// </summary>
internal sealed class StringEqualsFunction : FunctionBase3
{
	public StringEqualsFunction()
	{
	}

	public override Expression Compute(Expression[] args, int rowOffset, int columnOffset)
	{
		if (args.Length != 2)
			return ErrorValue.umv;

		string o1 = FunctionBase3.FormatText(args[0], rowOffset, columnOffset);
		string o2 = FunctionBase3.FormatText(args[1], rowOffset, columnOffset);

		return BooleanOperand.FromBool(o1.Equals(o2));
	}
}
