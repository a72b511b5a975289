/*
 * Holds one cell's formula text and lazily parses it into an Argument tree through the evaluator's
 * owner. It evaluates the formula at most once per calculation pass and keeps the last result or
 * error as the cell's cached value. Calculate is the main path: it guards against re-entry to
 * detect circular references, evaluates either a scalar or an array result, writes array values
 * into the other cells of the array range, and maps evaluation exceptions to spreadsheet error
 * values. SetFormulaText drops the parsed tree and the pass marker, so the next Calculate
 * re-parses and recomputes. The dependency helpers walk the same parsed tree depth-first.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.RichData;
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class CellFormula
{
	/// <summary>
	/// Identifier of the pass that last computed this formula, compared with the evaluator's random
	/// seed; 0 means the next Calculate recomputes.
	/// </summary>
	private long lastCalculationId;
	private string formulaText;
	private Argument parsedFormula;
	private SpreadsheetCalculationException calculationError;
	/// <summary>
	/// Last computed value or error value; it starts as 0d, and GetCachedValue exposes it only when
	/// it is a boolean, double, date, string or ErrorValue2.
	/// </summary>
	private object cachedValue;
	/// <summary>
	/// Set only while Calculate is evaluating; finding it already set on entry means the formula
	/// has reached itself again through a circular reference.
	/// </summary>
	private bool isCalculating;
	private FormulaType formulaType;
	private CellRange arrayRange;
	/// <summary>
	/// Set when a result is a rich value; the cached value then holds a fixed label string instead
	/// of that object.
	/// </summary>
	private RichValueBase richValue;

	internal CellFormula(ExcelWorksheet worksheet, string formula)
	{
		// Text without a leading '=' gets the same table prefix that TrySetFormula puts in front
		// of regenerated text.
		if (!StringHelper.StartsWith(formula, '='))
			formula = StringTable.GetLabel(-535704661) + formula;

		SetFormulaText(worksheet, formula);
		// A new formula reports 0 until it is calculated, so HasCachedValue is true from the
		// start.
		cachedValue = 0d;
	}

	internal FormulaType GetFormulaType()
	{
		return formulaType;
	}

	internal void SetFormulaType(FormulaType value)
	{
		formulaType = value;
	}

	internal CellRange GetArrayRange()
	{
		return arrayRange;
	}

	internal void SetArrayRange(CellRange value)
	{
		arrayRange = value;
	}

	internal RichValueBase GetRichValue()
	{
		return richValue;
	}

	internal void SetRichValue(RichValueBase value)
	{
		richValue = value;
	}

	internal bool IsArrayFormula()
	{
		return GetFormulaType() == FormulaType.Array || GetFormulaType() == FormulaType.DynamicArray;
	}

	internal Argument GetParsedFormula(CellEvaluator evaluator)
	{
		// Parsed once and reused until SetFormulaText clears it; the evaluator passed on the first
		// call decides the parse.
		if (parsedFormula == null)
			parsedFormula = evaluator.GetOwner().ParseFormula(formulaText, evaluator);

		return parsedFormula;
	}

	internal void Calculate(CellEvaluator evaluator, bool throwOnError)
	{
		Argument parsed = GetParsedFormula(evaluator);

		// On re-entry while this formula is still evaluating, the origin cell is registered for
		// iterative calculation instead of recursing, and whatever is cached is kept.
		if (isCalculating) {
			evaluator.AddIterationCell(evaluator.GetOriginCell());
		}
		else if (lastCalculationId != evaluator.GetRandomSeed()) {
			lastCalculationId = evaluator.GetRandomSeed();
			// Raised before evaluating so that nested references back to this cell take the branch
			// above; the finally block clears it even when evaluation throws.
			isCalculating = true;
			try {
				object result;
				if (IsArrayFormula()) {
					// For array formulas the top-left value becomes this cell's result, with
					// errors turned into error values unless throwOnError is set. The remaining
					// values are written into the array range, which is then reported to the
					// evaluator as written.
					CellValueSource source = parsed.EvaluateArray(evaluator);
					result = EvaluateSafely(() => source.GetValue(), throwOnError);
					FillArrayRange(source, evaluator.GetOriginCell());
					evaluator.AddWrittenRange(GetArrayRange());
				}
				else
					result = parsed.Evaluate(evaluator);

				object value = ValueConverter.NormalizeValue(result, true);
				// A null result is stored as 0.
				if (value == null)
					value = 0d;

				// During iterative calculation the cell leaves the iteration set once it
				// converges: with a maximum change of 0.001, a previous value 1.0004 and a new
				// value 1.0 differ by 0.0004, so it is removed. Values that cannot be converted to
				// doubles leave the cell in the set.
				if (evaluator.GetIterationCount() > 1) {
					try {
						double previous = Math.Abs(ValueConverter.ToDouble(cachedValue, evaluator));
						double current = Math.Abs(ValueConverter.ToDouble(value, evaluator));
						if (Math.Abs(previous - current) < evaluator.GetMaximumChange())
							evaluator.RemoveIterationCell(evaluator.GetOriginCell());
					}
					catch {
					}
				}

				var rich = value as RichValueBase;
				// The rich value object is kept aside, and the cached value becomes a fixed label
				// string.
				if (rich != null) {
					SetRichValue(rich);
					value = StringTable.GetLabel(-535718293);
				}

				// While a circular reference is marked, the previous cached value and error are
				// kept, so an unfinished cycle does not overwrite them.
				if (!evaluator.IsCircularMarked()) {
					cachedValue = value;
					calculationError = null;
				}

				// Clearing the marker forces a recompute on the next call in the same pass, which
				// iteration and circular resolution rely on.
				if (evaluator.GetIterationCount() > 0 || evaluator.IsCircularMarked())
					lastCalculationId = 0L;
			}
			catch (SpreadsheetCalculationException ex) {
				// Each catch stores the error value in the cache and keeps an exception for
				// throwOnError. Deferred values map to not-available, division by zero to
				// divide-by-zero, and argument, cast or invalid-operation failures to a value
				// error; other exceptions propagate.
				cachedValue = SpreadsheetCalculationException.GetErrorValue(ex.Error);
				calculationError = ex;
			}
			catch (DeferredException ex) {
				cachedValue = SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.NotAvailable);
				calculationError = new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535525808), ex);
			}
			catch (DivideByZeroException ex) {
				cachedValue = SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.DivideByZero);
				calculationError = new SpreadsheetCalculationException(SpreadsheetCalculationError.DivideByZero, StringTable.GetLabel(-535525818), ex);
			}
			catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException) {
				cachedValue = SpreadsheetCalculationException.GetErrorValue(SpreadsheetCalculationError.Value);
				calculationError = new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, StringTable.GetLabel(-535525783), ex);
			}
			finally {
				isCalculating = false;
			}
		}

		// This also applies when evaluation was skipped, so an error kept from an earlier
		// computation in this pass is thrown again, wrapped with the worksheet and cell names.
		if (throwOnError && calculationError != null)
			throw new SpreadsheetCalculationException(calculationError.Error,
				StringTable.GetLabel(-535524962) + evaluator.GetOriginCell().Worksheet.Name + StringTable.GetLabel(-535524934) + evaluator.GetOriginCell().Name + StringTable.GetLabel(-535524941),
				calculationError);
	}

	/// <summary>
	/// Evaluates without touching the cache, the pass marker or the re-entry flag, and returns the
	/// array source itself for array formulas.
	/// </summary>
	internal object Evaluate(CellEvaluator evaluator)
	{
		Argument parsed = GetParsedFormula(evaluator);

		if (!IsArrayFormula())
			return parsed.Evaluate(evaluator);

		return parsed.EvaluateArray(evaluator);
	}

	private void FillArrayRange(CellValueSource source, ExcelCell originCell)
	{
		IMatrixView values = source.GetMatrix();

		// A missing range, or any dynamic array, is sized to the result: a 3-by-2 matrix at row 5,
		// column 2 gives rows 5 to 7 and columns 2 to 3.
		if (GetArrayRange() == null || GetFormulaType() == FormulaType.DynamicArray)
			SetArrayRange(originCell.Parent.Cells.GetSubrangeAbsolute(originCell.Row.Index, originCell.Column.Index,
				originCell.Row.Index + values.RowCount() - 1, originCell.Column.Index + values.ColumnCount() - 1));

		// A fixed range is filled only where it overlaps the result: a 3-by-2 result in a 2-by-2
		// range writes the 2-by-2 part, which is three cells besides the origin.
		int rowCount = Math.Min(values.RowCount(), GetArrayRange().Height);
		int columnCount = Math.Min(values.ColumnCount(), GetArrayRange().Width);

		for (int row = 0; row < rowCount; row++) {
			for (int column = 0; column < columnCount; column++) {
				// The top-left cell holds the formula itself and gets its value through Calculate,
				// so it is not overwritten.
				if (row == 0 && column == 0)
					continue;

				// Copies of the loop variables, so the lambda below captures this cell's indices.
				int rowIndex = row;
				int columnIndex = column;
				GetArrayRange()[rowIndex, columnIndex].Formula = null;
				// Other cells lose any formula and receive plain values; a failure in one cell
				// becomes an error value rather than stopping the fill.
				GetArrayRange()[rowIndex, columnIndex].Value = ValueConverter.NormalizeValue(EvaluateSafely(() => values[rowIndex, columnIndex], false), true);
			}
		}
	}

	private static object EvaluateSafely(Func<object> evaluate, bool throwOnError)
	{
		try {
			object result = evaluate();
			// Error results returned as CalculationErrorValue objects are converted to the
			// spreadsheet's error value form.
			var errorValue = result as CalculationErrorValue;
			if (errorValue != null)
				return SpreadsheetCalculationException.GetErrorValue(errorValue.GetError());

			return result;
		}
		catch (Exception ex) {
			// With throwOnError the original exception escapes unchanged; otherwise it is mapped
			// to an error value using the same table as Calculate's catch blocks.
			if (throwOnError)
				throw;

			SpreadsheetCalculationError? error;
			var calculationException = ex as SpreadsheetCalculationException;
			if (calculationException != null)
				error = calculationException.Error;
			else if (ex is DeferredException)
				error = SpreadsheetCalculationError.NotAvailable;
			else if (ex is DivideByZeroException)
				error = SpreadsheetCalculationError.DivideByZero;
			else if (ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException)
				error = SpreadsheetCalculationError.Value;
			else
				error = null;

			// Exceptions outside that table are rethrown even when throwOnError is false.
			if (!error.HasValue)
				throw;

			return SpreadsheetCalculationException.GetErrorValue(error.Value);
		}
	}

	internal object GetCachedValue()
	{
		// Any other kind, including null, yields null, so callers never receive rich values or
		// other objects.
		switch (Convert.GetTypeCode(cachedValue)) {
			case TypeCode.Boolean:
			case TypeCode.Double:
			case TypeCode.DateTime:
			case TypeCode.String:
				return cachedValue;
			default:
				if (cachedValue is ErrorValue2)
					return cachedValue;
				return null;
		}
	}

	internal void SetCachedValue(object value, bool useZeroForUnknown)
	{
		// Convert.GetTypeCode returns Empty for null, and DBNull has its own code, so both fall to
		// the default branch.
		switch (Convert.GetTypeCode(value)) {
			case TypeCode.Boolean:
			case TypeCode.DateTime:
				cachedValue = value;
				return;
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
				// Every numeric type is stored as a double, and chars and other objects except error
				// values are stored as invariant-culture strings, so GetCachedValue can return them.
				cachedValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return;
			case TypeCode.Object:
			case TypeCode.Char:
			case TypeCode.String:
				cachedValue = value is ErrorValue2 ? value : Convert.ToString(value, CultureInfo.InvariantCulture);
				return;
			default:
				// With useZeroForUnknown, null becomes 0d and HasCachedValue stays true; without
				// it, the cache is cleared.
				cachedValue = useZeroForUnknown ? (object)0d : null;
				return;
		}
	}

	internal string GetFormulaText()
	{
		return formulaText;
	}

	internal void SetFormulaText(ExcelWorksheet worksheet, string formula)
	{
		formulaText = formula;
		// Invalidates the parse and the pass marker, so the new text is parsed and calculated on
		// the next request.
		parsedFormula = null;
		lastCalculationId = 0L;
	}

	internal bool HasCachedValue()
	{
		return cachedValue != null;
	}

	internal CellFormula CloneForWorksheet(ExcelWorksheet worksheet)
	{
		// The constructor starts the clone with fresh parse state; only the type, the array
		// coordinates and the cached value carry over.
		var clone = new CellFormula(worksheet, formulaText);
		clone.SetFormulaType(GetFormulaType());

		// An array range from another worksheet is recreated on the target worksheet with the same
		// row and column bounds.
		if (GetArrayRange() != null && (object)GetArrayRange().Parent != worksheet)
			clone.SetArrayRange(worksheet.Cells.GetSubrangeAbsolute(GetArrayRange().FirstRowIndex, GetArrayRange().FirstColumnIndex,
				GetArrayRange().LastRowIndex, GetArrayRange().LastColumnIndex));

		// The value passes through GetCachedValue and then SetCachedValue with false, so
		// unsupported kinds leave the clone without a cached value.
		clone.SetCachedValue(GetCachedValue(), false);
		return clone;
	}

	internal bool TrySetFormula(CellEvaluator evaluator, Func<Argument, bool> predicate)
	{
		// Parse failures are swallowed and reported as false, leaving the formula text unchanged.
		try {
			Argument parsed = GetParsedFormula(evaluator);
			// When any node of the parsed tree satisfies the predicate, the text is regenerated
			// from that tree; cells in a totals row use ToFormulaString(false), and others use
			// ToString.
			if (parsed != null && AnyDependencyMatches(parsed, predicate)) {
				if (TableHelpers.IsInTotalsRow(evaluator.GetOriginCell()))
					SetFormulaText(null, StringTable.GetLabel(-535704661) + parsed.ToFormulaString(false));
				else
					SetFormulaText(null, StringTable.GetLabel(-535704661) + parsed.ToString());
				return true;
			}
		}
		catch (SpreadsheetParserException) {
		}

		return false;
	}

	internal static bool AnyDependencyMatches(Argument argument, Func<Argument, bool> predicate)
	{
		// Every node is visited even after a match, so a predicate with side effects runs on the
		// whole tree.
		bool matches = predicate(argument);
		foreach (Argument child in argument.GetChildren()) {
			if (AnyDependencyMatches(child, predicate))
				matches = true;
		}
		return matches;
	}

	internal IList<Argument> GetDependencies(CellEvaluator evaluator)
	{
		var dependencies = new List<Argument>();
		CollectDependencies(GetParsedFormula(evaluator), dependencies);
		return dependencies;
	}

	internal static void CollectDependencies(Argument argument, List<Argument> dependencies)
	{
		// Pre-order: the root comes first, and each node appears before its children.
		dependencies.Add(argument);
		foreach (Argument child in argument.GetChildren())
			CollectDependencies(child, dependencies);
	}
}
