/*
 * Checks a cell's time of day against the one or two time bounds of a data validation. Bounds are
 * read as time text or evaluated as formulas, and whole days are removed from them. Any exception
 * during the check gives false.
 */
using System;

namespace GemBox.Spreadsheet
{
	internal sealed class TimeValidationHelper
	{
		public static bool EvaluateTimeCondition(DataValidation validation, ExcelCell cell) {
			try {
				var start = ParseTimeValue(validation.Formula1, cell, validation);
				var end = ParseTimeValue(validation.Formula2, cell, validation);
				// Drops whole days so that only the time of day is compared; a bound of 1.06:00:00
				// becomes 06:00:00.
				if (start.HasValue && start.GetValueOrDefault().Days > 0) {
					start = new TimeSpan?(start.GetValueOrDefault().Subtract(TimeSpan.FromDays(start.GetValueOrDefault().Days)));
				}

				if (end.HasValue && end.GetValueOrDefault().Days > 0) {
					end = new TimeSpan?(end.GetValueOrDefault().Subtract(TimeSpan.FromDays(end.GetValueOrDefault().Days)));
				}

				// An empty cell gives a null value, and comparisons with null are false.
				// NotBetween then returns true when both bounds exist, while Equal is true only if
				// the first bound is also null.
				var value = cell.Value != null ? new TimeSpan?(cell.DateTimeValue.TimeOfDay) : null;
				switch (validation.Operator) {
					case DataValidationOperator.Between:
						return start.HasValue && end.HasValue && start <= value && value <= end;
					case DataValidationOperator.NotBetween:
						return start.HasValue && end.HasValue && !(start <= value && value <= end);
					case DataValidationOperator.Equal:
						return start == value;
					case DataValidationOperator.NotEqual:
						return start != value;
					case DataValidationOperator.LessThan:
						return value.HasValue && start.HasValue && value.GetValueOrDefault() < start.GetValueOrDefault();
					case DataValidationOperator.LessThanOrEqual:
						return value.HasValue && start.HasValue && value.GetValueOrDefault() <= start.GetValueOrDefault();
					case DataValidationOperator.GreaterThan:
						return value.HasValue && start.HasValue && value.GetValueOrDefault() > start.GetValueOrDefault();
					case DataValidationOperator.GreaterThanOrEqual:
						return value.HasValue && start.HasValue && value.GetValueOrDefault() >= start.GetValueOrDefault();
					default:
						return false;
				}
			} catch {
			}

			return false;
		}

		/// <summary>
		/// Tries plain time text first, then evaluates the value as a formula for this cell. A
		/// DateTime result gives its time of day, any other result is parsed as text, and anything
		/// that cannot be parsed gives null.
		/// </summary>
		public static TimeSpan? ParseTimeValue(object value, ExcelCell cell, DataValidation validation) {
			if (value == null)
				return null;

			if (TimeSpan.TryParse(value.ToString(), out var result)) {
				return result;
			}

			var obj = Evaluator2.Evaluate(cell, value.ToString()!, validation.CellRanges)!;
			if (obj is DateTime dateTime) {
				return dateTime.TimeOfDay;
			}

			if (TimeSpan.TryParse(obj.ToString(), out result)) {
				return result;
			}

			return null;
		}
	}
}
