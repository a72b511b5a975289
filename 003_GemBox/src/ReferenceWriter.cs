/*
 * Turns formula references into text: worksheets, cell ranges, single cells, defined names, tables
 * and whole formulas. Each public writer tests what the reference resolves to and picks a format
 * for that case. When a reference is marked, the text from BuildWorkbookPrefix goes in front of
 * the sheet name before quoting, and for a foreign reference that text names the other workbook's
 * path. WriteCellReference differs from WriteAbstractRangeReference in that rows and columns may
 * be written as offsets from a base cell, through FormatReference, FormatRow and FormatColumn. Any
 * case that cannot be resolved falls back to one shared label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet;

internal class ReferenceWriter : IFormulaWriter
{
    public ReferenceWriter()
    {
    }
    public virtual string WriteAbstractRangeReference(CellRangeReference reference)
    {
        object value = reference.Value();
        if (value is ExcelWorksheet worksheet)
        {
            // A whole-worksheet reference always carries its quoted sheet name, and the prefix is
            // added only when the reference is marked.
            return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), reference.IsMarked() ? ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + worksheet.Name) : ExcelWorksheet.QuoteSheetName(worksheet.Name), StringTable.GetLabel(-535717479));
        }
        if (value is CellRange range)
        {
            // In the marked branch, keepFirstRow is replaced by false and the sheet qualifier is
            // built by the format string. When an anchor worksheet exists, its name is joined to
            // the range's sheet name with a separator label and quoted as one unit.
            return reference.IsMarked() ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), (reference.GetAnchorWorksheet() == null) ? ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + range.Parent.Name) : ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + range.Parent.Name + StringTable.GetLabel(-535622782) + reference.GetAnchorWorksheet().Name), range.ToReferenceString(false, reference.shiftRowsDown, reference.keepFirstColumn, reference.shiftColumnsRight, reference.shiftColumnsLeft)) : range.ToReferenceString(reference.keepFirstRow, reference.shiftRowsDown, reference.keepFirstColumn, reference.shiftColumnsRight, reference.shiftColumnsLeft);
        }
        if (value is ExcelCell cell)
        {
            return reference.IsMarked() ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + cell.Worksheet.Name), cell.ToReferenceString(false, reference.shiftRowsDown, reference.keepFirstColumn)) : cell.ToReferenceString(reference.keepFirstRow, reference.shiftRowsDown, reference.keepFirstColumn);
        }
        // Reached for any other value, including null, so the caller always gets a string.
        return StringTable.GetLabel(-535717479);
    }
    public string WriteCellReference(CellRangeReference reference, ExcelCell baseCell)
    {
        object value = reference.Value();
        if (value is ExcelWorksheet worksheet)
        {
            return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), reference.IsMarked() ? ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + worksheet.Name) : ExcelWorksheet.QuoteSheetName(worksheet.Name), StringTable.GetLabel(-535717479));
        }
        if (value is CellRange range)
        {
            // Same branching as WriteAbstractRangeReference, except that rows and columns are
            // measured against baseCell and the anchor worksheet is not considered.
            return reference.IsMarked() ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + range.Parent.Name), FormatReference(range, baseCell, false, reference.shiftRowsDown, reference.keepFirstColumn, reference.shiftColumnsRight, reference.shiftColumnsLeft, false)) : FormatReference(range, baseCell, reference.keepFirstRow, reference.shiftRowsDown, reference.keepFirstColumn, reference.shiftColumnsRight, reference.shiftColumnsLeft, false);
        }
        if (value is ExcelCell cell)
        {
            return reference.IsMarked() ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + cell.Worksheet.Name), FormatReference(cell, baseCell, false, reference.shiftRowsDown, reference.keepFirstColumn)) : FormatReference(cell, baseCell, reference.keepFirstRow, reference.shiftRowsDown, reference.keepFirstColumn);
        }
        return StringTable.GetLabel(-535717479);
    }
    public virtual string WriteNameReference(DefinedNameReference reference)
    {
        if (reference.DefinedName == null)
        {
            return StringTable.GetLabel(-535717479);
        }
        // The owning collection's parent decides the scope. Workbook-level names get a qualifier
        // only when marked, while sheet-level names always get their quoted sheet name.
        object parent = reference.DefinedName.GetCollection().GetParent();
        if (parent is ExcelFile)
        {
            return reference.IsMarked() ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference)), reference.DefinedName.Name) : reference.DefinedName.Name;
        }
        if (parent is ExcelWorksheet worksheet)
        {
            return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), reference.IsMarked() ? ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(reference) + worksheet.Name) : ExcelWorksheet.QuoteSheetName(worksheet.Name), reference.DefinedName.Name);
        }
        return StringTable.GetLabel(-535717479);
    }
    public virtual string WriteConstant(TableRefToken token)
    {
        // A marked token is qualified with the workbook prefix and TableName. Otherwise a missing
        // table gives the fallback label, and a null TableName falls back to the table's own Name.
        return token.IsMarked() ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535507476), ExcelWorksheet.QuoteSheetName(BuildWorkbookPrefix(token)), token.TableName) : (token.GetTable() == null) ? StringTable.GetLabel(-535717479) : (token.TableName ?? token.GetTable().Name);
    }
    public virtual string WriteOperator(FormulaCellValue value)
    {
        // A null Formula yields the fallback label instead of null.
        return value.Formula ?? StringTable.GetLabel(-535717479);
    }
    protected virtual string BuildWorkbookPrefix(FormulaReference reference)
    {
        if (reference.IsForeign())
        {
            // FindFileUri returns null when the target is in neither map; an empty path is used
            // then, so the brackets still mark the reference as one to another workbook.
            string text = FindFileUri(reference.File, reference.Owner()) ?? string.Empty;
            // The path is split into its directory part and its file name, and the file name alone
            // is wrapped between two labels. For example, "C:/dir/book.xlsx" gives "C:/dir/"
            // followed by the wrapped "book.xlsx".
            string fileName = System.IO.Path.GetFileName(text);
            return text.Substring(0, text.Length - fileName.Length) + StringTable.GetLabel(-535625516) + fileName + StringTable.GetLabel(-535623915);
        }
        return StringTable.GetLabel(-535507686);
    }
    internal static string FindFileUri(ExcelFile file, ExcelFile target)
    {
        // Files open in ExcelFileStore are searched first, and the link map of the referencing
        // file only when nothing is found there. The first match wins.
        return FindUri(ExcelFileStore.OpenFiles, target) ?? FindUri(file.Links.GetFileMap(), target);
    }
    private static string FindUri(IDictionary<Uri, ExcelFile> files, ExcelFile target)
    {
        foreach (KeyValuePair<Uri, ExcelFile> item in files)
        {
            // Matching uses object identity, so an equal but separate ExcelFile instance does not
            // match.
            if (ReferenceEquals(item.Value, target))
            {
                string text = item.Key.ToString();
                if (StringHelper.EndsWith(text, '/') && !StringHelper.EndsWith(item.Key.OriginalString, '/'))
                {
                    return text.Substring(0, text.Length - 1);
                }
                return text;
            }
        }
        return null;
    }
    private static string FormatReference(CellRange range, ExcelCell baseCell, bool includeSheet, bool firstRowAbsolute, bool firstColumnAbsolute, bool lastRowAbsolute, bool lastColumnAbsolute, bool quoteFlag)
    {
        // The quoted sheet name is only used when includeSheet is true.
        string text = ExcelWorksheet.QuoteSheetName(range.Parent.Name, quoteFlag);
        int rowIndex = baseCell.Row.Index;
        int columnIndex = baseCell.Column.Index;
        // A one-cell range whose first and last absolute flags agree is written as a single cell
        // instead of a pair.
        if (range.Width == 1 && range.Height == 1 && firstRowAbsolute == lastRowAbsolute && firstColumnAbsolute == lastColumnAbsolute)
        {
            return (includeSheet ? (text + StringTable.GetLabel(-535622726)) : string.Empty) + FormatRow(range.FirstRowIndex, rowIndex, firstRowAbsolute) + FormatColumn(range.FirstColumnIndex, columnIndex, firstColumnAbsolute);
        }
        // A range 16384 columns wide spans full rows, so only its first and last rows are written.
        // A range that is both full width and full height falls through to the last case.
        if (range.Width == 16384 && range.Height != 1048576)
        {
            return (includeSheet ? (text + StringTable.GetLabel(-535622726)) : string.Empty) + FormatRow(range.FirstRowIndex, rowIndex, firstRowAbsolute) + StringTable.GetLabel(-535622782) + FormatRow(range.LastRowIndex, rowIndex, lastRowAbsolute);
        }
        // A range 1048576 rows high spans full columns, so only its first and last columns are
        // written.
        if (range.Width != 16384 && range.Height == 1048576)
        {
            return (includeSheet ? (text + StringTable.GetLabel(-535622726)) : string.Empty) + FormatColumn(range.FirstColumnIndex, columnIndex, firstColumnAbsolute) + StringTable.GetLabel(-535622782) + FormatColumn(range.LastColumnIndex, columnIndex, lastColumnAbsolute);
        }
        return (includeSheet ? (text + StringTable.GetLabel(-535622726)) : string.Empty) + FormatRow(range.FirstRowIndex, rowIndex, firstRowAbsolute) + FormatColumn(range.FirstColumnIndex, columnIndex, firstColumnAbsolute) + StringTable.GetLabel(-535622782) + FormatRow(range.LastRowIndex, rowIndex, lastRowAbsolute) + FormatColumn(range.LastColumnIndex, columnIndex, lastColumnAbsolute);
    }
    private static string FormatReference(ExcelCell cell, ExcelCell baseCell, bool includeSheet, bool rowAbsolute, bool columnAbsolute)
    {
        string text = ExcelWorksheet.QuoteSheetName(cell.Parent.Name);
        int rowIndex = baseCell.Row.Index;
        int columnIndex = baseCell.Column.Index;
        return (includeSheet ? (text + StringTable.GetLabel(-535622726)) : string.Empty) + FormatRow(cell.Row.Index, rowIndex, rowAbsolute) + FormatColumn(cell.Column.Index, columnIndex, columnAbsolute);
    }
    /// <summary>
    /// An absolute row is written 1-based, so index 4 gives "5". A relative row is the signed
    /// distance from the base row wrapped in two labels, so index 4 against base 6 gives -2.
    /// </summary>
    private static string FormatRow(int index, int baseIndex, bool absolute)
    {
        return StringTable.GetLabel(-535603741) + (absolute ? (index + 1).ToString(CultureInfo.InvariantCulture) : (StringTable.GetLabel(-535625516) + (index - baseIndex).ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535623915)));
    }
    /// <summary>
    /// Follows the same rules as FormatRow but for columns: absolute is 1-based and relative is the
    /// signed offset from the base column.
    /// </summary>
    private static string FormatColumn(int index, int baseIndex, bool absolute)
    {
        return StringTable.GetLabel(-535600454) + (absolute ? (index + 1).ToString(CultureInfo.InvariantCulture) : (StringTable.GetLabel(-535625516) + (index - baseIndex).ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535623915)));
    }
}
