/*
 * Resolves the list of allowed text values for a data validation and tests whether a cell's value
 * is in that list. Both public entry points go through the private GetAllowedValues. That method
 * also picks the comparer: case-insensitive for values read from a referenced range, ordinal for
 * every other source.
 */
using System;
using System.Collections.Generic;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Linq;
using GemBox;
using GemBox.Spreadsheet;

internal sealed class AllowedValueResolver
{
	public static bool IsValueAllowed(DataValidation a, ExcelCell b) 
	{
		StringComparer stringComparer;
		IEnumerable<string> enumerable = AllowedValueResolver.GetAllowedValues(a, b, out stringComparer);
		// A null list means nothing is allowed. A null cell value is searched for as null.
		return enumerable != null && enumerable.Contains(b.Value?.ToString(), stringComparer);
	}
	public static IEnumerable<string> GetAllowedValues(DataValidation a, ExcelCell b) 
	{
		StringComparer stringComparer;
		return AllowedValueResolver.GetAllowedValues(a, b, out stringComparer);
	}
	private static IEnumerable<string> GetAllowedValues(DataValidation a, ExcelCell b, out StringComparer c) 
	{
		IEnumerable<string> result = null;
		c = null;
		// Any exception ends resolution quietly. The method then returns whatever result held at
		// that point, and the comparer may still be null.
		try
		{
			IEnumerable<string> enumerable = a.Formula1 as IEnumerable<string>;
			if (enumerable != null) 
			{
				result = enumerable;
			}
			else
			{
				string[] array = a.Formula1 as string[];
				if (array != null) 
				{
					result = array;
				}
				else
				{
					string text = a.Formula1?.ToString();
					// When StringHelper.cuzz accepts the text and '=', the text after its first
					// character is parsed relative to the first validation range. The non-empty
					// cell texts of the resulting range form the list. The query is deferred, so
					// cells are read when the caller enumerates it, outside this try.
					if (StringHelper.cuzz(text, '=')) 
					{
						FormulaReference formula = CellRow.Parse(b.Parent.Parent, text.Substring(1), b.Parent).FirstOrDefault<FormulaReference>();
						if (formula != null) 
						{
							FormulaReference formula2 = CellRow.Parse(b.Parent.Parent, a.CellRanges[0].__ne2945e2a014772cf3d8aa24a(false), b.Parent).FirstOrDefault<FormulaReference>();
							CellRange cellRange = CellReferenceOperand.dbcd(formula, b, formula2, null);
							result = ((cellRange != null) ? from cell in cellRange
							select cell.Value?.ToString() into cellText
							where !string.IsNullOrEmpty(cellText)
							select cellText : null);
							c = StringComparer.OrdinalIgnoreCase;
						}
					}
					else
					{
						// Otherwise the text is split on commas without trimming: "a, b" yields
						// "a" and " b", matched case-sensitively.
						result = text.Split(new char[]
						{
							    ','
						});
					}
				}
			}
			if (c == null) 
			{
				c = StringComparer.Ordinal;
			}
		}
		catch
		{
		}
		return result;
	}
}
