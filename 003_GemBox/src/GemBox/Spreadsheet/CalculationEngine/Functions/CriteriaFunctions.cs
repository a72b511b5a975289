/*
 * Implements the conditional aggregate functions COUNTIF(S), SUMIF(S), AVERAGEIF(S), MAXIFS and
 * MINIFS, and registers them with the expression parser. Each function turns its parameters into
 * cell ranges and parsed criteria. It then walks the criteria ranges cell by cell, moving several
 * ranges in lockstep for the multi-criteria forms, and tests each cell's calculated value.
 * Matching positions are mapped by offset onto the value range, whose numeric cells are aggregated
 * while non-numeric ones are skipped. Ranges and their criteria sit in alternating parameter
 * slots, so every helper steps through the parameters two at a time.
 */
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;
using GemBox.Spreadsheet.CalculationEngine.Expressions;
using GemBox.Spreadsheet.CalculationEngine.Functions.Criteria;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.CalculationEngine.Functions
{
	internal class CriteriaFunctions
	{
		#region Public methods

		/// <summary>
		/// The numbers after each name are the minimum and, where given, the maximum parameter
		/// count. MAXIFS and MINIFS also pass an extra "_xlfn." prefix argument.
		/// </summary>
		public static void RegisterAll(ExpressionParser parser)
		{
			parser.RegisterFunction("COUNTIF", 2, CountIf, ParametersInfo.FromSpillableParameters(1));
			parser.RegisterFunction("COUNTIFS", 2, int.MaxValue, CountIfs, ParametersInfo.EverySecondSpillableParameter(1));
			parser.RegisterFunction("SUMIF", 2, 3, SumIf, ParametersInfo.FromSpillableParameters(1));
			parser.RegisterFunction("SUMIFS", 3, int.MaxValue, SumIfs, ParametersInfo.EverySecondSpillableParameter(2));
			parser.RegisterFunction("AVERAGEIF", 2, 3, AverageIf, ParametersInfo.FromSpillableParameters(1));
			parser.RegisterFunction("AVERAGEIFS", 3, int.MaxValue, AverageIfs, ParametersInfo.EverySecondSpillableParameter(2));
			parser.RegisterFunction("MAXIFS", 3, int.MaxValue, MaxIfs, ParametersInfo.EverySecondSpillableParameter(2), "_xlfn.");
			parser.RegisterFunction("MINIFS", 3, int.MaxValue, MinIfs, ParametersInfo.EverySecondSpillableParameter(2), "_xlfn.");
		}

		/// <summary>
		/// The range is parameter 0 and the criterion is parameter 1. Only the first element of
		/// each helper list is used.
		/// </summary>
		public static object CountIf(IList<Expression> parameters, ExpressionContext context)
		{
			var spreadsheetContext = (SpreadsheetExpressionContext)context;
			var valueRange = CreateCellRangesFromParameters(parameters, spreadsheetContext)[0];
			var criteria = CreateCriteriasFromParameters(parameters, spreadsheetContext)[0];

			return Utilities.CutRedundantCells(valueRange, criteria, spreadsheetContext)
				.Count(cell => criteria.IsMatch(GetCellValue(cell, spreadsheetContext), spreadsheetContext));
		}

		public static object CountIfs(IList<Expression> parameters, ExpressionContext context)
		{
			// Parameters alternate range, criterion, so a valid call has an even count. For
			// example, three parameters leave a range without a criterion and raise a Value error.
			if (parameters.Count % 2 != 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, "Invalid argument count.");

			var spreadsheetContext = (SpreadsheetExpressionContext)context;
			var cellRanges = CreateCellRangesFromParameters(parameters, spreadsheetContext);
			var criterias = CreateCriteriasFromParameters(parameters, spreadsheetContext);

			var cellRangeEnumerators = Utilities.CutRedundantCells(cellRanges, criterias, spreadsheetContext)
				.Select(range => range.GetEnumerator()).ToList();

			var counter = 0;
			// All enumerators advance together, one step per loop, so the same relative cell of
			// each range is tested at once. The loop ends as soon as any range runs out.
			while (cellRangeEnumerators.All(enumerator => enumerator.MoveNext()))
				if (AllCriteriasMatch(cellRangeEnumerators, criterias, spreadsheetContext))
					counter++;
			return counter;
		}

		public static object SumIf(IList<Expression> parameters, ExpressionContext context)
		{
			double sum = 0;
			// Cells that match but hold no numeric value are skipped rather than treated as
			// errors.
			foreach (var cell in IterateMatchingIfCells(parameters, context))
				if (Utilities.TryGetDoubleValue(cell, (SpreadsheetExpressionContext)context, out double value))
					sum += value;
			return sum;
		}

		public static object SumIfs(IList<Expression> parameters, ExpressionContext context)
		{
			double sum = 0;
			foreach (var cell in IterateMatchingIfsCells(parameters, context))
				if (Utilities.TryGetDoubleValue(cell, (SpreadsheetExpressionContext)context, out double value))
					sum += value;

			return sum;
		}

		public static object AverageIf(IList<Expression> parameters, ExpressionContext context)
		{
			double sum = 0;
			int count = 0;
			foreach (var cell in IterateMatchingIfCells(parameters, context))
			{
				if (Utilities.TryGetDoubleValue(cell, (SpreadsheetExpressionContext)context, out double value))
				{
					sum += value;
					count++;
				}
			}

			// Only numeric matching cells count toward the divisor, so a match set made up
			// entirely of text still ends here with a DivideByZero error.
			if (count == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, "No matching cells found");

			return sum / count;
		}

		public static object AverageIfs(IList<Expression> parameters, ExpressionContext context)
		{
			double sum = 0;
			int count = 0;
			foreach (var cell in IterateMatchingIfsCells(parameters, context))
			{
				if (Utilities.TryGetDoubleValue(cell, (SpreadsheetExpressionContext)context, out double value))
				{
					sum += value;
					count++;
				}
			}

			if (count == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, "No matching cells found");

			return sum / count;
		}

		public static object MaxIfs(IList<Expression> parameters, ExpressionContext context)
		{
			// double.MinValue marks that nothing was found. If no matching cell is numeric, the
			// result is 0 instead.
			double maxValue = double.MinValue;
			foreach (var cell in IterateMatchingIfsCells(parameters, context))
				if (Utilities.TryGetDoubleValue(cell, (SpreadsheetExpressionContext)context, out double value) && value > maxValue)
					maxValue = value;
			return maxValue == double.MinValue ? 0d : maxValue;
		}

		public static object MinIfs(IList<Expression> parameters, ExpressionContext context)
		{
			// Mirrors MaxIfs, using double.MaxValue as the marker.
			double minValue = double.MaxValue;
			foreach (var cell in IterateMatchingIfsCells(parameters, context))
				if (Utilities.TryGetDoubleValue(cell, (SpreadsheetExpressionContext)context, out double value) && value < minValue)
					minValue = value;
			return minValue == double.MaxValue ? 0d : minValue;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Yields one cell for each cell of the parameter 0 range that matches parameter 1. The
		/// yielded cell is the one at the same offset in the optional third range, or the matching
		/// cell itself when there is no third parameter. Only the top-left of the third range is
		/// used, so its size need not agree.
		/// </summary>
		private static IEnumerable<ExcelCell> IterateMatchingIfCells(IList<Expression> parameters, ExpressionContext context)
		{
			var spreadsheetContext = (SpreadsheetExpressionContext)context;
			var valueRange = CreateCellRangeFromParameter(parameters[0], spreadsheetContext);
			var sumRange = parameters.Count == 3 ? CreateCellRangeFromParameter(parameters[2], spreadsheetContext) : valueRange;
			var criteria = CreateCriteriasFromParameters(parameters, spreadsheetContext)[0];

			// Optimize calculation if possible.
			valueRange = Utilities.CutRedundantCells(valueRange, criteria, spreadsheetContext);

			foreach (var cell in valueRange)
				if (criteria.IsMatch(GetCellValue(cell, spreadsheetContext), spreadsheetContext))
					yield return GetCellByRelativePositionInTwoRanges(valueRange, cell, sumRange);
		}

		private static IEnumerable<ExcelCell> IterateMatchingIfsCells(IList<Expression> parameters, ExpressionContext context)
		{
			// The values come first and range/criteria pairs follow, so an even count cannot be paired.
			if (parameters.Count % 2 == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, "Invalid argument count.");

			var spreadsheetContext = (SpreadsheetExpressionContext)context;
			// Parameter 0 is the value range; criteria ranges start at 1 and their criteria at 2,
			// each stepping by two.
			var valueCellRange = CreateCellRangeFromParameter(parameters[0], spreadsheetContext);
			var criteriaRanges = CreateCellRangesFromParameters(parameters, spreadsheetContext, 1);
			var criterias = CreateCriteriasFromParameters(parameters, spreadsheetContext, 2);

			// Optimize calculation if possible.
			criteriaRanges = Utilities.CutRedundantCells(criteriaRanges, criterias, spreadsheetContext);

			// The offset is taken from the first criteria range's current cell and applied to the
			// value range. This works because all enumerators move in lockstep, so the first one
			// stands for all of them.
			var cellRangeEnumerators = criteriaRanges.Select(range => range.GetEnumerator()).ToList();
			while (cellRangeEnumerators.All(enumerator => enumerator.MoveNext()))
				if (AllCriteriasMatch(cellRangeEnumerators, criterias, spreadsheetContext))
					yield return GetCellByRelativePositionInTwoRanges(criteriaRanges[0], cellRangeEnumerators[0].Current, valueCellRange);
		}

		/// <summary>
		/// A calculation error in a cell becomes an ErrorValue passed to the criterion, so one
		/// failing cell does not abort the whole function.
		/// </summary>
		private static object GetCellValue(ExcelCell cell, SpreadsheetExpressionContext context)
		{
			try { return cell.CalculateValueInternal(context, true).ToCellValue(false); }
			catch (SpreadsheetCalculationException e) { return new ErrorValue(e.Error); }
		}

		/// <summary>
		/// Ranges are first checked uncut, so their full sizes are compared. Only extents matter,
		/// not positions: A1:A10 with C5:C14 passes, while A1:A10 with B1:B9 (9 rows against 10)
		/// raises a Value error.
		/// </summary>
		private static IList<CellRange> CreateCellRangesFromParameters(IList<Expression> parameters, SpreadsheetExpressionContext context, int startAtIndex = 0)
		{
			var firstCellRange = CreateCellRangeFromParameter(parameters[startAtIndex], context, false);
			for (int i = startAtIndex + 2; i < parameters.Count; i += 2)
			{
				var cellRange = CreateCellRangeFromParameter(parameters[i], context, false);
				if (i != startAtIndex && (cellRange.LastColumnIndex - cellRange.FirstColumnIndex != firstCellRange.LastColumnIndex - firstCellRange.FirstColumnIndex ||
					cellRange.LastRowIndex - cellRange.FirstRowIndex != firstCellRange.LastRowIndex - firstCellRange.FirstRowIndex))
					throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, "All references have to have the same size.");
			}

			// The returned ranges are rebuilt with the default cutting, taking every second
			// parameter from startAtIndex.
			var cellRanges = new List<CellRange>();
			for (int i = startAtIndex; i < parameters.Count; i += 2)
				cellRanges.Add(CreateCellRangeFromParameter(parameters[i], context));

			return cellRanges;
		}

		/// <summary>
		/// Reference expressions receive the cutRedundantCells flag; other expressions are
		/// evaluated as a range without it. A result that does not reduce to a single reference
		/// raises a Value error.
		/// </summary>
		private static CellRange CreateCellRangeFromParameter(Expression parameter, SpreadsheetExpressionContext context, bool cutRedundantCells = true)
		{
			var singleReference = (parameter is ReferenceExpression referenceExpression
				? referenceExpression.EvaluateAsRange(context, cutRedundantCells)
				: parameter.EvaluateAsRange(context)).ToSingleReferenceRange();
			if (singleReference == null)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, "Invalid reference type.");
			return singleReference.CellRange;
		}

		/// <summary>
		/// Parses every second parameter from startAtIndex as a criterion. The default of 1 fits
		/// the single-criterion functions and COUNTIFS.
		/// </summary>
		private static IList<ICriteria> CreateCriteriasFromParameters(IList<Expression> parameters, SpreadsheetExpressionContext context, int startAtIndex = 1)
		{
			var criterias = new List<ICriteria>();
			for (int i = startAtIndex; i < parameters.Count; i += 2)
				criterias.Add(CriteriaParser.Parse(parameters[i], context));
			return criterias;
		}

		/// <summary>
		/// Criterion i is tested against enumerator i's current cell. Both lists are built with the
		/// same two-step stride, so their counts agree. The check stops at the first failing
		/// criterion.
		/// </summary>
		private static bool AllCriteriasMatch(IList<IEnumerator<ExcelCell>> enumerators, IList<ICriteria> criterias, SpreadsheetExpressionContext context)
		{
			for (int i = 0; i < enumerators.Count; i++)
				if (!criterias[i].IsMatch(GetCellValue(enumerators[i].Current, context), context))
					return false;
			return true;
		}

		/// <summary>
		/// Maps a cell by its row and column offset from range1's top-left onto range2's top-left.
		/// For example, B5 in B2:B10 (3 rows, 0 columns down) onto a range starting at D7 gives
		/// D10. The result is read from range2's parent sheet and may lie outside range2's bounds.
		/// </summary>
		private static ExcelCell GetCellByRelativePositionInTwoRanges(CellRange range1, ExcelCell cellInRange1, CellRange range2)
		{
			var columnDiff = cellInRange1.Column.Index - range1.FirstColumnIndex;
			var rowDiff = cellInRange1.Row.Index - range1.FirstRowIndex;
			return range2.Parent.Cells[range2.FirstRowIndex + rowDiff, range2.FirstColumnIndex + columnDiff];
		}

		#endregion
	}
}
