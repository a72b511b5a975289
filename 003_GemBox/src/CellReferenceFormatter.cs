/*
 * Builds text cell references from a worksheet name and cell coordinates. Quote wraps a sheet name
 * in single quotes only when it has to. FormatAnchor and FormatRange join that name with column
 * and row names from the spreadsheet index-to-name helpers, with fixed label strings placed
 * between the parts.
 */
using GemBox.Spreadsheet;
using System;
using System.Text;

internal static class CellReferenceFormatter
{
	/// <summary>
	/// A name made only of letters and digits comes back unchanged. Any other character, a space
	/// included, makes the whole name quoted: Sales 2 becomes 'Sales 2', and Bob's becomes
	/// 'Bob''s'. An empty name has nothing to test, so it is returned as is.
	/// </summary>
	public static String Quote(String worksheetName)
	{
		var thereAreNonAlphaChars = false;
		foreach (var c in worksheetName)
		{
			if (!Char.IsLetterOrDigit(c))
			{
				thereAreNonAlphaChars = true;
				break;
			}
		}
		if (thereAreNonAlphaChars)
		{
			// Length * 2 is only the starting capacity; the builder grows if the quotes and
			// doubled quotes need more room.
			var reference = new StringBuilder((worksheetName.Length * 2));

			reference.Append('\'');
			for (int i = 0; i < worksheetName.Length; i++)
			{
				var currentChar = worksheetName[i];

				//In a quoted name, two single quotes represent a single real quote, 
				//just like two double quotes, for example, represent a single real double quote.
				if (currentChar == '\'')
					reference.Append('\'');

				reference.Append(currentChar);
			}
			reference.Append('\'');

			return reference.ToString();
		}
		else
		{
			return worksheetName;
		}
	}

	public static String FormatAnchor(String worksheetName, AnchorCell anchorCell)
	{
		return Quote(worksheetName) + StringTable.GetLabel(-535607933) + ExcelColumnCollection.ColumnIndexToName(anchorCell.Column.Index) + ExcelRowCollection.RowIndexToName(anchorCell.Row.Index);
	}

	public static String[] FormatRange(CellRange cellRange)
	{
		String sheetReference = StringTable.GetLabel(-535711338) + Quote(cellRange.Parent.Name) + StringTable.GetLabel(-535607933);
		String firstReference = StringTable.GetLabel(-535711338) + ExcelColumnCollection.ColumnIndexToName(cellRange.FirstColumnIndex) + StringTable.GetLabel(-535711338) + ExcelRowCollection.RowIndexToName(cellRange.FirstRowIndex);
		String lastReference = StringTable.GetLabel(-535711338) + ExcelColumnCollection.ColumnIndexToName(cellRange.LastColumnIndex) + StringTable.GetLabel(-535711338) + ExcelRowCollection.RowIndexToName(cellRange.LastRowIndex);

		// Element 0 refers to the last cell only. Element 1 refers to the first cell and, unless
		// first and last are the same cell, adds a label and the last cell. For a one-cell range
		// both elements read the same.
		return new[] { sheetReference + lastReference, sheetReference + firstReference + (firstReference == lastReference ? String.Empty : StringTable.GetLabel(-535090833) + lastReference) };
	}
}
