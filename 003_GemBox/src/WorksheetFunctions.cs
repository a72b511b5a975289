/*
 * Implements worksheet functions that test cell ranges against criteria and then count the
 * matching positions or sum, average, or take the maximum or minimum of the numbers found there.
 * RegisterFunctions adds each handler to a FunctionTable. The handlers take criterion arguments
 * either singly or as range-and-criterion pairs. They share helpers that resolve arguments into
 * LazyCellRange and Criterion lists. Those helpers advance one cursor per range in lockstep and
 * keep a position only when every criterion accepts its cursor's current value. For the aggregate
 * handlers, the value at that position is read from a separate value range.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class WorksheetFunctions
{
	public static void RegisterFunctions(FunctionTable table)
	{
		// Each registration passes an index set that matches where its handler reads criteria. The
		// single-criterion handlers read index 1, the paired handlers read every second index from
		// 1, and the value-range handlers read every second index from 2.
		table.Register(StringTable.GetLabel(-535533493), 2, EvaluateSingleCriterionPair, IndexRangeSet.FromArray(new int[] { 1 }), null);
		table.Register(StringTable.GetLabel(-535703053), 2, int.MaxValue, EvaluateCriteriaPairs, IndexRangeSet.EvenFrom(1), null);
		table.Register(StringTable.GetLabel(-535533447), 2, 3, SumValues, IndexRangeSet.FromArray(new int[] { 1 }), null);
		table.Register(StringTable.GetLabel(-535702155), 3, int.MaxValue, SumRangeValues, IndexRangeSet.EvenFrom(2), null);
		table.Register(StringTable.GetLabel(-535704027), 2, 3, AverageValues, IndexRangeSet.FromArray(new int[] { 1 }), null);
		table.Register(StringTable.GetLabel(-535703979), 3, int.MaxValue, AverageRangeValues, IndexRangeSet.EvenFrom(2), null);
		table.Register(StringTable.GetLabel(-535533451), 3, int.MaxValue, MaxValue, IndexRangeSet.EvenFrom(2), StringTable.GetLabel(-535703828));
		table.Register(StringTable.GetLabel(-535533470), 3, int.MaxValue, MinValue, IndexRangeSet.EvenFrom(2), StringTable.GetLabel(-535703828));
	}

	public static object EvaluateSingleCriterionPair(IList<Argument> arguments, DataConverterBase converter)
	{
		CellEvaluator evaluator = (CellEvaluator)converter;
		LazyCellRange range = GetCriteriaRanges(arguments, evaluator, 0)[0];
		Criterion criterion = GetCriteria(arguments, evaluator, 1)[0];
		range = WorkbookHelpers.cyyr(range, criterion, evaluator);
		return CountMatches(new List<LazyCellRange>(1)
		{
			range
		}, new List<Criterion>(1)
		{
			criterion
		}, evaluator);
	}

	public static object EvaluateCriteriaPairs(IList<Argument> arguments, DataConverterBase converter)
	{
		// Arguments must alternate range, criterion, range, criterion. Four arguments give ranges
		// at 0 and 2 and criteria at 1 and 3, while three arguments are rejected here.
		if (arguments.Count % 2 != 0)
		{
			throw new global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535532641));
		}
		CellEvaluator evaluator = (CellEvaluator)converter;
		List<LazyCellRange> ranges = GetCriteriaRanges(arguments, evaluator, 0);
		List<Criterion> criteria = GetCriteria(arguments, evaluator, 1);
		return CountMatches(WorkbookHelpers.ApplyEvaluationOption(ranges, criteria, evaluator), criteria, evaluator);
	}

	private static object CountMatches(List<LazyCellRange> ranges, List<Criterion> criteria, CellEvaluator evaluator)
	{
		// Every cursor is advanced together. All stops at the first cursor that runs out, which
		// ends the loop, so a position is counted only while every range still has a value there.
		List<IValueCursor> cursors = ranges.Select((LazyCellRange range) => range.CreateEnumerator()).ToList();
		int result = 0;
		while (cursors.All((IValueCursor cursor) => cursor.MoveNext()))
		{
			if (MatchesAll(cursors, criteria, evaluator))
			{
				result++;
			}
		}
		return result;
	}

	public static object SumValues(IList<Argument> arguments, DataConverterBase converter)
	{
		double num = 0.0;
		// Only items that normalize to a double are added. Text or empty values are skipped rather
		// than failing the sum.
		foreach (object item in GetSingleCriterionValues(arguments, converter))
		{
			if (TryGetNumber(item, out var value))
			{
				num += value;
			}
		}
		return num;
	}

	public static object SumRangeValues(IList<Argument> arguments, DataConverterBase converter)
	{
		double num = 0.0;
		foreach (object item in GetMultiCriteriaValues(arguments, converter))
		{
			if (TryGetNumber(item, out var value))
			{
				num += value;
			}
		}
		return num;
	}

	public static object AverageValues(IList<Argument> arguments, DataConverterBase converter)
	{
		double num = 0.0;
		int num2 = 0;
		foreach (object item in GetSingleCriterionValues(arguments, converter))
		{
			if (TryGetNumber(item, out var value))
			{
				num += value;
				// The divisor counts only numeric items, so matched values 2, "x" and 4 average to
				// 3 rather than 2.
				num2++;
			}
		}
		// If no matched item is numeric, which includes having no matches at all, a divide-by-zero
		// error is raised instead of returning NaN.
		if (num2 == 0)
		{
			throw new global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535532611));
		}
		return num / (double)num2;
	}

	public static object AverageRangeValues(IList<Argument> arguments, DataConverterBase converter)
	{
		double num = 0.0;
		int num2 = 0;
		foreach (object item in GetMultiCriteriaValues(arguments, converter))
		{
			if (TryGetNumber(item, out var value))
			{
				num += value;
				num2++;
			}
		}
		if (num2 == 0)
		{
			throw new global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535532611));
		}
		return num / (double)num2;
	}

	public static object MaxValue(IList<Argument> arguments, DataConverterBase converter)
	{
		// double.MinValue is the starting sentinel. If no numeric item replaces it, the method
		// returns 0.0 rather than the sentinel.
		double num = double.MinValue;
		foreach (object item in GetMultiCriteriaValues(arguments, converter))
		{
			if (TryGetNumber(item, out var value) && value > num)
			{
				num = value;
			}
		}
		return (!(num == double.MinValue)) ? num : 0.0;
	}

	public static object MinValue(IList<Argument> arguments, DataConverterBase converter)
	{
		// This mirrors MaxValue with double.MaxValue as the sentinel, so an empty or non-numeric
		// selection also yields 0.0.
		double num = double.MaxValue;
		foreach (object item in GetMultiCriteriaValues(arguments, converter))
		{
			if (TryGetNumber(item, out var value) && value < num)
			{
				num = value;
			}
		}
		return (!(num == double.MaxValue)) ? num : 0.0;
	}

	private static IEnumerable<object> GetSingleCriterionValues(IList<Argument> arguments, DataConverterBase converter)
	{
		CellEvaluator evaluator = (CellEvaluator)converter;
		// With only two arguments the criteria range doubles as the value range, so the items
		// yielded come from the tested cells themselves.
		LazyCellRange criteriaRange = GetRange(arguments[0], evaluator, isSingleValue: true);
		LazyCellRange valueRange = ((arguments.Count == 3) ? GetRange(arguments[2], evaluator, isSingleValue: true) : criteriaRange);
		Criterion criterion = GetCriteria(arguments, evaluator, 1)[0];
		// ExpandRange runs before cyyr reassigns criteriaRange, so the value range is matched
		// against the criteria range as it was originally resolved.
		valueRange = WorkbookHelpers.ExpandRange(valueRange, criteriaRange, evaluator);
		criteriaRange = WorkbookHelpers.cyyr(criteriaRange, criterion, evaluator);
		IValueCursor cursor = criteriaRange.CreateEnumerator();
		while (cursor.MoveNext())
		{
			if (criterion.__nea5ce83d0c3dd2cec8b6b0b5(GetCurrentValue(cursor), evaluator))
			{
				// The value range is read at the position the criteria cursor reports through vrt
				// and vrv, which ties each yielded value to its matching criteria cell.
				yield return valueRange[cursor.vrt(), cursor.vrv()];
			}
		}
	}

	private static IEnumerable<object> GetMultiCriteriaValues(IList<Argument> arguments, DataConverterBase converter)
	{
		CellEvaluator evaluator = (CellEvaluator)converter;
		// After the value range, arguments must come in range and criterion pairs.
		if (arguments.Count % 2 == 0)
		{
			throw new global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535532641));
		}
		LazyCellRange valueRange = GetRange(arguments[0], evaluator, isSingleValue: true);
		List<LazyCellRange> ranges = GetCriteriaRanges(arguments, evaluator, 1);
		List<Criterion> criteria = GetCriteria(arguments, evaluator, 2);
		valueRange = WorkbookHelpers.ExpandRange(valueRange, ranges[0], evaluator);
		ranges = WorkbookHelpers.ApplyEvaluationOption(ranges, criteria, evaluator);
		List<IValueCursor> cursors = ranges.Select((LazyCellRange range) => range.CreateEnumerator()).ToList();
		while (cursors.All((IValueCursor cursor) => cursor.MoveNext()))
		{
			if (MatchesAll(cursors, criteria, evaluator))
			{
				// The first criteria cursor supplies the position, which works because every
				// criteria range has already been checked for equal shape.
				yield return valueRange[cursors[0].vrt(), cursors[0].vrv()];
			}
		}
	}

	private static object GetCurrentValue(IEnumerator<object> cursor)
	{
		try
		{
			// A calculation error in a cell becomes an ErrorResult value, so the criterion tests
			// that error instead of aborting evaluation of the whole range.
			return ValueConverter.NormalizeValue(cursor.Current, false);
		}
		catch (global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException exception)
		{
			return new ErrorResult(exception.Error);
		}
	}

	private static List<LazyCellRange> GetCriteriaRanges(IList<Argument> arguments, CellEvaluator evaluator, int start)
	{
		int index;
		int index2;
		LazyCellRange first = GetRange(arguments[start], evaluator, isSingleValue: false);
		// This first pass checks every range at start + 2, start + 4 and so on against the first
		// range's row and column counts. A mismatch raises a Value error before any range is
		// collected.
		for (index = start + 2; index < arguments.Count; index += 2)
		{
			LazyCellRange other = GetRange(arguments[index], evaluator, isSingleValue: false);
			if (index != start && (first.RowCount() != other.RowCount() || first.ColumnCount() != other.ColumnCount()))
			{
				throw new global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535532581));
			}
		}
		List<LazyCellRange> list = new List<LazyCellRange>();
		// The ranges are resolved again with isSingleValue set to true, and these are the ones
		// returned, in argument order.
		for (index2 = start; index2 < arguments.Count; index2 += 2)
		{
			list.Add(GetRange(arguments[index2], evaluator, isSingleValue: true));
		}
		return list;
	}

	private static LazyCellRange GetRange(Argument argument, CellEvaluator evaluator, bool isSingleValue)
	{
		CellReferenceOperand operand = argument as CellReferenceOperand;
		// Only a CellReferenceOperand receives the isSingleValue flag, while other arguments use
		// the plain overload. If the result cannot be treated as a cell range, a Value error is
		// thrown.
		return CellExtensions.AsCellRange((operand != null) ? operand.__ned20d409db3906685f02d979((DataConverterBase)evaluator, isSingleValue) : argument.__ned20d409db3906685f02d979(evaluator)) ?? throw new global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(global::GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535532564));
	}

	private static List<Criterion> GetCriteria(IList<Argument> arguments, CellEvaluator evaluator, int start)
	{
		List<Criterion> list = new List<Criterion>();
		// This uses the same step of 2 as GetCriteriaRanges, so with a valid argument count the
		// criteria list lines up index by index with the range list.
		for (int index = start; index < arguments.Count; index += 2)
		{
			list.Add(CriteriaFactory.CreateCriterion(arguments[index], evaluator));
		}
		return list;
	}

	private static bool MatchesAll(IList<IValueCursor> cursors, IList<Criterion> criteria, CellEvaluator evaluator)
	{
		// The loop is driven by the cursor count and indexes criteria by the same position, so
		// criteria must hold at least as many entries as cursors. It returns false at the first
		// failing criterion.
		for (int index = 0; index < cursors.Count; index++)
		{
			if (!criteria[index].__nea5ce83d0c3dd2cec8b6b0b5(GetCurrentValue(cursors[index]), evaluator))
			{
				return false;
			}
		}
		return true;
	}

	private static bool TryGetNumber(object value, out double number)
	{
		// Values are normalized the same way as in GetCurrentValue. Anything that does not end up
		// as a double reports false with number set to 0.
		if (ValueConverter.NormalizeValue(value, false) is double num)
		{
			number = num;
			return true;
		}
		number = 0.0;
		return false;
	}
}
