/*
 * Reads header text from GemBox tables, finds the table or column that covers a cell, and
 * validates or deduplicates table names. Lookups that take a worksheet context go through
 * EnumerateWorksheetsExcept, so that sheet is searched before the rest of the workbook and the
 * first match wins.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;

internal static class TableHelpers
{
public static string GetCellText(ExcelCell cell)
{
// String cells give their raw text and other types give their formatted value. In both cases every
// occurrence of one fixed StringTable label is removed.
return (cell.ValueType == CellValueType.String ? cell.StringValue : cell.GetFormattedValue()).Replace(StringTable.GetLabel(-535377850), string.Empty);
}
public static CellRange GetDataRange(GemBox.Spreadsheet.Tables.Table table)
{
var range = table.Range;
// Starts at the top-left cell and spans the full width, one row high with a header row and zero
// rows without one.
return range.GetSubrangeRelative(0, 0, range.Width, table.HasHeaderRow ? 1 : 0);
}
public static IEnumerable<string> EnumerateHeaderTexts(GemBox.Spreadsheet.Tables.Table table)
{
if (table.HasHeaderRow)
{
var range = GetDataRange(table);
for (var i = 0; i < range.Width; i++)
{
yield return GetCellText(range[0, i]);
}
}
else
{
foreach (var column in table.Columns)
{
yield return column.NameCore;
}
}
}
public static string JoinHeadersExcept(GemBox.Spreadsheet.Tables.Table table, int columnIndex, string name)
{
var registry = new NameRegistry2();
var i = 0;
// Every non-empty header except the one at columnIndex goes into the registry first, so the final
// MakeUnique call for name is resolved against only the other headers.
foreach (var item in EnumerateHeaderTexts(table))
{
if (i++ != columnIndex && !string.IsNullOrEmpty(item))
            registry.MakeUnique(item);
}
return registry.MakeUnique(name);
}
public static bool TryGetTableColumn(ExcelCell cell, out GemBox.Spreadsheet.Tables.TableColumn column)
{
foreach (var excelWorksheet in EnumerateWorksheetsExcept(cell.Parent.Parent, cell.Parent))
{
foreach (var table in excelWorksheet.Tables)
{
if(!table.Range.IsRowColumnOutOfRange(cell.Row.Index, cell.Column.Index))
{
// Converts the sheet column to a table-relative index: for a table starting at column index 2, a
// cell at index 4 gives Columns[2].
column = (GemBox.Spreadsheet.Tables.TableColumn)table.Columns[cell.Column.Index - table.Range.FirstColumnIndex];
return true;
}
}
}
column = null;
return false;
}
public static IEnumerable<ExcelWorksheet> EnumerateWorksheetsExcept(ExcelFile excelFile, ExcelWorksheet worksheet)
{
// The context sheet comes first when one is given. The loop then skips it so it isn't yielded
// twice.
if (worksheet != null)
yield return worksheet;
foreach (ExcelWorksheet sheet in excelFile.Worksheets)
{
if (!sheet.Equals(worksheet)) yield return sheet;
}
}
public static bool TryFindTable(ExcelFile excelFile, ExcelWorksheet worksheetContext, string name,
out GemBox.Spreadsheet.Tables.Table table)
{
foreach (var sheet in EnumerateWorksheetsExcept(excelFile, worksheetContext))
{
if (sheet.Tables.ctru(name, out table) || sheet.cscw().ctru(name, out table))
return true;
}

table = null;
return false;
}
public static bool HasTableNamed(ExcelFile excelFile, string name)
{
foreach (var worksheet in excelFile.Worksheets)
{
if (worksheet.Tables.ctrt(name))
return true;
}

return false;
}
public static void ValidateTableName(string name)
{
if (string.IsNullOrEmpty(name))
{
throw new ArgumentException(StringTable.GetLabel(-535160337), StringTable.GetLabel(-535160519));
}

var first = name[0];
if (!char.IsLetter(first) && first != '_')
{
throw new ArgumentException(string.Concat(StringTable.GetLabel(-535160524), first.ToString(), StringTable.GetLabel(-535592585)), StringTable.GetLabel(-535160503));
}

// Example: "1Sales" fails the first-character check, while "My Table" passes that check but fails
// here.
if (name.IndexOf(' ') >= 0)
{
throw new ArgumentException(StringTable.GetLabel(-535160508), StringTable.GetLabel(-535160682));
}
}
public static string MakeUniqueTableName(ExcelFile excelFile, string name)
{
var i = 0;
var result = name;

// Appends 1, 2, … until neither a table nor a defined name uses the result: if Sales and Sales1
// exist, Sales2 is returned. The invariant culture fixes the digit format.
while (HasTableNamed(excelFile, result) || excelFile.DefinedNames[result] != null)
        result = name + (++i).ToString(CultureInfo.InvariantCulture);
return result;
}
public static bool IsInTotalsRow(ExcelCell cell)
{
var cell1 = cell;
// Checks only tables on the cell's own worksheet and tests the last row at offset Height - 1, so a
// 10-row table tests its row 9.
return cell1.Parent.Tables.Any(table => table.HasTotalsRow && table.Range.GetSubrangeRelative(table.Range.Height - 1, 0, table.Range.Width, 1).cohs(cell1));
}
}
