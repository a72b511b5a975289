/*
 * Spreadsheet function that joins the text form of each argument, in order, into one string; with
 * no arguments the result is empty.
 */
using System.Text;

internal sealed class FunctionConcatenate : FunctionBase3
{
	public FunctionConcatenate()
	{
	}

	public override Expression Compute(Expression[] arguments, int row, int column)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0, count = arguments.Length; i < count; i++)
			builder.Append(FunctionBase3.FormatText(arguments[i], row, column));
		return new StringPtg(builder.ToString());
	}
}
