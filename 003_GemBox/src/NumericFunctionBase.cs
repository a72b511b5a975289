/*
 * Base for numeric functions of three to five arguments, where a subclass implements only the
 * five-value Evaluate. Each entry point fills a missing fourth argument with NumberValue.bkug or
 * 0.0 and a missing fifth with false, then calls that core. The Expression forms also evaluate
 * arguments to doubles and check that the result is finite. The four static fields hold shared
 * function instances.
 */
using System;

internal abstract class NumericFunctionBase : IFunctionArity, CalcFunctionBase, IRangeFormatter
{
	private static Expression DefaultNumber = NumberValue.bkug;

	private static Expression DefaultFlag = BooleanOperand.False;

	public static readonly CalcFunctionBase FirstInstance = new ccl();

	public static readonly CalcFunctionBase SecondInstance = new izw();

	public static readonly CalcFunctionBase ThirdInstance = new CumulativeDistribution();

	public static readonly CalcFunctionBase FourthInstance = new dgc();

	protected NumericFunctionBase()
	{
	}

	public abstract double Evaluate(double arg1, double arg2, double arg3, double arg4, bool flag);

	/// <summary>
	/// The three-argument form reaches the seven-argument Evaluate through Format, which adds the
	/// default fourth argument.
	/// </summary>
	public Expression Evaluate(int targetRowIndex, int targetColumnIndex, Expression arg1, Expression arg2, Expression arg3)
	{
		return Format(targetRowIndex, targetColumnIndex, arg1, arg2, arg3, DefaultNumber);
	}

	public Expression Format(int targetRowIndex, int targetColumnIndex, Expression arg1, Expression arg2, Expression arg3, Expression arg4)
	{
		return Evaluate(targetRowIndex, targetColumnIndex, arg1, arg2, arg3, arg4, DefaultFlag);
	}

	/// <summary>
	/// The fifth value counts as true when non-zero, e.g. 0.5 gives true. A CodedException from any
	/// conversion, from the core or from EnsureFinite returns that exception's error in place of a
	/// number.
	/// </summary>
	public Expression Evaluate(int targetRowIndex, int targetColumnIndex, Expression arg1, Expression arg2, Expression arg3, Expression arg4, Expression arg5)
	{
		double value;
		try
		{
			double arg6 = FormulaFunction.EvaluateChecked(arg1, targetRowIndex, targetColumnIndex);
			double arg7 = FormulaFunction.EvaluateChecked(arg2, targetRowIndex, targetColumnIndex);
			double arg8 = FormulaFunction.EvaluateChecked(arg3, targetRowIndex, targetColumnIndex);
			double arg9 = FormulaFunction.EvaluateChecked(arg4, targetRowIndex, targetColumnIndex);
			double arg10 = FormulaFunction.EvaluateChecked(arg5, targetRowIndex, targetColumnIndex);
			value = Evaluate(arg6, arg7, arg8, arg9, !(arg10 == 0.0));
			FormulaFunction.EnsureFinite(value);
		}
		catch (CodedException e)
		{
			return e.Error();
		}
		return new NumberValue(value);
	}

	/// <summary>
	/// Any argument count other than 3, 4 or 5 returns ErrorValue.umv instead of throwing.
	/// </summary>
	public Expression Evaluate(Expression[] args, int targetRow, int targetCol)
	{
		switch (args.Length)
		{
		case 3:
			return Evaluate(targetRow, targetCol, args[0], args[1], args[2], DefaultNumber, DefaultFlag);
		case 4:
			return Evaluate(targetRow, targetCol, args[0], args[1], args[2], args[3], DefaultFlag);
		case 5:
			return Evaluate(targetRow, targetCol, args[0], args[1], args[2], args[3], args[4]);
		default:
			return ErrorValue.umv;
		}
	}

	/// <summary>
	/// For values that are already computed: {1, 2, 3} calls Evaluate(1, 2, 3, 0, false), and any
	/// length outside 3 to 5 throws ArgumentException.
	/// </summary>
	public double Evaluate(double[] args)
	{
		double arg = 0.0;
		double num = 0.0;
		switch (args.Length)
		{
		case 3:
			break;
		case 4:
			arg = args[3];
			break;
		case 5:
			num = args[4];
			arg = args[3];
			break;
		default:
			throw new ArgumentException(StringTable.GetLabel(-535693379));
		}
		return Evaluate(args[0], args[1], args[2], arg, !(num == 0.0));
	}
}
