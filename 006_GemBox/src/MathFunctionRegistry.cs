/*
 * Implements eight math functions and registers them in a LocalizedKeyRegistry under names read
 * from ResourceStrings. Each function takes the argument list and an evaluation context and
 * returns a boxed result. Max, Min and Sum first flatten all arguments into one list of doubles
 * through ValueFlattener, while the others read fixed argument positions. Each delegate is stored
 * in FunctionCache the first time it is registered, so later registrations reuse the same delegate
 * objects.
 */
using System;
using System.Collections.Generic;

internal static class MathFunctionRegistry
{
	private static class FunctionCache
	{
		public static CustomFunction AbsFunction;

		public static CustomFunction FloorFunction;

		public static CustomFunction MaxFunction;

		public static CustomFunction MinFunction;

		public static CustomFunction ModFunction;

		public static CustomFunction RoundFunction;

		public static CustomFunction SignFunction;

		public static CustomFunction SumFunction;
	}

	/// <summary>
	/// Max, Min and Sum get the two counts 1 and 255; every other entry gets one count that equals
	/// the number of arguments its method reads.
	/// </summary>
	public static void RegisterFunctions(LocalizedKeyRegistry registry)
	{
		registry.AddEntry(ResourceStrings.GetString(-1865328745), 1, FunctionCache.AbsFunction ?? (FunctionCache.AbsFunction = Abs), FunctionFlags.None, null);
		registry.AddEntry(ResourceStrings.GetString(-1865328739), 1, FunctionCache.FloorFunction ?? (FunctionCache.FloorFunction = Floor), FunctionFlags.None, null);
		registry.AddEntry(ResourceStrings.GetString(-1865328765), 1, 255, FunctionCache.MaxFunction ?? (FunctionCache.MaxFunction = Max), FunctionFlags.None, null);
		registry.AddEntry(ResourceStrings.GetString(-1865328759), 1, 255, FunctionCache.MinFunction ?? (FunctionCache.MinFunction = Min), FunctionFlags.None, null);
		registry.AddEntry(ResourceStrings.GetString(-1865328641), 2, FunctionCache.ModFunction ?? (FunctionCache.ModFunction = Mod), FunctionFlags.None, null);
		registry.AddEntry(ResourceStrings.GetString(-1865328667), 2, FunctionCache.RoundFunction ?? (FunctionCache.RoundFunction = Round), FunctionFlags.None, null);
		registry.AddEntry(ResourceStrings.GetString(-1865328663), 1, FunctionCache.SignFunction ?? (FunctionCache.SignFunction = Sign), FunctionFlags.None, null);
		registry.AddEntry(ResourceStrings.GetString(-1865328674), 1, 255, FunctionCache.SumFunction ?? (FunctionCache.SumFunction = Sum), FunctionFlags.None, null);
	}

	public static object Abs(IList<DataValue> arguments, EvaluationContext2 context)
	{
		return Math.Abs(arguments[0].GetNumber(context));
	}

	public static object Floor(IList<DataValue> arguments, EvaluationContext2 context)
	{
		// The int cast makes Floor return a boxed int, so -2.5 gives -3, while Abs returns a
		// double.
		return (int)Math.Floor(arguments[0].GetNumber(context));
	}

	public static object Max(IList<DataValue> arguments, EvaluationContext2 context)
	{
		IList<double> values = ValueFlattener.Flatten(arguments, context, true);
		// With no values the result is a boxed int 0, not a double. Otherwise the scan starts from
		// double.MinValue, so any ordinary value replaces it.
		if (values.Count == 0)
		{
			return 0;
		}
		double num = double.MinValue;
		foreach (double item in values)
		{
			if (item > num)
			{
				num = item;
			}
		}
		return num;
	}

	public static object Min(IList<DataValue> arguments, EvaluationContext2 context)
	{
		IList<double> values = ValueFlattener.Flatten(arguments, context, true);
		if (values.Count == 0)
		{
			return 0;
		}
		double num = double.MaxValue;
		foreach (double item in values)
		{
			if (item < num)
			{
				num = item;
			}
		}
		return num;
	}

	public static object Mod(IList<DataValue> arguments, EvaluationContext2 context)
	{
		// The result takes the sign of the divisor. Example: MOD(-7, 3) gives 2 and MOD(7, -3)
		// gives -2.
		double num = arguments[0].GetNumber(context);
		double num2 = arguments[1].GetNumber(context);
		bool flag = num2 < 0.0;
		// A zero divisor throws before any arithmetic is done.
		if (num2 == 0.0)
		{
			throw new ApplicationException(ResourceStrings.GetString(-1865328700));
		}
		num2 = Math.Abs(num2);
		num = flag ? (-num) : num;
		// The dividend is negated for a negative divisor and reduced against the positive divisor,
		// and the flag then negates the result back. Trace for 7 and -3: the dividend becomes -7,
		// floor(-7/3) is -3, -7 + 9 gives 2, and 2 is returned as -2.
		num -= num2 * (int)Math.Floor(num / num2);
		if (flag)
		{
			return -num;
		}
		return num;
	}

	public static object Round(IList<DataValue> arguments, EvaluationContext2 context)
	{
		double num = arguments[0].GetNumber(context);
		// The cast truncates the digit count toward zero, so 1.7 digits means 1.
		int num2 = (int)arguments[1].GetNumber(context);
		if (num2 >= 0)
		{
			return Math.Round(num, num2, MidpointRounding.AwayFromZero);
		}
		// Negative digits round to a power of ten: for 1250 with -2 the divisor is 100, 12.5
		// rounds away from zero to 13, and the result is 1300.
		num2 = (int)Math.Pow(10.0, -num2);
		num /= (double)num2;
		return System.Math.Round(num, 0, System.MidpointRounding.AwayFromZero) * (double)num2;
	}

	public static object Sign(IList<DataValue> arguments, EvaluationContext2 context)
	{
		return Math.Sign(arguments[0].GetNumber(context));
	}

	public static object Sum(IList<DataValue> arguments, EvaluationContext2 context)
	{
		// Empty input sums to the double 0.0, unlike the int 0 that Max and Min return.
		double num = 0.0;
		foreach (double item in ValueFlattener.Flatten(arguments, context, true))
		{
			num += item;
		}
		return num;
	}
}
