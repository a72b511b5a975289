/*
 * Validates a cell by evaluating the rule's formula and accepting only a boolean true result; any
 * other result or any exception makes the cell invalid.
 */
using System;

namespace GemBox.Spreadsheet.DataValidationResolver;

internal class CustomResolver
{
	public static bool Validate(DataValidation dataValidation, ExcelCell cell)
	{
		try
		{
			object formula = dataValidation.Formula1 != null ? dataValidation.Formula1 : dataValidation.Formula2;
			object result = DataValidationResolverHelper.EvaluateFormula(cell, formula?.ToString(), dataValidation.CellRanges);

			if (result is bool)
			{
				bool isValid = (bool)result;

				return isValid;
			}
		}
		catch (Exception)
		{
		}

		return false;
	}
}
