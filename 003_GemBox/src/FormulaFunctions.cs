/*
 * Implements the math, trigonometry and aggregate worksheet functions that a formula engine calls
 * by name. RegisterFunctions binds each implementation to a StringTable label and its allowed
 * argument count, and the engine then calls it with the argument list and a DataConverterBase
 * context. Each function reads numbers through GetNumber or WorkbookHelpers.ComputeValues, returns
 * a boxed result, and reports domain errors by throwing SpreadsheetCalculationException. Several
 * rounding functions use decimal arithmetic when context.SupportsWriting() is true and double
 * otherwise. Subtotal reuses the aggregates here and in StatisticalFunctions over the cells it
 * collects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet;
/// <summary>
/// Stateless apart from the shared random generator, so every function's result depends only on its
/// arguments and context, except for Rand and RandBetween.
/// </summary>
internal static class FormulaFunctions
{
	/// <summary>
	/// One generator is shared by Rand and RandBetween for the whole process, so successive calls
	/// continue one pseudo-random sequence instead of each call seeding a new one.
	/// </summary>
	private static readonly Random random = new Random();
	
	/// <summary>
	/// Registers every function with the table. A single integer gives a fixed argument count, and
	/// two integers give a minimum and maximum. Single-value functions pass IndexRangeSet.All,
	/// variadic aggregates and the pairwise statistics pass None, and Subtotal passes a set holding
	/// only index 0. Most registrations pass null as the last argument, but ScaledDivide and
	/// Sequence pass an extra label.
	/// </summary>
	public static void RegisterFunctions(FunctionTable table)
	{
		table.Register(StringTable.GetLabel(-535530288), 1, Abs, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535822280), 1, 255, Sum, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535530294), 1, Sin, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530300), 1, Sinh, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530241), 1, Asin, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530262), 1, Asinh, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530266), 1, Cos, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530480), 1, Cosh, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530485), 1, Acos, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530490), 1, Acosh, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530446), 1, Tan, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530452), 1, Tanh, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530457), 1, Atan, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535694495), 2, Atan2, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530414), 1, Atanh, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530418), 1, Cot, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530376), 1, Coth, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530381), 1, Acot, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535530386), 1, Acoth, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529574), 2, Ceiling, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529592), 2, Floor, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529596), 2, Combinations, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529551), 1, Degrees, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529553), 1, Exp, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529511), 1, Fact, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529516), 1, 3, Fixed, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529536), 1, Int, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529478), 0, Pi, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535529485), 1, Ln, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529492), 1, 2, Log, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535694475), 1, Log10, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529498), 1, 255, Max, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535529712), 1, 255, MaxA, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535529717), 1, 255, Min, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535529723), 1, 255, MinA, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535529680), 2, Mod, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529686), 1, Even, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529691), 1, Odd, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529633), 2, Power, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529653), 1, Sqrt, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529658), 1, Radians, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535786460), 0, Rand, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535702211), 2, RandBetween, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529612), 2, Round, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529632), 2, RoundUp, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529826), 2, RoundDown, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535702950), 2, Mround, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529842), 1, Sign, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535529799), 1, 2, Trunc, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535820662), 2, 255, Subtotal, IndexRangeSet.FromArray(new int[] { 0 }), null);
		table.Register(StringTable.GetLabel(-535529803), 1, 2, ScaledDivide, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		table.Register(StringTable.GetLabel(-535529765), 1, 255, SumSq, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535702258), 2, Quotient, IndexRangeSet.All, null);
		table.Register(StringTable.GetLabel(-535698050), 2, Correl, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535698068), 2, Rsq, IndexRangeSet.None, null);
		table.Register(StringTable.GetLabel(-535529769), 1, 4, Sequence, IndexRangeSet.None, StringTable.GetLabel(-535703828));
	}
	
	public static object Abs(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Abs(arguments[0].GetNumber(context));
	}
	
	/// <summary>
	/// Adds every number that ComputeValues yields when its flag is true. An argument list that
	/// yields no numbers returns 0.0.
	/// </summary>
	public static object Sum(IList<Argument> arguments, DataConverterBase context)
	{
		double total;
		total = 0.0;
		foreach (double value in WorkbookHelpers.ComputeValues(arguments, context, true))
		{
			total += value;
		}
		return total;
	}
	
	public static object Sin(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Sin(arguments[0].GetNumber(context));
	}
	
	public static object Sinh(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Sinh(arguments[0].GetNumber(context));
	}
	
	public static object Asin(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Asin(arguments[0].GetNumber(context));
	}
	
	/// <summary>
	/// Computes the inverse hyperbolic sine as ln(x + sqrt(x² + 1)). For example, x = 0 gives ln(1)
	/// = 0.
	/// </summary>
	public static object Asinh(IList<Argument> arguments, DataConverterBase context)
	{
		double x;
		x = arguments[0].GetNumber(context);
		return Math.Log(x + Math.Sqrt(x * x + 1.0));
	}
	
	public static object Cos(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Cos(arguments[0].GetNumber(context));
	}
	
	public static object Cosh(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Cosh(arguments[0].GetNumber(context));
	}
	
	public static object Acos(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Acos(arguments[0].GetNumber(context));
	}
	
	/// <summary>
	/// Computes the inverse hyperbolic cosine as ln(x + sqrt(x² − 1)). For x below 1 the square
	/// root is of a negative number, so the result is NaN, not an exception.
	/// </summary>
	public static object Acosh(IList<Argument> arguments, DataConverterBase context)
	{
		double x;
		x = arguments[0].GetNumber(context);
		return Math.Log(x + Math.Sqrt(x * x - 1.0));
	}
	
	public static object Tan(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Tan(arguments[0].GetNumber(context));
	}
	
	public static object Tanh(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Tanh(arguments[0].GetNumber(context));
	}
	
	public static object Atan(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Atan(arguments[0].GetNumber(context));
	}
	
	public static object Atan2(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Atan2(arguments[0].GetNumber(context), arguments[1].GetNumber(context));
	}
	
	/// <summary>
	/// Computes the inverse hyperbolic tangent as ½·ln((1+x)/(1−x)). At x = 1 the division by zero
	/// in double gives positive infinity, not an exception.
	/// </summary>
	public static object Atanh(IList<Argument> arguments, DataConverterBase context)
	{
		double x;
		x = arguments[0].GetNumber(context);
		return Math.Log((1.0 + x) / (1.0 - x)) / 2.0;
	}
	
	/// <summary>
	/// Computes the cotangent as cos/sin. At x = 0 the sine is zero, so the double division returns
	/// infinity, not an error.
	/// </summary>
	public static object Cot(IList<Argument> arguments, DataConverterBase context)
	{
		double x;
		x = arguments[0].GetNumber(context);
		return Math.Cos(x) / Math.Sin(x);
	}
	
	public static object Coth(IList<Argument> arguments, DataConverterBase context)
	{
		double x;
		x = arguments[0].GetNumber(context);
		return Math.Cosh(x) / Math.Sinh(x);
	}
	
	/// <summary>
	/// Computes the inverse cotangent as atan(1/x). At x = 0 the reciprocal is positive infinity
	/// and Math.Atan returns π/2.
	/// </summary>
	public static object Acot(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Atan(1.0 / arguments[0].GetNumber(context));
	}
	
	/// <summary>
	/// Applies the same log formula as Atanh to the reciprocal 1/x, so the inverse hyperbolic
	/// cotangent of x equals the inverse hyperbolic tangent of 1/x.
	/// </summary>
	public static object Acoth(IList<Argument> arguments, DataConverterBase context)
	{
		double x;
		x = 1.0 / arguments[0].GetNumber(context);
		return Math.Log((1.0 + x) / (1.0 - x)) / 2.0;
	}
	
	/// <summary>
	/// Rounds number to a multiple of significance, with true passed as the direction flag.
	/// </summary>
	public static object Ceiling(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		double significance;
		number = arguments[0].GetNumber(context);
		significance = arguments[1].GetNumber(context);
		// A zero number or a zero significance returns 0.0 without error. Floor, by contrast,
		// throws on a zero significance.
		if (number == 0.0)
		{
			return 0.0;
		}
		if (significance == 0.0)
		{
			return 0.0;
		}
		// A non-negative number with a negative significance is rejected with a Number error. A
		// zero number never reaches this check because it has already returned.
		if (number >= 0.0 && significance < 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529786));
		}
		// The decimal path keeps values such as 0.1 exact while rounding. Casting a double outside
		// decimal's range to decimal throws OverflowException.
		if (context.SupportsWriting())
		{
			return WorkbookHelpers.RoundToMultiple((decimal)number, (decimal)significance, true);
		}
		return WorkbookHelpers.RoundToMultiple(number, significance, true);
	}
	
	/// <summary>
	/// Mirrors Ceiling but passes false as the RoundToMultiple direction flag, and treats a zero
	/// significance as a DivideByZero error instead of returning 0.
	/// </summary>
	public static object Floor(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		double significance;
		number = arguments[0].GetNumber(context);
		significance = arguments[1].GetNumber(context);
		if (number == 0.0)
		{
			return 0.0;
		}
		if (significance == 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535529925));
		}
		if (number >= 0.0 && significance < 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529786));
		}
		if (context.SupportsWriting())
		{
			return WorkbookHelpers.RoundToMultiple((decimal)number, (decimal)significance, false);
		}
		return WorkbookHelpers.RoundToMultiple(number, significance, false);
	}
	
	/// <summary>
	/// Both arguments are truncated toward zero by the int cast before validation. For example, 5
	/// and 2 give 5!/(2!·3!) = 120/12 = 10.
	/// </summary>
	public static object Combinations(IList<Argument> arguments, DataConverterBase context)
	{
		int count;
		int chosen;
		count = (int)arguments[0].GetNumber(context);
		chosen = (int)arguments[1].GetNumber(context);
		if (count < 0 || chosen < 0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529890));
		}
		if (count < chosen)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529874));
		}
		return WorkbookHelpers.Factorial(count) / (WorkbookHelpers.Factorial(chosen) * WorkbookHelpers.Factorial(count - chosen));
	}
	
	/// <summary>
	/// Multiplies by a fixed factor, so an input of Math.PI yields 180.
	/// </summary>
	public static object Degrees(IList<Argument> arguments, DataConverterBase context)
	{
		return arguments[0].GetNumber(context) * 57.29577951308232;
	}
	
	public static object Exp(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Exp(arguments[0].GetNumber(context));
	}
	
	/// <summary>
	/// Truncates the argument to int before the sign check, so 3.9 computes 3! = 6. A negative
	/// value raises a Number error.
	/// </summary>
	public static object Fact(IList<Argument> arguments, DataConverterBase context)
	{
		int number;
		number = (int)arguments[0].GetNumber(context);
		if (number < 0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529890));
		}
		return WorkbookHelpers.Factorial(number);
	}
	
	/// <summary>
	/// Formats a rounded number as text in the context culture. The decimals count defaults to 2,
	/// and the noCommas flag defaults to false and picks one of two format prefixes.
	/// </summary>
	public static object Fixed(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		int decimals;
		bool noCommas;
		number = arguments[0].GetNumber(context);
		decimals = arguments.Count > 1 ? (int)arguments[1].GetNumber(context) : 2;
		noCommas = arguments.Count > 2 ? arguments[2].GetBoolean(context) : false;
		// Negative decimals round to the left of the point. For example, 1234.5 with −2 gives
		// factor 100, then 12.345 rounds to 12, then 1200, and it is formatted with 0 decimals.
		if (decimals < 0)
		{
			decimals = -decimals;
			int factor;
			factor = (int)Math.Pow(10.0, (double)decimals);
			number /= factor;
			number = Math.Round(number, 0, MidpointRounding.AwayFromZero);
			number *= factor;
			decimals = 0;
		}
		else
		{
			number = Math.Round(number, decimals, MidpointRounding.AwayFromZero);
		}
		// The format string is one of the two StringTable prefixes followed by the decimal count
		// written in the context culture.
		return number.ToString((noCommas ? StringTable.GetLabel(-535600478) : StringTable.GetLabel(-535600406)) + decimals.ToString((IFormatProvider)context.GetCulture()), (IFormatProvider)context.GetCulture());
	}
	
	/// <summary>
	/// Rounds toward negative infinity before the cast, so −2.5 gives −3, not the −2 that a plain
	/// int cast would give.
	/// </summary>
	public static object Int(IList<Argument> arguments, DataConverterBase context)
	{
		return (int)Math.Floor(arguments[0].GetNumber(context));
	}
	
	public static object Ln(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Log(arguments[0].GetNumber(context));
	}
	
	/// <summary>
	/// The base defaults to 10 when only the number is supplied, so this behaves like Log10 in that
	/// case.
	/// </summary>
	public static object Log(IList<Argument> arguments, DataConverterBase context)
	{
		double logBase;
		logBase = arguments.Count > 1 ? arguments[1].GetNumber(context) : 10.0;
		return Math.Log(arguments[0].GetNumber(context), logBase);
	}
	
	public static object Log10(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Log10(arguments[0].GetNumber(context));
	}
	
	public static object Pi(IList<Argument> arguments, DataConverterBase context)
	{
		return 3.141592653589793;
	}
	
	/// <summary>
	/// Scans the values that ComputeValues returns with its flag set to true, starting from
	/// double.MinValue so that any value replaces it. An empty list returns the int 0, not a
	/// double.
	/// </summary>
	public static object Max(IList<Argument> arguments, DataConverterBase context)
	{
		IList<double> values;
		double result;
		values = WorkbookHelpers.ComputeValues(arguments, context, true);
		if (values.Count == 0)
		{
			return 0;
		}
		result = double.MinValue;
		foreach (double value in values)
		{
			if (value > result)
			{
				result = value;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Same scan as Max, but ComputeValues is called with its flag set to false, which is the only
	/// difference between the two.
	/// </summary>
	public static object MaxA(IList<Argument> arguments, DataConverterBase context)
	{
		IList<double> values;
		double result;
		values = WorkbookHelpers.ComputeValues(arguments, context, false);
		if (values.Count == 0)
		{
			return 0;
		}
		result = double.MinValue;
		foreach (double value in values)
		{
			if (value > result)
			{
				result = value;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Mirrors Max with the comparison reversed and double.MaxValue as the start. It also returns
	/// the int 0 when nothing is collected.
	/// </summary>
	public static object Min(IList<Argument> arguments, DataConverterBase context)
	{
		IList<double> values;
		double result;
		values = WorkbookHelpers.ComputeValues(arguments, context, true);
		if (values.Count == 0)
		{
			return 0;
		}
		result = double.MaxValue;
		foreach (double value in values)
		{
			if (value < result)
			{
				result = value;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Mirrors MinA's relationship to Min: identical scan, with ComputeValues called with its flag
	/// set to false.
	/// </summary>
	public static object MinA(IList<Argument> arguments, DataConverterBase context)
	{
		IList<double> values;
		double result;
		values = WorkbookHelpers.ComputeValues(arguments, context, false);
		if (values.Count == 0)
		{
			return 0;
		}
		result = double.MaxValue;
		foreach (double value in values)
		{
			if (value < result)
			{
				result = value;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Computes a remainder whose sign follows the divisor. The number is flipped for a negative
	/// divisor, reduced by floor division against the absolute divisor, then flipped back.
	/// </summary>
	public static object Mod(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		double divisor;
		bool negative;
		number = arguments[0].GetNumber(context);
		divisor = arguments[1].GetNumber(context);
		// The sign is captured before the divisor is replaced by its absolute value. For example,
		// 5 and −3 give −5 − 3·floor(−5/3) = −5 + 6 = 1, which is returned as −1.
		negative = divisor < 0.0;
		if (divisor == 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535529051));
		}
		divisor = Math.Abs(divisor);
		number = negative ? (-number) : number;
		number -= divisor * (int)Math.Floor(number / divisor);
		return negative ? (-number) : number;
	}
	
	/// <summary>
	/// Rounds to a multiple of 2 whose sign matches the number, with RoundToMultiple's direction
	/// flag true, and returns an int. Zero returns 0 directly.
	/// </summary>
	public static object Even(IList<Argument> arguments, DataConverterBase context)
	{
		decimal exactNumber;
		double number;
		if (context.SupportsWriting())
		{
			exactNumber = (decimal)arguments[0].GetNumber(context);
			if (exactNumber == 0.0m)
			{
				return 0;
			}
			return (int)WorkbookHelpers.RoundToMultiple(exactNumber, (exactNumber >= decimal.Zero) ? 2.0m : -2.0m, true);
		}
		number = arguments[0].GetNumber(context);
		if (number == 0.0)
		{
			return 0;
		}
		return (int)WorkbookHelpers.RoundToMultiple(number, number >= 0.0 ? 2.0 : (-2.0), true);
	}
	
	/// <summary>
	/// First rounds to a multiple of ±1 with the same sign as the number, using direction flag
	/// true. Zero returns 1 directly.
	/// </summary>
	public static object Odd(IList<Argument> arguments, DataConverterBase context)
	{
		int result;
		decimal exactNumber;
		double number;
		if (context.SupportsWriting())
		{
			exactNumber = (decimal)arguments[0].GetNumber(context);
			if (exactNumber == 0.0m)
			{
				return 1;
			}
			result = (int)WorkbookHelpers.RoundToMultiple(exactNumber, (exactNumber >= decimal.Zero) ? 1.0m : -1.0m, true);
		}
		else
		{
			number = arguments[0].GetNumber(context);
			if (number == 0.0)
			{
				return 1;
			}
			result = (int)WorkbookHelpers.RoundToMultiple(number, number >= 0.0 ? 1.0 : (-1.0), true);
		}
		// An even rounded result is moved one step further from zero with Math.Sign, so 4 becomes
		// 5 and −4 becomes −5.
		if ((result & 1) == 0)
		{
			result += Math.Sign(result);
		}
		return result;
	}
	
	public static object Power(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Pow(arguments[0].GetNumber(context), arguments[1].GetNumber(context));
	}
	
	/// <summary>
	/// Negative input raises a Number error, so callers never receive the NaN that Math.Sqrt would
	/// return.
	/// </summary>
	public static object Sqrt(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		number = arguments[0].GetNumber(context);
		if (number < 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529024));
		}
		return Math.Sqrt(number);
	}
	
	/// <summary>
	/// Multiplies by a fixed factor, so an input of 180 yields Math.PI to double precision.
	/// </summary>
	public static object Radians(IList<Argument> arguments, DataConverterBase context)
	{
		return arguments[0].GetNumber(context) * 0.017453292519943295;
	}
	
	public static object Rand(IList<Argument> arguments, DataConverterBase context)
	{
		return random.NextDouble();
	}
	
	/// <summary>
	/// Random.Next excludes its upper bound, so top + 1 makes top reachable. When top equals
	/// int.MaxValue, adding one would overflow, so the bound stays as is.
	/// </summary>
	public static object RandBetween(IList<Argument> arguments, DataConverterBase context)
	{
		int bottom;
		int top;
		bottom = (int)arguments[0].GetNumber(context);
		top = (int)arguments[1].GetNumber(context);
		return random.Next(bottom, top == int.MaxValue ? top : top + 1);
	}
	
	/// <summary>
	/// Rounds half away from zero. Non-negative digits round directly at that many decimal places.
	/// </summary>
	public static object Round(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		int digits;
		number = arguments[0].GetNumber(context);
		digits = (int)arguments[1].GetNumber(context);
		if (digits >= 0)
		{
			if (context.SupportsWriting())
			{
				return (double)Math.Round((decimal)ValueConverter.NormalizeDouble(number), digits, MidpointRounding.AwayFromZero);
			}
			return Math.Round(ValueConverter.NormalizeDouble(number), digits, MidpointRounding.AwayFromZero);
		}
		// For negative digits the variable is reused as a power-of-ten factor. For example, 1250
		// with −2 gives factor 100, then 12.5 rounds to 13, then 1300.
		digits = (int)Math.Pow(10.0, (double)(-digits));
		number /= digits;
		if (context.SupportsWriting())
		{
			return (double)Math.Round((decimal)ValueConverter.NormalizeDouble(number), 0, MidpointRounding.AwayFromZero) * digits;
		}
		return Math.Round(ValueConverter.NormalizeDouble(number), 0, MidpointRounding.AwayFromZero) * digits;
	}
	
	/// <summary>
	/// Converts the digit count into a step. For example, 2 gives 0.01, −1 gives 10 and 0 gives 1.
	/// The number is then rounded to a multiple of that step carrying the number's sign, with
	/// direction flag true.
	/// </summary>
	public static object RoundUp(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		double step;
		number = arguments[0].GetNumber(context);
		step = arguments[1].GetNumber(context);
		if (step == 0.0)
		{
			step = 1.0;
		}
		else if (step >= 0.0)
		{
			step = 1.0 / Math.Pow(10.0, step);
		}
		else
		{
			step = Math.Pow(10.0, -step);
		}
		if (context.SupportsWriting())
		{
			return (double)WorkbookHelpers.RoundToMultiple((decimal)number, (decimal)number < 0.0m ? (-(decimal)step) : (decimal)step, true);
		}
		return WorkbookHelpers.RoundToMultiple(number, number < 0.0 ? (-step) : step, true);
	}
	
	/// <summary>
	/// Identical to RoundUp except for the false direction flag passed to RoundToMultiple.
	/// </summary>
	public static object RoundDown(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		double step;
		number = arguments[0].GetNumber(context);
		step = arguments[1].GetNumber(context);
		if (step == 0.0)
		{
			step = 1.0;
		}
		else if (step >= 0.0)
		{
			step = 1.0 / Math.Pow(10.0, step);
		}
		else
		{
			step = Math.Pow(10.0, -step);
		}
		if (context.SupportsWriting())
		{
			return (double)WorkbookHelpers.RoundToMultiple((decimal)number, (decimal)number < 0.0m ? (-(decimal)step) : (decimal)step, false);
		}
		return WorkbookHelpers.RoundToMultiple(number, number < 0.0 ? (-step) : step, false);
	}
	
	/// <summary>
	/// Rounds number to the nearest multiple. Zero in either argument returns the int 0, and
	/// arguments of opposite signs raise a Number error.
	/// </summary>
	public static object Mround(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		double multiple;
		number = arguments[0].GetNumber(context);
		multiple = arguments[1].GetNumber(context);
		if (number == 0.0 || multiple == 0.0)
		{
			return 0;
		}
		if (number > 0.0 && multiple < 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529198));
		}
		if (number < 0.0 && multiple > 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535529125));
		}
		MidpointRounding mode;
		if (multiple % 1.0 == 0.0)
		{
			mode = MidpointRounding.AwayFromZero;
		}
		else
		{
			mode = MidpointRounding.AwayFromZero;
		}
		if (context.SupportsWriting())
		{
			decimal exactQuotient;
			// Divides and rounds the quotient to a whole number, then scales back. For example, 10
			// with multiple 3 gives 3.33, which rounds to 3, giving 9.
			exactQuotient = (decimal)number / (decimal)multiple;
			return (double)(Math.Round(exactQuotient, 0, mode) * (decimal)multiple);
		}
		double quotient;
		quotient = number / multiple;
		return Math.Round(quotient, 0, mode) * multiple;
	}
	
	/// <summary>
	/// Returns an int of −1, 0 or 1. Math.Sign throws ArithmeticException for NaN.
	/// </summary>
	public static object Sign(IList<Argument> arguments, DataConverterBase context)
	{
		return Math.Sign(arguments[0].GetNumber(context));
	}
	
	/// <summary>
	/// Cuts toward zero through int casts, with digits defaulting to 0. The result is an int when
	/// digits is 0 or negative and a double when digits is positive.
	/// </summary>
	public static object Trunc(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		int digits;
		number = arguments[0].GetNumber(context);
		digits = arguments.Count > 1 ? (int)arguments[1].GetNumber(context) : 0;
		if (digits == 0)
		{
			return (int)number;
		}
		// Positive digits scale up, truncate and scale back. For example, 3.789 with 2 gives
		// 378.9, then 378, then 3.78.
		if (digits > 0)
		{
			digits = (int)Math.Pow(10.0, (double)digits);
			number *= digits;
			return (double)(int)number / (double)digits;
		}
		else
		{
			// Negative digits scale down instead. For example, 1234 with −2 gives 12.34, then 12,
			// then 1200.
			digits = (int)Math.Pow(10.0, (double)(-digits));
			number /= digits;
			return (int)number * digits;
		}
	}
	
	/// <summary>
	/// Applies one of eleven aggregates to the cells of the referenced ranges. Codes below 100 keep
	/// cells in hidden rows, and codes of 100 and above skip them.
	/// </summary>
	public static object Subtotal(IList<Argument> arguments, DataConverterBase context)
	{
		int functionNumber;
		List<Argument> values;
		int index;
		LazyCellRange range;
		functionNumber = (int)arguments[0].GetNumber(context);
		bool includeHidden;
		includeHidden = functionNumber < 100;
		values = new List<Argument>();
		// Every argument after the function number must resolve to a LazyCellRange. Any other
		// argument, such as a literal, raises a Value error.
		for (index = 1; index < arguments.Count; index++)
		{
			range = arguments[index].CreateNode(context).AsGrid() as LazyCellRange;
			if (range == null)
			{
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535529116));
			}
			foreach (ExcelCell cell in range.GetSourceRange())
			{
				// Cells whose formula contains a particular StringTable label are skipped
				// regardless of case. Cells without a formula are always considered.
				if (cell.Formula == null || cell.Formula.IndexOf(StringTable.GetLabel(-535529301), StringComparison.OrdinalIgnoreCase) < 0)
				{
					if (includeHidden || !cell.Row.Hidden)
					{
						// Each kept cell is rewrapped as a reference operand so the aggregate
						// reads it like any other argument. This requires that context is a
						// CellEvaluator.
						values.Add(new CellReferenceOperand(new CellRangeReference(((CellEvaluator)context).GetOriginCell().Parent.Parent, cell)));
					}
				}
			}
		}
		// Codes n and 100+n map to the same aggregate. For example, both 9 and 109 sum. Any code
		// outside the two sets raises a Value error.
		switch (functionNumber)
		{
			case 1:
			case 101:
				return StatisticalFunctions.Average(values, context);
			
			case 2:
			case 102:
				return StatisticalFunctions.CountNumbers(values, context);
			
			case 3:
			case 103:
				return StatisticalFunctions.CountAllNumbers(values, context);
			
			case 4:
			case 104:
				return Max(values, context);
			
			case 5:
			case 105:
				return Min(values, context);
			
			case 6:
			case 106:
				return StatisticalFunctions.Product(values, context);
			
			case 7:
			case 107:
				return StatisticalFunctions.SampleStandardDeviation(values, context);
			
			case 8:
			case 108:
				return StatisticalFunctions.PopulationStandardDeviation(values, context);
			
			case 9:
			case 109:
				return Sum(values, context);
			
			case 10:
			case 110:
				return StatisticalFunctions.SampleVariance(values, context);
			
			case 11:
			case 111:
				return StatisticalFunctions.PopulationVariance(values, context);
			
			default:
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535529253));
		}
	}
	
	/// <summary>
	/// Rounds number to a multiple of the absolute significance, with direction flag true, so the
	/// sign of significance is ignored. Significance defaults to 1, and a zero number or zero
	/// significance returns 0.0.
	/// </summary>
	public static object ScaledDivide(IList<Argument> arguments, DataConverterBase context)
	{
		double number;
		double significance;
		number = arguments[0].GetNumber(context);
		significance = arguments.Count > 1 ? arguments[1].GetNumber(context) : 1.0;
		if (number == 0.0)
		{
			return 0.0;
		}
		if (significance == 0.0)
		{
			return 0.0;
		}
		if (context.SupportsWriting())
		{
			return WorkbookHelpers.RoundToMultiple((decimal)number, Math.Abs((decimal)significance), true);
		}
		return WorkbookHelpers.RoundToMultiple(number, Math.Abs(significance), true);
	}
	
	/// <summary>
	/// Squares each value that ComputeValues yields with its flag true and adds the squares. For
	/// example, 3 and 4 give 25.
	/// </summary>
	public static object SumSq(IList<Argument> arguments, DataConverterBase context)
	{
		double total;
		total = 0.0;
		foreach (double value in WorkbookHelpers.ComputeValues(arguments, context, true))
		{
			total += Math.Pow(value, 2.0);
		}
		return total;
	}
	
	public static object Quotient(IList<Argument> arguments, DataConverterBase context)
	{
		double divisor;
		double dividend;
		dividend = arguments[0].GetNumber(context);
		divisor = arguments[1].GetNumber(context);
		// The int cast truncates toward zero, so −7 divided by 2 gives −3.5, which becomes −3.
		return (int)(dividend / divisor);
	}
	
	/// <summary>
	/// Computes the Pearson correlation of two numeric series paired by position.
	/// </summary>
	public static object Correl(IList<Argument> arguments, DataConverterBase context)
	{
		IList<double> first;
		IList<double> second;
		int index;
		double sumProducts;
		double sumSquaresFirst;
		double sumSquaresSecond;
		double deviationFirst;
		double deviationSecond;
		first = WorkbookHelpers.ComputeValues(arguments[0], context, SortMode.NumbersOnly);
		second = WorkbookHelpers.ComputeValues(arguments[1], context, SortMode.NumbersOnly);
		// Two single-value series raise a DivideByZero error. An empty first series or series of
		// unequal length raise NotAvailable.
		if (first.Count == 1 && second.Count == 1)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535529239));
		}
		if (first.Count == 0 || first.Count != second.Count)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535529416));
		}
		double meanFirst;
		double meanSecond;
		meanFirst = first.Average();
		meanSecond = second.Average();
		sumProducts = 0.0;
		sumSquaresFirst = 0.0;
		sumSquaresSecond = 0.0;
		for (index = 0; index < first.Count; index++)
		{
			// Deviations are taken as mean minus value for both series. The sign flip cancels in
			// the product and the squares, so the coefficient is unchanged.
			deviationFirst = meanFirst - first[index];
			deviationSecond = meanSecond - second[index];
			sumProducts += deviationFirst * deviationSecond;
			sumSquaresFirst += deviationFirst * deviationFirst;
			sumSquaresSecond += deviationSecond * deviationSecond;
		}
		// If either series is constant, its squared-deviation sum is zero and the division yields
		// NaN or infinity, not an exception.
		return sumProducts / Math.Sqrt(sumSquaresFirst * sumSquaresSecond);
	}
	
	/// <summary>
	/// Squares the correlation from Correl, so the errors that Correl raises propagate unchanged.
	/// </summary>
	public static object Rsq(IList<Argument> arguments, DataConverterBase context)
	{
		double correlation;
		correlation = (double)Correl(arguments, context);
		return correlation * correlation;
	}
	
	/// <summary>
	/// Builds a rows-by-columns array filled row by row. Columns, start and step each default to 1
	/// when omitted or given as a null literal.
	/// </summary>
	public static object Sequence(IList<Argument> arguments, DataConverterBase context)
	{
		int current;
		int column;
		int row;
		int columns;
		int rows;
		rows = (int)arguments[0].GetNumber(context);
		columns = 1;
		if (arguments.Count > 1 && !(arguments[1] is NullLiteralExpression))
		{
			columns = (int)arguments[1].GetNumber(context);
		}
		current = 1;
		if (arguments.Count > 2 && !(arguments[2] is NullLiteralExpression))
		{
			current = (int)arguments[2].GetNumber(context);
		}
		int step;
		step = 1;
		if (arguments.Count > 3 && !(arguments[3] is NullLiteralExpression))
		{
			step = (int)arguments[3].GetNumber(context);
		}
		object[,] values;
		values = new object[rows, columns];
		// Values run across each row before moving down. For example, 2 rows, 3 columns, start 1
		// and step 1 give [1,2,3] and [4,5,6].
		for (row = 0; row < rows; row++)
		{
			for (column = 0; column < columns; column++)
			{
				values[row, column] = current;
				current += step;
			}
		}
		return new ArrayResult(values);
	}
}
