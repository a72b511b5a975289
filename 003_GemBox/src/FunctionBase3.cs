/*
 * Base for text functions that are evaluated at a cell position, plus a set of shared function
 * instances held in static fields. Subclasses implement Compute, and callers use Evaluate, which
 * returns a CodedException's error value instead of letting the exception propagate. The static
 * helpers first pass an argument through ValueConverter3.acfb and then turn the result into text,
 * an int or a double.
 */
using System.Runtime.Versioning;

#nullable enable

internal abstract class FunctionBase3 : CalcFunctionBase
{
	protected static string EmptyText = string.Empty;

	public static readonly CalcFunctionBase ConcatenateFunction = new gho();

	public static readonly CalcFunctionBase UpperFunction = new ipf();

	public static readonly CalcFunctionBase LengthFunction = new pd();

	public static readonly CalcFunctionBase TrimFunction = new bet();

	public static readonly CalcFunctionBase MidTextFunction = new MidFunction();

	/// <summary>
	/// Find and Search are both class ib and differ only in the flag they pass; Left and Right
	/// likewise both use cnt.
	/// </summary>
	public static readonly CalcFunctionBase FindFunction = new ib(true);

	public static readonly CalcFunctionBase SearchFunction = new ib(false);

	public static readonly CalcFunctionBase ExactFunction = new FunctionConcatenate();

	public static readonly CalcFunctionBase ReplaceFunction = new StringEqualsFunction();

	public static readonly CalcFunctionBase MidFunction2 = new TextFormatFunction();

	public static readonly CalcFunctionBase LeftFunction = new cnt(true);

	public static readonly CalcFunctionBase RightFunction = new cnt(false);

	public static readonly CalcFunctionBase LowerFunction = new TextCleaner();

	public static readonly CalcFunctionBase ProperFunction = new cbh();

	public static readonly CalcFunctionBase AdditionalFunction = new grl();

	protected FunctionBase3()
	{
	}

	public abstract Expression Compute(Expression[] arguments, int row, int column);

	public static string FormatText(Expression value, int row, int column)
	{
		return ValueConverter3.acfi(ValueConverter3.acfb(value, row, column));
	}

	public static int ToInt(Expression value, int row, int column)
	{
		return ValueConverter3.acff(ValueConverter3.acfb(value, row, column));
	}

	public static double ToDouble(Expression value, int row, int column)
	{
		return ValueConverter3.acfg(ValueConverter3.acfb(value, row, column));
	}

	public Expression Evaluate(Expression[] arguments, int row, int column)
	{
		try
		{
			return Compute(arguments, row, column);
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
	}

	/// <summary>
	/// Characters from the space character (U+0020) upward count as printable; the control
	/// characters below it do not.
	/// </summary>
	internal static bool IsPrintable(char character)
	{
		return character >= ' ';
	}
}
