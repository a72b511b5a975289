/*
 * Decides whether a cell's date satisfies a date data-validation rule. Each formula becomes a date
 * by first parsing its text and then, if that fails, by evaluating it against the cell and parsing
 * the result. The date is then compared by the rule's operator. Any exception, and any unknown
 * operator, gives false.
 */
using System;
using GemBox.Spreadsheet;

internal sealed class DateValidationRules
{
	public DateValidationRules()
	{
	}

	public static bool IsValid(DataValidation validation, ExcelCell cell)
	{
		try
		{
			DateTime? first = GetDate(validation.Formula1, cell, validation);
			DateTime? second = GetDate(validation.Formula2, cell, validation);
			switch (validation.Operator)
			{
			case DataValidationOperator.Between:
				// Between needs both bounds; if either cannot be resolved, the result is false.
				return first.HasValue && second.HasValue && first.Value <= cell.DateTimeValue && cell.DateTimeValue <= second.Value;
			case DataValidationOperator.NotBetween:
				if (!first.HasValue || !second.HasValue)
				{
					return false;
				}
				return !(first.Value <= cell.DateTimeValue && cell.DateTimeValue <= second.Value);
			case DataValidationOperator.Equal:
				// Single-bound operators use only Formula1. If it is null, the lifted comparisons
				// make Equal and the ordering operators false and NotEqual true.
				return first == cell.DateTimeValue;
			case DataValidationOperator.NotEqual:
				return first != cell.DateTimeValue;
			case DataValidationOperator.LessThan:
				return cell.DateTimeValue < first;
			case DataValidationOperator.LessThanOrEqual:
				return cell.DateTimeValue <= first;
			case DataValidationOperator.GreaterThan:
				return cell.DateTimeValue > first;
			case DataValidationOperator.GreaterThanOrEqual:
				return cell.DateTimeValue >= first;
			default:
				return false;
			}
		}
		catch
		{
		}
		return false;
	}

	public static Nullable<DateTime> GetDate(object value, ExcelCell cell, DataValidation validation)
	{
		if (value == null)
		{
			return default(Nullable<DateTime>);
		}
		// DateTime.TryParse uses the current culture, so literal dates are read in that culture's
		// format.
		if (DateTime.TryParse(value.ToString(), out var result))
		{
			return result;
		}
		if (DateTime.TryParse(Evaluator2.Evaluate(cell, value.ToString(), validation.CellRanges).ToString(), out result))
		{
			return result;
		}
		return default(Nullable<DateTime>);
	}
}
