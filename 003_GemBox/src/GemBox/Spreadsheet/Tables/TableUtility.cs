/*
 * Helpers for worksheet tables: they turn header cells into column names, build column and table
 * names that do not collide, check table names, and find the table that holds a cell or a name.
 * Lookups walk sheets through GetWorksheets, which yields the given sheet before the rest of the
 * workbook, so a match there wins over one elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GemBox.Spreadsheet.Tables
{
	internal static class TableUtility
	{
		public static string GetColumnName(ExcelCell cell)
		{
			// String cells use their raw text and other cells their formatted text. Carriage
			// returns are removed, so a CR LF break in a header leaves only LF.
			return (cell.ValueType == CellValueType.String ? cell.StringValue : cell.GetFormattedValue()).Replace("\r", "");
		}

		public static CellRange GetHeaderRange(Table table)
		{
			var range = table.Range;
			return range.GetSubrangeRelative(0, 0, range.Width, table.HasHeaderRow ? 1 : 0);
		}
		
		public static IEnumerable<string> GetColumnNames(Table table)
		{
			if (table.HasHeaderRow)
			{
				var header = GetHeaderRange(table);
				for (int i = 0; i < header.Width; i++)
					yield return GetColumnName(header[0, i]);
			}
			else
				foreach (var column in table.Columns)
					yield return column.NameCore;
		}

		public static string GetUniqueColumnName(Table table, int columnIndex, string name)
		{
			string[] names = GetColumnNames(table).ToArray();
			// The column being renamed is blanked so that its own current name does not count as a
			// conflict.
			names[columnIndex] = string.Empty;

			int suffix = 0;
			string uniqueName;

			if (string.IsNullOrEmpty(name))
			{
				name = "Column";
				uniqueName = name + (++suffix).ToString(CultureInfo.InvariantCulture);
			}
			else
				uniqueName = name;

			// With Total and Total1 already taken, Total becomes Total2. The match ignores case.
			// An empty name starts at Column1 and never yields plain Column.
			while (names.Contains(uniqueName, StringComparer.OrdinalIgnoreCase))
				uniqueName = name + (++suffix).ToString(CultureInfo.InvariantCulture);

			return uniqueName;
		}

		public static bool TryGetColumn(ExcelCell cell, out TableColumn column)
		{
			foreach (var worksheet in GetWorksheets(cell.Parent.Parent, cell.Parent))
			{
				foreach (var table in worksheet.Tables)
				{
					if (!table.Range.IsRowColumnOutOfRange(cell.Row.Index, cell.Column.Index))
					{
						// The cell's column index, minus the table's first column index, selects
						// the TableColumn.
						column = table.Columns[cell.Column.Index - table.Range.FirstColumnIndex];
						return true;
					}
				}
			}

			column = null;
			return false;
		}

		public static IEnumerable<ExcelWorksheet> GetWorksheets(ExcelFile file, ExcelWorksheet firstSheet)
		{
			if (firstSheet != null)
				yield return firstSheet;

			foreach (var worksheet in file.Worksheets)
			{
				// Skipping the first sheet keeps it from being yielded twice; with a null first
				// sheet every worksheet is yielded once.
				if (!worksheet.Equals(firstSheet))
					yield return worksheet;
			}
		}

		public static bool TryGetTable(ExcelFile file, ExcelWorksheet firstSheet, string name, out Table table)
		{
			foreach (var worksheet in GetWorksheets(file, firstSheet))
			{
				if (worksheet.Tables.TryGetTable(name, out table))
					return true;
			}

			table = null;
			return false;
		}

		public static bool TableExists(ExcelFile file, string name)
		{
			foreach (var worksheet in file.Worksheets)
			{
				if (worksheet.Tables.ContainsName(name))
					return true;
			}

			return false;
		}

		public static void CheckTableName(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Table name cannot be null or empty.", nameof(name));

			// Only a letter or an underscore may come first, and a space anywhere is rejected;
			// other characters pass these checks.
			if (!char.IsLetter(name[0]) && name[0] != '_')
				throw new ArgumentException("Table name cannot start with '" + name[0] + "'.", nameof(name));

			if (name.IndexOf(' ') >= 0)
				throw new ArgumentException("Table name cannot contain space characters.", nameof(name));
		}

		public static string GetUniqueTableName(ExcelFile file, string name)
		{
			// Unlike the column variant, the name itself is tried first, then Table1, Table2 and
			// so on.
			int suffix = 0;
			string uniqueName = name;

			//Check for table and defined name conflicts.
			while (TableExists(file, uniqueName) || file.DefinedNames[uniqueName] != null)
				uniqueName = name + (++suffix).ToString(CultureInfo.InvariantCulture);

			return uniqueName;
		}

		public static bool IsCellInTableTotalsRow(ExcelCell cell)
		{
			return cell.Parent.Tables.Any(t => t.HasTotalsRow && t.Range.GetSubrangeRelative(t.Range.Height - 1, 0, t.Range.Width, 1).Contains(cell));
		}
	}
}
