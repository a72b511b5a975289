/*
 * Checks a cell's DateTimeValue against date bounds taken from the rule's formulas, using the
 * rule's operator. Each bound is first parsed as literal date text and is evaluated as a formula
 * only if that fails. A bound that can't be used becomes null, and any exception makes the cell
 * invalid.
 */
using System;

namespace GemBox.Spreadsheet.DataValidationResolver;

internal class DateResolver
{
	public static bool Validate(DataValidation dataValidation, ExcelCell cell)
	{
		try
		{
			DateTime? formula1Value = GetFormulaValue(dataValidation.Formula1, cell, dataValidation);
			DateTime? formula2Value = GetFormulaValue(dataValidation.Formula2, cell, dataValidation);

			switch (dataValidation.Operator)
			{
				// Both bounds must exist, and both ends are inclusive.
				case DataValidationOperator.Between:
					return
						formula1Value != null &&
						formula2Value != null &&
						formula1Value <= cell.DateTimeValue && cell.DateTimeValue <= formula2Value;
				// A missing bound rejects the cell here too, rather than accepting it.
				case DataValidationOperator.NotBetween:
					return formula1Value != null && formula2Value != null ?
					   !(formula1Value <= cell.DateTimeValue && cell.DateTimeValue <= formula2Value) :
					   false;
				case DataValidationOperator.Equal:
					return formula1Value != null ? formula1Value == cell.DateTimeValue : false;
				case DataValidationOperator.NotEqual:
					// Unlike Equal, a missing first bound accepts the cell.
					return formula1Value != null ? formula1Value != cell.DateTimeValue : true;
				// In the one-bound cases a null bound makes the lifted comparison false, so the
				// cell is invalid.
				case DataValidationOperator.LessThan:
					return cell.DateTimeValue < formula1Value;
				case DataValidationOperator.LessThanOrEqual:
					return cell.DateTimeValue <= formula1Value;
				case DataValidationOperator.GreaterThan:
					return cell.DateTimeValue > formula1Value;
				case DataValidationOperator.GreaterThanOrEqual:
					return cell.DateTimeValue >= formula1Value;
			}
		}
		catch (Exception)
		{
		}

		return false;
	}

	public static DateTime? GetFormulaValue(object formula, ExcelCell cell, DataValidation dataValidation)
	{
		if (formula == null)
			return null;

		if (DateTime.TryParse(formula?.ToString(), out DateTime formulaValue))
			return formulaValue;

		if (DateTime.TryParse(DataValidationResolverHelper.EvaluateFormula(cell, formula?.ToString(), dataValidation.CellRanges).ToString(), out DateTime evaluatedFormulaValue))
			return evaluatedFormulaValue;

		return null;
	}
}
