/*
 * Takes up to a given count of characters from a 1-based start in a text argument; a start past
 * the end gives empty text, and a bad argument gives an error value.
 */
using System;

internal sealed class MidFunction : FunctionBase3
{
	#region Construction
	public MidFunction()
	{
	}
	#endregion
	#region Implementation
	public override Expression Compute(Expression[] args, int row, int column)
	{
		if (args.Length != 3)
		{
			return ErrorValue.umv;
		}

		var v = FunctionBase3.FormatText(args[0], row, column);
		var r = FunctionBase3.ToInt(args[1], row, column);
		var t = FunctionBase3.ToInt(args[2], row, column);
		var s = r - 1;
		if (s < 0)
		{
			return ErrorValue.umv;
		}

		if (t < 0)
		{
			return ErrorValue.umv;
		}

		int s1 = v.Length;
		if (s > s1)
		{
			return new StringPtg(string.Empty);
		}

		// For "hello", start 2 and count 10, s is 1 and ptr is min(11, 5) = 5, giving "ello".
		int ptr = Math.Min(s + t, s1);
		return new StringPtg(v.Substring(s, ptr - s));
	}
	#endregion
}
