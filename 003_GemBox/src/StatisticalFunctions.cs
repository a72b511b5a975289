/*
 * Implements a set of statistical spreadsheet functions and registers each one with a
 * FunctionTable by label, argument count and handler. Each public handler follows one path: it
 * evaluates its Argument list through the DataConverterBase, gathers numbers with
 * WorkbookHelpers.ComputeValues or ValueConverter.CollectNumbers, and either computes the result
 * here or passes the list to StatisticalFunctions2. Failures are reported by throwing
 * SpreadsheetCalculationException with an error kind rather than by returning error values.
 * Private helpers such as Product, Small, Large and GetFirstMode are shared with Aggregate, which
 * filters a cell range by row options and then picks one of nineteen calculations by number. The
 * class holds no state, so the handlers can run in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

internal static class StatisticalFunctions
{
	/// <summary>
	/// Each Register call passes a label, either a minimum and maximum argument count or one exact
	/// count, the handler, an IndexRangeSet and an optional second label. Several handlers are
	/// registered twice, once with a null final argument and once with the shared label from
	/// -535703828, so two names reach the same code. Rank is also registered a second time without
	/// that label.
	/// </summary>
	public static void RegisterFunctions(FunctionTable functionTable)
	{
		functionTable.Register(StringTable.GetLabel(-535529387), 1, 255, AverageDeviation, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535529406), 1, 255, Average, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535697574), 1, 255, AverageOfRange, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535529360), 1, 255, Mode, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535529365), 1, 255, Mode, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528549), 1, 255, GetModes, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528565), 1, 255, SampleStandardDeviation, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528569), 1, 255, SampleStandardDeviation, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535697549), 1, 255, SampleStandardDeviationStrict, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535698952), 1, 255, PopulationStandardDeviation, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528523), 1, 255, PopulationStandardDeviation, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535697591), 1, 255, PopulationStandardDeviationStrict, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528541), 1, 255, CountNumbers, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528481), 1, 255, CountAllNumbers, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535692592), 1, 255, SampleVariance, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528500), 1, 255, SampleVariance, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535697568), 1, 255, SampleVarianceStrict, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535692598), 1, 255, PopulationVariance, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528456), 1, 255, PopulationVariance, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535697593), 1, 255, PopulationVarianceStrict, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528460), 1, 255, Product, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528478), 2, 3, Rank, IndexRangeSet.FromArray(new int[]
		{
			0,
			2
		}), StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528688), 2, 3, RankAverage, IndexRangeSet.FromArray(new int[]
		{
			0,
			2
		}), StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528689), 1, 255, SumProduct, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535698010), 1, Factorial, IndexRangeSet.None, null);
		functionTable.Register(StringTable.GetLabel(-535528656), 2, FactorialDispatch, IndexRangeSet.None, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535697993), 4, BinomialDistribution, IndexRangeSet.None, null);
		functionTable.Register(StringTable.GetLabel(-535528670), 1, 255, SumSquaredDeviations, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528609), 1, CountBlank, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528640), 2, Small, IndexRangeSet.FromArray(new int[]
		{
			1
		}), null);
		functionTable.Register(StringTable.GetLabel(-535528580), 2, Large, IndexRangeSet.FromArray(new int[]
		{
			1
		}), null);
		functionTable.Register(StringTable.GetLabel(-535528600), 2, 3, Rank, IndexRangeSet.FromArray(new int[]
		{
			0,
			2
		}), null);
		functionTable.Register(StringTable.GetLabel(-535528605), 3, StudentTDistribution, IndexRangeSet.None, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528816), 2, Slope, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528820), 2, Intercept, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535698689), 3, ConfidenceInterval, IndexRangeSet.None, null);
		functionTable.Register(StringTable.GetLabel(-535528772), 3, ConfidenceInterval, IndexRangeSet.None, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535698552), 2, Frequency, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535698093), 3, Forecast, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528798), 3, Forecast, IndexRangeSet.All, StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535700875), 1, 4, LinearFit, IndexRangeSet.All, null);
		functionTable.Register(StringTable.GetLabel(-535528760), 2, 2, PercentileInclusive, IndexRangeSet.FromArray(new int[]
		{
			1
		}), null);
		functionTable.Register(StringTable.GetLabel(-535528711), 2, 2, PercentileInclusive, IndexRangeSet.FromArray(new int[]
		{
			1
		}), StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528722), 2, 2, PercentileExclusive, IndexRangeSet.FromArray(new int[]
		{
			1
		}), StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535698233), 2, 2, QuartileInclusive, IndexRangeSet.FromArray(new int[]
		{
			1
		}), null);
		functionTable.Register(StringTable.GetLabel(-535528941), 2, 2, QuartileInclusive, IndexRangeSet.FromArray(new int[]
		{
			1
		}), StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528954), 2, 2, QuartileExclusive, IndexRangeSet.FromArray(new int[]
		{
			1
		}), StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535528919), 3, 4, Aggregate, IndexRangeSet.FromArray(new int[]
		{
			0
		}), StringTable.GetLabel(-535703828));
		functionTable.Register(StringTable.GetLabel(-535698134), 2, Correlation, IndexRangeSet.All, null);
	}

	/// <summary>
	/// Returns the mean absolute deviation of the numbers, sum(|v - mean|) / count. For {1, 2, 6}
	/// the mean is 3, the deviations are 2, 1 and 3, and the result is 6 / 3 = 2.
	/// </summary>
	public static object AverageDeviation(IList<Argument> arguments, DataConverterBase converter)
	{
		IList<double> values = WorkbookHelpers.ComputeValues(arguments, converter, true);
		double mean = StatisticalFunctions2.Mean(values);
		double sum = 0.0;
		for (int i = 0; i < values.Count; i++)
		{
			sum += Math.Abs(values[i] - mean);
		}
		return sum / values.Count;
	}

	/// <summary>
	/// Average, Mode, the standard deviation, count and variance handlers pass true as the last
	/// argument of ComputeValues. AverageOfRange and the Strict variants pass false, so any
	/// difference in which values are collected lives in WorkbookHelpers.ComputeValues.
	/// </summary>
	public static object Average(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.Mean(WorkbookHelpers.ComputeValues(arguments, converter, true));
	}

	public static object AverageOfRange(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.Mean(WorkbookHelpers.ComputeValues(arguments, converter, false));
	}

	public static object Mode(IList<Argument> arguments, DataConverterBase converter)
	{
		return GetFirstMode(WorkbookHelpers.ComputeValues(arguments, converter, true));
	}

	/// <summary>
	/// Wraps each mode in its own one-element row, so the ArrayResult is a single column with one
	/// row per tied mode.
	/// </summary>
	public static object GetModes(IList<Argument> arguments, DataConverterBase converter)
	{
		return new ArrayResult(GetModes(WorkbookHelpers.ComputeValues(arguments, converter, true)).Select(mode => new object[]
		{
			mode
		}).ToArray());
	}

	private static double GetFirstMode(IList<double> values)
	{
		return GetModes(values).First();
	}

	/// <summary>
	/// Counts how often each value occurs and keeps every value that shares the highest count, in
	/// the dictionary's enumeration order. If no value occurs more than once, including an empty
	/// list, it throws NotAvailable.
	/// </summary>
	public static IList<double> GetModes(IList<double> values)
	{
		Dictionary<double, int> counts = new Dictionary<double, int>();
		foreach (double value in values)
		{
			int count;
			if (counts.TryGetValue(value, out count))
			{
				counts[value] = count + 1;
			}
			else
			{
				counts.Add(value, 1);
			}
		}
		// Seeding the list with a default pair whose count is 0 lets the first real entry replace
		// it, because every real count is at least 1.
		IList<KeyValuePair<double, int>> modes = new List<KeyValuePair<double, int>>
		{
			default(KeyValuePair<double, int>)
		};
		foreach (KeyValuePair<double, int> pair in counts)
		{
			// A higher count starts a new list; an equal count joins it as a tie. For {4, 7, 7, 4,
			// 9}, 4 and 7 both reach a count of 2 and are both returned.
			if (pair.Value > modes[0].Value)
			{
				modes = new List<KeyValuePair<double, int>> { pair };
			}
			else if (pair.Value == modes[0].Value)
			{
				modes.Add(pair);
			}
		}
		// The highest count stays at 1 when every value is distinct, so there is no mode and the
		// call fails instead of returning the seed's key.
		if (modes[0].Value <= 1)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, null);
		}
		return modes.Select(pair => pair.Key).ToList();
	}

	public static object SampleStandardDeviation(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.StandardDeviation(WorkbookHelpers.ComputeValues(arguments, converter, true), true);
	}

	public static object SampleStandardDeviationStrict(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.StandardDeviation(WorkbookHelpers.ComputeValues(arguments, converter, false), true);
	}

	public static object PopulationStandardDeviation(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.StandardDeviation(WorkbookHelpers.ComputeValues(arguments, converter, true), false);
	}

	public static object PopulationStandardDeviationStrict(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.StandardDeviation(WorkbookHelpers.ComputeValues(arguments, converter, false), false);
	}

	public static object CountNumbers(IList<Argument> arguments, DataConverterBase converter)
	{
		return WorkbookHelpers.ComputeValues(arguments, converter, true).Count;
	}

	public static object CountAllNumbers(IList<Argument> arguments, DataConverterBase converter)
	{
		return WorkbookHelpers.ComputeValues(arguments, converter, false).Count;
	}

	public static object SampleVariance(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.Variance(WorkbookHelpers.ComputeValues(arguments, converter, true), true);
	}

	public static object SampleVarianceStrict(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.Variance(WorkbookHelpers.ComputeValues(arguments, converter, false), true);
	}

	public static object PopulationVariance(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.Variance(WorkbookHelpers.ComputeValues(arguments, converter, true), false);
	}

	public static object PopulationVarianceStrict(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.Variance(WorkbookHelpers.ComputeValues(arguments, converter, false), false);
	}

	public static object Product(IList<Argument> arguments, DataConverterBase converter)
	{
		return Product(WorkbookHelpers.ComputeValues(arguments, converter, true));
	}

	/// <summary>
	/// An empty list returns 0 rather than the multiplicative identity 1. Aggregate's case 6 uses
	/// this helper as well.
	/// </summary>
	private static double Product(IList<double> values)
	{
		if (values.Count == 0)
		{
			return 0.0;
		}
		double product = 1.0;
		foreach (double value in values)
		{
			product *= value;
		}
		return product;
	}

	/// <summary>
	/// Ranks the first argument within the numbers of the second argument after sorting them in
	/// ascending order. With a non-zero third argument it finds the first matching index i and
	/// returns i + 1, which is the ascending rank. Otherwise it scans from the end and returns
	/// Count - j, the descending rank. For {3, 5, 5, 8} and 5, the ascending rank is 2 and the
	/// descending scan stops at j = 2, giving 2. Ties get the best rank, and a number not in the
	/// list throws NotAvailable.
	/// </summary>
	public static object Rank(IList<Argument> arguments, DataConverterBase converter)
	{
		double number = arguments[0].EvaluateNumber(converter);
		List<double> values = new List<double>();
		ValueConverter.CollectNumbers(arguments[1].Evaluate(converter), values, converter, SortMode.NumbersOnly);
		// An empty reference fails before sorting, with its own label, separately from the
		// no-match error at the end.
		if (values.Count == 0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535528871));
		}
		values.Sort();
		if (arguments.Count == 3 && arguments[2].EvaluateNumber(converter) != 0.0)
		{
			for (int i = 0; i < values.Count; i++)
			{
				if (values[i] == number)
				{
					return i + 1;
				}
			}
		}
		else
		{
			for (int j = values.Count - 1; j >= 0; j--)
			{
				if (values[j] == number)
				{
					return values.Count - j;
				}
			}
		}
		throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535528838));
	}

	/// <summary>
	/// Works like Rank but collects the rank of every equal value and returns their average. For
	/// {3, 5, 5, 8} and 5 in descending order, j = 2 gives rank 2 and j = 1 gives rank 3, so the
	/// result is 2.5.
	/// </summary>
	public static object RankAverage(IList<Argument> arguments, DataConverterBase converter)
	{
		double number = arguments[0].EvaluateNumber(converter);
		List<double> values = new List<double>();
		ValueConverter.CollectNumbers(arguments[1].Evaluate(converter), values, converter, SortMode.NumbersOnly);
		if (values.Count == 0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535528871));
		}
		values.Sort();
		List<double> ranks = new List<double>();
		if (arguments.Count == 3 && arguments[2].EvaluateNumber(converter) != 0.0)
		{
			for (int i = 0; i < values.Count; i++)
			{
				if (values[i] == number)
				{
					ranks.Add((double)(i + 1));
				}
			}
		}
		else
		{
			for (int j = values.Count - 1; j >= 0; j--)
			{
				if (values[j] == number)
				{
					ranks.Add((double)(values.Count - j));
				}
			}
		}
		if (ranks.Count == 0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535528838));
		}
		double sum = 0.0;
		foreach (double rank in ranks)
		{
			sum += rank;
		}
		return sum / ranks.Count;
	}

	/// <summary>
	/// Each argument must form a grid with the same row and column counts as the first one, or a
	/// Value error is thrown. The cell values are then multiplied position by position and the
	/// products are summed. For {1, 2} and {3, 4} the result is 1*3 + 2*4 = 11. With a single
	/// argument the values are simply added.
	/// </summary>
	public static object SumProduct(IList<Argument> arguments, DataConverterBase converter)
	{
		int columnCount = -1;
		int rowCount = -1;
		foreach (Argument argument in arguments)
		{
			IMatrixView matrix = argument.EvaluateReference(converter).AsGrid();
			if (columnCount < 0)
			{
				columnCount = matrix.ColumnCount();
				rowCount = matrix.RowCount();
			}
			else if (columnCount != matrix.ColumnCount() || rowCount != matrix.RowCount())
			{
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535528036));
			}
		}
		IList<double>[] valueLists = new List<double>[arguments.Count];
		for (int i = 0; i < arguments.Count; i++)
		{
			// Each list is built separately with SortMode.NumbersOnlyZero. The product loop below
			// reads values[j] for every j below rows * columns, so it depends on each list holding
			// one entry per cell.
			valueLists[i] = WorkbookHelpers.ComputeValues(new Argument[] { arguments[i] }, converter, SortMode.NumbersOnlyZero);
		}
		double sum = 0.0;
		if (valueLists.Length == 1)
		{
			foreach (double value in valueLists[0])
			{
				sum += value;
			}
		}
		else
		{
			int cellCount = columnCount * rowCount;
			for (int j = 0; j < cellCount; j++)
			{
				double product = 1.0;
				foreach (IList<double> values in valueLists)
				{
					product *= values[j];
				}
				sum += product;
			}
		}
		return sum;
	}

	/// <summary>
	/// Returns StatisticalFunctions2.NormalCdfErf of the single number argument.
	/// </summary>
	public static object Factorial(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.NormalCdfErf(arguments[0].EvaluateNumber(converter));
	}

	/// <summary>
	/// A true second argument selects StatisticalFunctions2.NormalCdfErf; false selects
	/// StatisticalFunctions2.StandardNormalDensity. Both receive the same first number.
	/// </summary>
	public static object FactorialDispatch(IList<Argument> arguments, DataConverterBase converter)
	{
		double value = arguments[0].EvaluateNumber(converter);
		return arguments[1].EvaluateBoolean(converter) ? StatisticalFunctions2.NormalCdfErf(value) : StatisticalFunctions2.StandardNormalDensity(value);
	}

	/// <summary>
	/// Reads x, mean, standard deviation and a cumulative flag, then calls GeneralNormalCdf when
	/// the flag is true and GeneralNormalDensity when it is false. Only a negative deviation is
	/// rejected here, with a Number error, so zero is passed on to StatisticalFunctions2.
	/// </summary>
	public static object BinomialDistribution(IList<Argument> arguments, DataConverterBase converter)
	{
		double x = arguments[0].EvaluateNumber(converter);
		double mean = arguments[1].EvaluateNumber(converter);
		double standardDeviation = arguments[2].EvaluateNumber(converter);
		bool cumulative = arguments[3].EvaluateBoolean(converter);
		if (standardDeviation < 0.0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535528007));
		}
		return cumulative ? StatisticalFunctions2.GeneralNormalCdf(x, mean, standardDeviation) : StatisticalFunctions2.GeneralNormalDensity(x, mean, standardDeviation);
	}

	/// <summary>
	/// Returns StatisticalFunctions2.Median of the collected numbers.
	/// </summary>
	public static object SumSquaredDeviations(IList<Argument> arguments, DataConverterBase converter)
	{
		return StatisticalFunctions2.Median(WorkbookHelpers.ComputeValues(arguments, converter, true));
	}

	/// <summary>
	/// Counts null items and empty strings. A value that is not IEnumerable is wrapped in a
	/// one-element array, so a lone null still counts as one. Any other item, including a non-empty
	/// string or a number, is skipped by the continue.
	/// </summary>
	public static object CountBlank(IList<Argument> arguments, DataConverterBase converter)
	{
		object value = arguments[0].Evaluate(converter);
		IEnumerable items = value as IEnumerable;
		if (!(value is IEnumerable))
		{
			items = new object[] { value };
		}
		int count = 0;
		foreach (object item in items)
		{
			if (item != null)
			{
				string text = item as string;
				if (text == null || text.Length != 0)
				{
					continue;
				}
			}
			count++;
		}
		return count;
	}

	/// <summary>
	/// Only the first argument supplies values. Convert.ToInt32 rounds k to the nearest integer,
	/// with halves going to the even neighbour: 2.5 becomes 2 and 3.5 becomes 4. An empty list, or
	/// a k outside 1..Count, gives a Number error.
	/// </summary>
	public static object Small(IList<Argument> arguments, DataConverterBase converter)
	{
		IList<double> values = WorkbookHelpers.ComputeValues(new Argument[] { arguments[0] }, converter, true);
		int k = Convert.ToInt32(arguments[1].EvaluateNumber(converter));
		if (values.Count == 0 || k <= 0 || values.Count < k)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535527985));
		}
		return Small(values, k);
	}

	/// <summary>
	/// Checks the range again because Aggregate reaches this overload directly. It sorts ascending
	/// and takes the k-th element counting from 1, so for {9, 1, 4} and k = 2 the result is 4.
	/// </summary>
	private static object Small(IList<double> values, int k)
	{
		if (k < 1 || k > values.Count)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535527985));
		}
		return values.OrderBy(value => value).ToList()[k - 1];
	}

	/// <summary>
	/// Unlike Small, this casts k with (int), which truncates toward zero: 2.9 becomes 2. An empty
	/// set of numbers fails before k is read.
	/// </summary>
	public static object Large(IList<Argument> arguments, DataConverterBase converter)
	{
		List<double> values = new List<double>();
		ValueConverter.CollectNumbers(arguments[0].Evaluate(converter), values, converter, SortMode.NumbersOnly);
		if (values.Count == 0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535528174));
		}
		int k = (int)arguments[1].EvaluateNumber(converter);
		return Large((IList<double>)values, k);
	}

	/// <summary>
	/// Sorts in descending order and takes index k - 1, so for {9, 1, 4} and k = 1 the result is 9.
	/// A k outside 1..Count throws Number. Aggregate's case 14 also uses this overload.
	/// </summary>
	private static object Large(IList<double> values, int k)
	{
		if (k < 1 || k > values.Count)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535528130));
		}
		List<double> sorted = values.OrderByDescending(value => value).ToList();
		return sorted[k - 1];
	}

	/// <summary>
	/// The degrees of freedom are truncated to an integer before the check, so 1.7 passes as 1 and
	/// 0.9 fails as 0. The flag selects StudentTCdf when true and StudentTDensity when false.
	/// </summary>
	public static object StudentTDistribution(IList<Argument> arguments, DataConverterBase converter)
	{
		double x = arguments[0].EvaluateNumber(converter);
		int degreesOfFreedom = (int)arguments[1].EvaluateNumber(converter);
		bool cumulative = arguments[2].EvaluateBoolean(converter);
		if (degreesOfFreedom < 1)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, StringTable.GetLabel(-535528111));
		}
		return cumulative ? StatisticalFunctions2.StudentTCdf(x, degreesOfFreedom) : StatisticalFunctions2.StudentTDensity(x, degreesOfFreedom);
	}

	/// <summary>
	/// Known y values come from the first argument and known x values from the second. No count
	/// check is made here; mismatched lengths are left to StatisticalFunctions2.Slope. Intercept
	/// below follows the same pattern.
	/// </summary>
	public static object Slope(IList<Argument> arguments, DataConverterBase converter)
	{
		List<double> knownYs = new List<double>();
		ValueConverter.CollectNumbers(arguments[0].Evaluate(converter), knownYs, converter, SortMode.NumbersOnly);
		List<double> knownXs = new List<double>();
		ValueConverter.CollectNumbers(arguments[1].Evaluate(converter), knownXs, converter, SortMode.NumbersOnly);
		return StatisticalFunctions2.Slope(knownYs, knownXs);
	}

	public static object Intercept(IList<Argument> arguments, DataConverterBase converter)
	{
		List<double> knownYs = new List<double>();
		ValueConverter.CollectNumbers(arguments[0].Evaluate(converter), knownYs, converter, SortMode.NumbersOnly);
		List<double> knownXs = new List<double>();
		ValueConverter.CollectNumbers(arguments[1].Evaluate(converter), knownXs, converter, SortMode.NumbersOnly);
		return StatisticalFunctions2.Intercept(knownYs, knownXs);
	}

	/// <summary>
	/// Computes z(1 - alpha) * standardDeviation / sqrt(size), with z taken from
	/// StatisticalFunctions2.ZScoreForConfidence. None of the three inputs is range-checked here.
	/// </summary>
	public static object ConfidenceInterval(IList<Argument> arguments, DataConverterBase converter)
	{
		double alpha = arguments[0].EvaluateNumber(converter);
		double standardDeviation = arguments[1].EvaluateNumber(converter);
		double size = arguments[2].EvaluateNumber(converter);
		return StatisticalFunctions2.ZScoreForConfidence(1.0 - alpha) * standardDeviation / Math.Sqrt(size);
	}

	/// <summary>
	/// Builds a column with one row per bin plus a final overflow row. Row i holds the count of
	/// data values greater than the next lower bin and at most bin i. For data {1, 2, 5, 9} and
	/// bins {5, 2}, the sorted bins are {2, 5}: bin 2 at row 1 counts 1 and 2, bin 5 at row 0
	/// counts 5, and the last row counts 9, giving [1, 2, 1].
	/// </summary>
	public static object Frequency(IList<Argument> arguments, DataConverterBase converter)
	{
		List<object> data = ((IEnumerable<object>)arguments[0].EvaluateReference(converter).AsGrid()).ToList();
		// Bin cells that TryGetNumber cannot turn into a number are dropped, so the result only
		// has rows for numeric bins.
		List<double> bins = ((IEnumerable<object>)arguments[1].EvaluateReference(converter).AsGrid())
			.Select(value => ValueConverter.TryGetNumber(value, converter))
			.Where(value => value.HasValue)
			.Cast<double>()
			.ToList();
		List<double> sortedBins = bins.OrderBy(value => value).ToList();
		HashSet<int> usedIndexes = new HashSet<int>();
		object[,] result = new object[bins.Count + 1, 1];
		for (int i = 0; i < sortedBins.Count; i++)
		{
			// Results are written back in the bins' original order. For duplicate bin values,
			// usedIndexes makes each later copy take the next unused original index. Because that
			// copy's lower limit equals its upper limit, its count is 0.
			int index = bins.IndexOf(sortedBins[i]);
			while (usedIndexes.Contains(index))
			{
				index = bins.IndexOf(sortedBins[i], index + 1);
			}
			usedIndexes.Add(index);
			double lowerLimit = i > 0 ? sortedBins[i - 1] : double.MinValue;
			double upperLimit = sortedBins[i];
			result[index, 0] = data.Count(value => IsInRange(value, lowerLimit, upperLimit, converter));
		}
		// The overflow row counts values above the largest bin. result.Length works as the row
		// count here because the array has exactly one column.
		double lastLimit = sortedBins[sortedBins.Count - 1];
		result[result.Length - 1, 0] = data.Count(value => IsInRange(value, lastLimit, double.MaxValue, converter));
		return new ArrayResult(result);
	}

	/// <summary>
	/// Cells that are not numeric are never counted in any bin or in the overflow row. The interval
	/// is open at the bottom and closed at the top.
	/// </summary>
	private static bool IsInRange(object value, double lowerLimit, double upperLimit, DataConverterBase converter)
	{
		if (!ValueConverter.IsNumeric(value))
		{
			return false;
		}
		double number = ValueConverter.ToNumber(value, converter);
		return number > lowerLimit && number <= upperLimit;
	}

	/// <summary>
	/// Fits a least-squares line with slope sum((x - meanX)(y - meanY)) / sum((x - meanX)^2) and
	/// intercept meanY - slope * meanX, then evaluates it at x. For xs {1, 2, 3}, ys {2, 4, 6} and
	/// x = 4: meanX = 2, meanY = 4, slope = 4 / 2 = 2, and the result is 4 - 4 + 8 = 8.
	/// </summary>
	private static object Forecast(IList<Argument> arguments, DataConverterBase converter)
	{
		double x = arguments[0].EvaluateNumber(converter);
		List<double> knownYs = new List<double>();
		ValueConverter.CollectNumbers(arguments[1].Evaluate(converter), knownYs, converter, SortMode.NumbersOnly);
		List<double> knownXs = new List<double>();
		ValueConverter.CollectNumbers(arguments[2].Evaluate(converter), knownXs, converter, SortMode.NumbersOnly);
		// The two lists must be non-empty and of equal length, because the slope lambda indexes
		// knownYs with each x's position.
		if (knownXs.Count == 0 || knownYs.Count == 0 || knownXs.Count != knownYs.Count)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535528296));
		}
		double meanX = knownXs.Average();
		double meanY = knownYs.Average();
		double slope = knownXs.Select((d, i) => (d - meanX) * (knownYs[i] - meanY)).Sum() / knownXs.Sum(d => Math.Pow(d - meanX, 2.0));
		return meanY - slope * meanX + slope * x;
	}

	/// <summary>
	/// Returns a one-row jagged array of coefficients. With one argument, the x values are
	/// generated as 1..n to match the n y values. For ys {3, 5, 7}, the xs are {1, 2, 3}.
	/// </summary>
	public static object LinearFit(IList<Argument> arguments, DataConverterBase converter)
	{
		if (arguments.Count == 1)
		{
			List<double> knownYs = new List<double>();
			List<double> knownXs = new List<double>();
			ValueConverter.CollectNumbers(arguments[0].Evaluate(converter), knownYs, converter, SortMode.NumbersOnly);
			knownXs.AddRange(Enumerable.Range(1, knownYs.Count).Select(index => (double)index));
			return new object[][]
			{
				new object[]
				{
					StatisticalFunctions2.Slope(knownYs, knownXs),
					StatisticalFunctions2.Intercept(knownYs, knownXs)
				}
			};
		}
		// Both references must be IMatrixView; otherwise control falls through to the Reference
		// error at the end of the method.
		IMatrixView yMatrix = arguments[0].EvaluateReference(converter) as IMatrixView;
		if (yMatrix != null)
		{
			IMatrixView xMatrix = arguments[1].EvaluateReference(converter) as IMatrixView;
			if (xMatrix != null)
			{
				// The y values must be a single row or a single column. A column needs as many
				// rows as x, and a row needs as many columns as x. Otherwise a Reference error is
				// thrown.
				if (yMatrix.ColumnCount() > 1 && yMatrix.RowCount() > 1)
				{
					throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535528271));
				}
				if ((yMatrix.ColumnCount() == 1 && yMatrix.RowCount() != xMatrix.RowCount()) || (yMatrix.RowCount() == 1 && yMatrix.ColumnCount() != xMatrix.ColumnCount()))
				{
					throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535528255));
				}
				// The intercept flag defaults to true when the third argument is absent.
				bool computeIntercept = arguments.Count < 3 || arguments[2].EvaluateBoolean(converter);
				bool returnStatistics = arguments.Count >= 4 && arguments[3].EvaluateBoolean(converter);
				// A 1x1 y counts as a column, so x is then read column by column.
				bool isColumn = yMatrix.ColumnCount() == 1;
				bool isSingleX = isColumn
					? (xMatrix.ColumnCount() == 1)
					: (xMatrix.RowCount() == 1);
				int variableCount = (isColumn ? xMatrix.ColumnCount() : xMatrix.RowCount());
				int observationCount = (isColumn ? xMatrix.RowCount() : xMatrix.ColumnCount());
				List<double> knownYs = new List<double>();
				ValueConverter.CollectNumbers(arguments[0].Evaluate(converter), knownYs, converter, SortMode.NumbersOnly);
				if (isSingleX)
				{
					List<double> knownXs = new List<double>();
					ValueConverter.CollectNumbers(arguments[1].Evaluate(converter), knownXs, converter, SortMode.NumbersOnly);
					if (computeIntercept)
					{
						return new object[][]
						{
							new object[]
							{
								StatisticalFunctions2.Slope(knownYs, knownXs),
								StatisticalFunctions2.Intercept(knownYs, knownXs)
							}
						};
					}
					// Without an intercept, the single-x fit uses SlopeThroughOrigin and reports 0
					// as the intercept.
					return new object[][]
					{
						new object[]
						{
							StatisticalFunctions2.SlopeThroughOrigin(knownYs, knownXs),
							0.0
						}
					};
				}
				double[][] yValues = new double[][] { knownYs.ToArray() };
				double[][] xValues;
				// For several x variables with an intercept, a row of ones is placed first and
				// variableCount grows by one. For a 5-row y and a 5x2 x, xValues gets three
				// arrays: five 1s, then x column 0, then x column 1.
				if (computeIntercept)
				{
					variableCount++;
					xValues = new double[variableCount][];
					xValues[0] = Enumerable.Repeat(1, observationCount).Select(value => (double)value).ToArray();
				}
				else
				{
					xValues = new double[variableCount][];
				}
				// The loop covers only the real x lines. With an intercept each line is shifted
				// one slot up, so slot 0 keeps the ones row.
				for (int i = 0; i < (computeIntercept ? (variableCount - 1) : variableCount); i++)
				{
					IMatrixView line = (isColumn ? xMatrix.GetColumnGrid(i) : xMatrix.GetRowGrid(i));
					List<double> values = new List<double>();
					ValueConverter.CollectNumbers(line, values, converter, SortMode.NumbersOnly);
					xValues[computeIntercept ? (i + 1) : i] = values.ToArray();
				}
				IEnumerable<double> coefficients = StatisticalFunctions2.ReverseSolution(yValues, xValues);
				if (!computeIntercept)
				{
					// Without an intercept, a trailing 0 is appended after the solved
					// coefficients.
					coefficients = new List<double>(coefficients) { 0.0 };
				}
				return new object[][]
				{
					coefficients.Cast<object>().ToArray()
				};
			}
		}
		throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Reference, StringTable.GetLabel(-535528336));
	}

	public static object PercentileInclusive(IList<Argument> arguments, DataConverterBase converter)
	{
		return ComputePercentile(arguments, converter, PercentileMode.Inc);
	}

	public static object PercentileExclusive(IList<Argument> arguments, DataConverterBase converter)
	{
		return ComputePercentile(arguments, converter, PercentileMode.Exc);
	}

	/// <summary>
	/// The percentile handlers read values only from the first argument. k goes to
	/// StatisticalFunctions2.Percentile unchanged, so any range check on k happens there.
	/// </summary>
	private static object ComputePercentile(IList<Argument> arguments, DataConverterBase converter, PercentileMode mode)
	{
		IList<double> values = WorkbookHelpers.ComputeValues(arguments[0], converter, SortMode.NumbersOnly);
		double k = arguments[1].EvaluateNumber(converter);
		return StatisticalFunctions2.Percentile(values, k, mode);
	}

	public static object QuartileInclusive(IList<Argument> arguments, DataConverterBase converter)
	{
		IList<double> values = WorkbookHelpers.ComputeValues(arguments[0], converter, SortMode.NumbersOnly);
		double quart = arguments[1].EvaluateNumber(converter);
		// A quartile number becomes a fraction by dividing by 4, so quartile 1 becomes 0.25 and
		// quartile 2 becomes 0.5. QuartileExclusive below does the same with PercentileMode.Exc.
		return StatisticalFunctions2.Percentile(values, quart / 4.0, PercentileMode.Inc);
	}

	public static object QuartileExclusive(IList<Argument> arguments, DataConverterBase converter)
	{
		IList<double> values = WorkbookHelpers.ComputeValues(arguments[0], converter, SortMode.NumbersOnly);
		double quart = arguments[1].EvaluateNumber(converter);
		return StatisticalFunctions2.Percentile(values, quart / 4.0, PercentileMode.Exc);
	}

	/// <summary>
	/// The function number and the options number are both truncated to integers. The third
	/// argument must resolve to a LazyCellRange, or a Value error is thrown. k defaults to 0 when
	/// there is no fourth argument, and only cases 14 to 19 read it.
	/// </summary>
	public static object Aggregate(IList<Argument> arguments, DataConverterBase converter)
	{
		int functionNumber = (int)arguments[0].EvaluateNumber(converter);
		RowFilter options = GetAggregateOptions((int)arguments[1].EvaluateNumber(converter));
		LazyCellRange range = arguments[2].EvaluateReference(converter).AsGrid() as LazyCellRange;
		if (range == null)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527549));
		}
		double k = ((arguments.Count > 3) ? arguments[3].EvaluateNumber(converter) : 0.0);
		// Function 3 collects with SortMode.IncludeOnlyNumbers and every other function uses
		// ThrowIfNonNumber. That setting is all that separates case 3 from case 2, since both
		// return the count of collected values.
		SortMode checkType = ((functionNumber == 3) ? SortMode.IncludeOnlyNumbers : SortMode.ThrowIfNonNumber);
		IList<double> values = CollectAggregateValues(range, options, converter, checkType);
		switch (functionNumber)
		{
		case 1:
			return StatisticalFunctions2.Mean(values);
		case 2:
			return values.Count;
		case 3:
			return values.Count;
		case 4:
			return values.Max();
		case 5:
			return values.Min();
		case 6:
			return Product(values);
		case 7:
			return StatisticalFunctions2.StandardDeviation(values, true);
		case 8:
			return StatisticalFunctions2.StandardDeviation(values, false);
		case 9:
			return values.Sum();
		case 10:
			return StatisticalFunctions2.Variance(values, true);
		case 11:
			return StatisticalFunctions2.Variance(values, false);
		case 12:
			return StatisticalFunctions2.Median(values);
		case 13:
			return GetFirstMode(values);
		case 14:
			return Large(values, (int)k);
		case 15:
			return Small(values, (int)k);
		case 16:
			return StatisticalFunctions2.Percentile(values, k, PercentileMode.Inc);
		case 17:
			return StatisticalFunctions2.Percentile(values, k / 4.0, PercentileMode.Inc);
		case 18:
			return StatisticalFunctions2.Percentile(values, k, PercentileMode.Exc);
		case 19:
			return StatisticalFunctions2.Percentile(values, k / 4.0, PercentileMode.Exc);
		// A function number outside 1..19 is rejected with a Value error after the values have
		// already been collected.
		default:
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527477));
		}
	}

	/// <summary>
	/// The unequal-count check runs first, so one empty list paired with one non-empty list gives
	/// NotAvailable. Only two empty lists reach the DivideByZero error.
	/// </summary>
	public static object Correlation(IList<Argument> arguments, DataConverterBase converter)
	{
		List<double> first = new List<double>();
		List<double> second = new List<double>();
		ValueConverter.CollectNumbers(arguments[0].Evaluate(converter), first, converter, SortMode.NumbersOnly);
		ValueConverter.CollectNumbers(arguments[1].Evaluate(converter), second, converter, SortMode.NumbersOnly);
		if (first.Count != second.Count)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535527446));
		}
		if (first.Count == 0 || second.Count == 0)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535527647));
		}
		return StatisticalFunctions2.Correlation(first, second);
	}

	/// <summary>
	/// Walks the source cells of the range and skips a cell for each reason enabled in options: its
	/// row is hidden, or its formula contains either of two labels (ignoring case). A cell whose
	/// value throws SpreadsheetCalculationException is skipped when the Errors flag is set and
	/// rethrown otherwise. The remaining values are collected as numbers using checkType.
	/// </summary>
	private static IList<double> CollectAggregateValues(LazyCellRange range, RowFilter options, DataConverterBase converter, SortMode checkType)
	{
		List<double> values = new List<double>();
		foreach (ExcelCell cell in range.GetSourceRange())
		{
			if ((options & RowFilter.HiddenRows) != 0 && cell.Row.Hidden)
			{
				continue;
			}
			if ((options & RowFilter.NestedSubtotalOrAggregateFunction) != 0 && cell.Formula != null && (StringHelper.Contains(cell.Formula, StringTable.GetLabel(-535529301), StringComparison.OrdinalIgnoreCase) || StringHelper.Contains(cell.Formula, StringTable.GetLabel(-535527567), StringComparison.OrdinalIgnoreCase)))
			{
				continue;
			}
			object value;
			try
			{
				value = range.GetValueSelector()(cell);
			}
			catch (SpreadsheetCalculationException)
			{
				if ((options & RowFilter.Errors) == 0)
				{
					throw;
				}
				continue;
			}
			ValueConverter.CollectNumbers(value, values, converter, checkType);
		}
		return values;
	}

	/// <summary>
	/// Maps options 0 to 7 onto filter flags. Options 0 to 3 add NestedSubtotalOrAggregateFunction
	/// and options 4 to 7 drop it. Within each group, bit 0 adds HiddenRows and bit 1 adds Errors:
	/// option 3 (binary 11) gives all three flags, and option 6 gives Errors alone. Any other
	/// number throws a Value error.
	/// </summary>
	private static RowFilter GetAggregateOptions(int option)
	{
		switch (option)
		{
		case 0:
			return RowFilter.NestedSubtotalOrAggregateFunction;
		case 1:
			return RowFilter.HiddenRows | RowFilter.NestedSubtotalOrAggregateFunction;
		case 2:
			return RowFilter.Errors | RowFilter.NestedSubtotalOrAggregateFunction;
		case 3:
			return RowFilter.HiddenRows | RowFilter.Errors | RowFilter.NestedSubtotalOrAggregateFunction;
		case 4:
			return RowFilter.None;
		case 5:
			return RowFilter.HiddenRows;
		case 6:
			return RowFilter.Errors;
		case 7:
			return RowFilter.HiddenRows | RowFilter.Errors;
		default:
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527582));
		}
	}
}
