/*
 * Routes a cell to the resolver for its rule's type, and evaluates formula text against a cell for
 * those resolvers. Resolvers call EvaluateFormula when a formula does not parse as a literal. It
 * compiles the text into a temporary CellFormula and returns the calculated value, or null for
 * empty text.
 */
using GemBox.Spreadsheet.CalculationEngine;

namespace GemBox.Spreadsheet.DataValidationResolver;

internal class DataValidationResolverHelper
{
	public static bool Validate(DataValidation dataValidation, ExcelCell cell)
	{
		// A blank cell passes only when IgnoreBlank is set; otherwise it goes on to the checks
		// below.
		if (cell.Value == null && dataValidation.IgnoreBlank)
			return true;

		// A rule with no formulas fails every non-blank cell, except for type None.
		if (dataValidation.Type != DataValidationType.None && dataValidation.Formula1 == null && dataValidation.Formula2 == null)
			return false;

		switch (dataValidation.Type)
		{
			case DataValidationType.None:
				return true;
			case DataValidationType.WholeNumber:
				return WholeNumberResolver.Validate(dataValidation, cell);
			case DataValidationType.Decimal:
				return DecimalResolver.Validate(dataValidation, cell);
			case DataValidationType.List:
				return ListResolver.Validate(dataValidation, cell);
			case DataValidationType.Date:
				return DateResolver.Validate(dataValidation, cell);
			case DataValidationType.Time:
				return TimeResolver.Validate(dataValidation, cell);
			case DataValidationType.TextLength:
				return TextLengthResolver.Validate(dataValidation, cell);
			case DataValidationType.Custom:
				return CustomResolver.Validate(dataValidation, cell);
		}

		// Only a Type value that the switch does not list reaches here, and it counts as invalid.
		return false;
	}

	public static object EvaluateFormula(ExcelCell targetCell, string formula, CellRangeCollection callerCellRanges)
	{
		if (string.IsNullOrEmpty(formula))
			return null;

		// Text such as "A1>0" becomes "=A1>0"; text that already starts with "=" is kept.
		if (!formula.StartsWith("="))
			formula = "=" + formula;

		var cellFormula = new CellFormula(targetCell.Worksheet, formula);
		var exprContext = new SpreadsheetExpressionContext(targetCell);
		exprContext.CallerReferenceCollection = new ExcelReferenceCollection();

		foreach (var callerCellRangesItem in callerCellRanges)
			exprContext.CallerReferenceCollection.Add(ExcelReference.FromAbstractRange(targetCell.Worksheet.Parent, callerCellRangesItem));

		var throwException = (targetCell.Parent.Parent.CalculationOptions.Flags & CalculationFlags.ThrowCalculationException) != 0;

		cellFormula.CalculateInternal(exprContext, throwException);

		return cellFormula.GetValue();
	}
}
