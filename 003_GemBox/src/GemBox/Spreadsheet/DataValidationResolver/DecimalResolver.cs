/*
 * Checks a cell's DoubleValue against numeric bounds taken from the rule's formulas, using the
 * rule's operator. Each bound is tried with double.TryParse and then evaluated as a formula. A
 * bound that can't be used becomes null, and any exception makes the cell invalid.
 */
using System;

namespace GemBox.Spreadsheet.DataValidationResolver;

internal class DecimalResolver
{
	public static bool Validate(DataValidation dataValidation, ExcelCell cell)
	{
		try
		{
			double? formula1Value = GetFormulaValue(dataValidation.Formula1, cell, dataValidation);
			double? formula2Value = GetFormulaValue(dataValidation.Formula2, cell, dataValidation);

			switch (dataValidation.Operator)
			{
				// Both ends are inclusive, so bounds 10 and 20 accept 10, 15 and 20; a null bound
				// makes the lifted comparison false.
				case DataValidationOperator.Between:
					return
						formula1Value <= cell.DoubleValue && cell.DoubleValue <= formula2Value;
				case DataValidationOperator.NotBetween:
					return formula1Value != null && formula2Value != null ?
						!(formula1Value <= cell.DoubleValue && cell.DoubleValue <= formula2Value) :
						false;
				case DataValidationOperator.Equal:
					return formula1Value == cell.DoubleValue;
				case DataValidationOperator.NotEqual:
					// A null first bound is unequal to any value, so NotEqual then accepts the
					// cell.
					return formula1Value != cell.DoubleValue ? true : false;
				case DataValidationOperator.LessThan:
					return cell.DoubleValue < formula1Value;
				case DataValidationOperator.LessThanOrEqual:
					return cell.DoubleValue <= formula1Value;
				case DataValidationOperator.GreaterThan:
					return cell.DoubleValue > formula1Value;
				case DataValidationOperator.GreaterThanOrEqual:
					return cell.DoubleValue >= formula1Value;
			}
		}
		catch (Exception)
		{
		}

		return false;
	}

	public static double? GetFormulaValue(object formula, ExcelCell cell, DataValidation dataValidation)
	{
		if (formula == null)
			return null;

		if (double.TryParse(formula?.ToString(), out double formulaValue))
			return formulaValue;

		// A formula such as "A1*2" counts only if the text of its calculated value parses as a
		// double.
		if (double.TryParse(DataValidationResolverHelper.EvaluateFormula(cell, formula?.ToString(), dataValidation.CellRanges).ToString(), out double evaluatedFormulaValue))
			return evaluatedFormulaValue;

		return null;
	}
}
