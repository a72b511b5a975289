/*
 * Checks the length of a cell value's string form against integer bounds taken from the rule's
 * formulas, using the rule's operator. Bounds that int.TryParse rejects are evaluated as formulas.
 * A bound that can't be used becomes null, and any exception makes the cell invalid.
 */
using System;

namespace GemBox.Spreadsheet.DataValidationResolver;

internal class TextLengthResolver
{
	public static bool Validate(DataValidation dataValidation, ExcelCell cell)
	{
		try
		{
			int? formula1Value = GetFormulaValue(dataValidation.Formula1, cell, dataValidation);
			int? formula2Value = GetFormulaValue(dataValidation.Formula2, cell, dataValidation);
			// Every value is measured by its string form: the number 12345 and the text "hello"
			// both have length 5, so Between 3 and 10 accepts both; a null value throws and the
			// cell ends as invalid.
			int cellTextLength = cell.Value.ToString().Length;

			switch (dataValidation.Operator)
			{
				case DataValidationOperator.Between:
					return
						formula1Value <= cellTextLength && cellTextLength <= formula2Value;
				case DataValidationOperator.NotBetween:
					return formula1Value != null && formula2Value != null ?
						!(formula1Value <= cellTextLength && cellTextLength <= formula2Value) :
						false;
				case DataValidationOperator.Equal:
					return formula1Value == cellTextLength;
				case DataValidationOperator.NotEqual:
					// A null first bound is unequal to every length, so NotEqual then passes.
					return formula1Value != cellTextLength ? true : false;
				case DataValidationOperator.LessThan:
					return cellTextLength < formula1Value;
				case DataValidationOperator.LessThanOrEqual:
					return cellTextLength <= formula1Value;
				case DataValidationOperator.GreaterThan:
					return cellTextLength > formula1Value;
				case DataValidationOperator.GreaterThanOrEqual:
					return cellTextLength >= formula1Value;
			}
		}
		catch (Exception)
		{
		}

		return false;
	}

	public static int? GetFormulaValue(object formula, ExcelCell cell, DataValidation dataValidation)
	{
		if (formula == null)
			return null;

		if (int.TryParse(formula?.ToString(), out int formulaValue))
			return formulaValue;

		if (int.TryParse(DataValidationResolverHelper.EvaluateFormula(cell, formula?.ToString(), dataValidation.CellRanges).ToString(), out int evaluatedFormulaValue))
			return evaluatedFormulaValue;

		return null;
	}
}
