/// <summary>
/// Runs a text function on exactly one argument, formatted as text. Any other argument count
/// returns ErrorValue.Value.
/// </summary>
internal abstract class TextFunction : FunctionBase3
{
	public abstract Expression EvaluateText(string text);

	public override Expression Compute(Expression[] args, int row, int column)
	{
		if (args.Length != 1)
		{
			return ErrorValue.Value;
		}
		string text = FunctionBase3.FormatText(args[0], row, column);
		return EvaluateText(text);
	}
}
