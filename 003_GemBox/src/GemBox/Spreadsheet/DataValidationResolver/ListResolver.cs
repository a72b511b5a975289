/*
 * Checks whether a cell's value, taken as text, is one of the rule's allowed items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.DataValidationResolver;

internal class ListResolver
{
	public static bool Validate(DataValidation dataValidation, ExcelCell cell)
	{
		try
		{
			IEnumerable<string> items = null;
			StringComparer equalityComparer = null;

			// Formula1 may already be a sequence of strings, a range reference starting with "=",
			// or comma-separated text such as "Yes,No".
			switch (dataValidation.Formula1)
			{
				case IEnumerable<string> enumerable:
					items = enumerable;
					break;
				default:
					string formulaText = dataValidation.Formula1?.ToString();

					if (formulaText.StartsWith("="))
					{
						equalityComparer = StringComparer.OrdinalIgnoreCase;
						// Only the first referenced range is read, blank cells are dropped, and
						// matching ignores case; plain lists match ordinally and with case.
						items = ExcelReferenceCollection.Parse(cell.Parent.Parent, formulaText.Substring(1), cell.Parent).FirstOrDefault()?.ToCellRange()?.Select(item => item.Value?.ToString()).Where(item => !string.IsNullOrEmpty(item));
					}
					else
					{
						items = formulaText.Split(',');
					}

					break;
			}

			if (equalityComparer == null)
				equalityComparer = StringComparer.Ordinal;

			return items?.Contains(cell.Value.ToString(), equalityComparer) == true;
		}
		catch
		{
		}

		return false;
	}
}
