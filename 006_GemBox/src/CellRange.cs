/*
 * Turns the cell references of table formulas into sequences of numbers: static factories build
 * one private subclass per kind of reference, and each subclass's GetCells walks the table's rows
 * and cells and yields a boxed double for each cell whose text parses as a number. Cells are
 * matched by comparing cmti() on each TableCell with a zero-based column, and rows by index into
 * table.Rows. The directional ranges start from the formula cell's cmth() and cmti(). TryGetNumber
 * does all text-to-number conversion in the current culture. The column-name and row-number
 * helpers convert between address text and the zero-based indices the ranges store, and each
 * range's ToString rebuilds its address text from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

/// <summary>
/// Cell ranges that table formulas refer to, and the numeric values read
/// from the cells in them.
/// </summary>
internal abstract partial class CellRange
{
    protected CellRange()
    {

    }

    /// <summary>
    /// A single cell, given by its zero-based row and column.
    /// </summary>
    public static CellRange CreateCell(int row, int column)
    {
        return new SingleCellRange(row, column);
    }

    /// <summary>
    /// Separate cells, given as pairs of zero-based row and column.
    /// </summary>
    public static CellRange CreateCells(IEnumerable<int> addresses)
    {
        // The MultiCellRange constructor copies the sequence into a new list, so later changes to
        // the caller's collection do not affect the range.
        return new MultiCellRange(addresses);
    }

    /// <summary>
    /// A block of cells from the first row and column through the last row
    /// and column.
    /// </summary>
    public static CellRange CreateRectangle(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Bounds are inclusive and are not reordered, so a firstRow greater than lastRow gives a
        // range whose GetCells yields nothing.
        return new RectangleRange(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Every cell in the rows from firstRow through lastRow.
    /// </summary>
    public static CellRange CreateRows(int firstRow, int lastRow)
    {
        return new RowRange(firstRow, lastRow);
    }

    /// <summary>
    /// Every cell in the columns from firstColumn through lastColumn.
    /// </summary>
    public static CellRange CreateColumns(int firstColumn, int lastColumn)
    {
        return new ColumnRange(firstColumn, lastColumn);
    }

    /// <summary>
    /// Cells above the formula cell, in its column.
    /// </summary>
    public static CellRange CreateAbove()
    {
        // The directional ranges hold no state; which cells they read depends only on the formula
        // cell passed to GetCells.
        return new AboveCellRange();
    }

    /// <summary>
    /// Cells below the formula cell, in its column.
    /// </summary>
    public static CellRange CreateBelow()
    {
        return new BelowCellRange();
    }

    /// <summary>
    /// Cells left of the formula cell, in its row.
    /// </summary>
    public static CellRange CreateLeft()
    {
        return new LeftCellRange();
    }

    /// <summary>
    /// Cells right of the formula cell, in its row.
    /// </summary>
    public static CellRange CreateRight()
    {
        return new RightCellRange();
    }

    private static bool TryGetNumber(TableCell cell, out double value, out bool isBlank)
    {
        // Adds up every number in the cell's text; a part that ends with the
        // percent symbol counts as a hundredth. Fails when no part is a number.
        string text = cell.Content.ToString().Trim();
        // The percent symbol comes from the current culture, the same culture double.TryParse uses
        // below.
        string percentSymbol = NumberFormatInfo.CurrentInfo.PercentSymbol;
        value = 0;
        // isBlank is set even when the method returns false, so callers can tell an empty cell
        // from one holding non-numeric text.
        isBlank = string.IsNullOrEmpty(text);
        bool found = false;
        // Example: if the text splits into the parts "10" and "5%" and the culture's percent
        // symbol is "%", the result is 10 + 5/100 = 10.05.
        foreach (string part in text.Split(Separators.PrimaryNames, StringSplitOptions.RemoveEmptyEntries))
        {
            string number = part.Trim();
            bool isPercent = false;
            if (number.EndsWith(percentSymbol, StringComparison.Ordinal))
            {
                number = number.Substring(0, number.Length - percentSymbol.Length);
                isPercent = true;
            }

            double parsed;
            // NumberStyles.Any accepts signs, group separators, currency symbols and exponents; a
            // part that fails to parse is skipped rather than ending the method.
            if (double.TryParse(number, NumberStyles.Any, CultureInfo.CurrentCulture, out parsed))
            {
                value += isPercent ? parsed / 100 : parsed;
                found = true;
            }
        }

        // A blank cell also returns false, with value left at 0.
        return found;
    }

    public static bool TryParseColumnName(string name, out int index)
    {
        // A..Z, AA..ZZ, ... to a zero-based index, limited to 16384 columns.
        index = -1;
        foreach (char letter in name)
        {
            int letterIndex;
            if (!TryGetLetterIndex(letter, out letterIndex))
            {
                index = -1;
                return false;
            }

            // Adding one before multiplying gives bijective base 26: "A" gives 0, "Z" gives 25,
            // "AA" gives (0+1)*26+0 = 26, and "AB" gives 27.
            index = (index + 1)*26 + letterIndex;
        }

        // An empty name leaves index at -1 and fails here, as does any name whose index is past
        // 16383.
        if (index < 0 || index >= 16384)
        {
            index = -1;
            return false;
        }

        return true;
    }

    public static bool TryParseRowNumber(string text, out int index)
    {
        // int.TryParse uses the current culture; the one-based row number becomes zero-based, so
        // "3" gives 2. Any integer passes, so "0" gives -1 and still returns true.
        if (!int.TryParse(text, out index))
        {
            return false;
        }

        index = index - 1;
        return true;
    }

    public static string ToColumnName(int index)
    {
        // Zero-based column index to letters; inverse of TryParseColumnName.
        string name = string.Empty;
        // The do/while makes index 0 still produce "A". Example: 27 gives 27%26 = 1, which is "B",
        // then 27/26-1 = 0 gives "A", so the result is "AB".
        do
        {
            name = ((char) ('A' + index%26)) + name;
            index = index/26 - 1;
        } while (index >= 0);

        return name;
    }

    public static string ToOneBasedText(int index)
    {
        // The digits use InvariantCulture, so they do not change with the current culture.
        return (index + 1).ToString(CultureInfo.InvariantCulture);
    }

    private static bool TryGetLetterIndex(char letter, out int index)
    {
        // Matching ignores case, so 'b' and 'B' both give 1; any character outside A to Z after
        // upper-casing fails.
        index = char.ToUpper(letter, CultureInfo.InvariantCulture) - 'A';
        if (index < 0 || index > 25)
        {
            index = -1;
            return false;
        }

        return true;
    }

    private static TableCell FindCell(Table table, int rowIndex, int columnIndex)
    {
        // The scan stops once cmti() passes columnIndex, which relies on the row's cells being
        // ordered by cmti(). A null result means no cell in that row has that cmti() value.
        TableRow row = table.Rows[rowIndex];
        for (int i = 0; i < row.Cells.Count; i++)
        {
            TableCell cell = row.Cells[i];
            if (cell.cmti() == columnIndex)
            {
                return cell;
            }

            if (cell.cmti() > columnIndex)
            {
                break;
            }
        }

        return null;
    }

    private sealed class SingleCellRange : CellRange
    {
        private readonly int row;
        private readonly int column;

        public SingleCellRange(int row, int column)
        {
            this.row = row;
            this.column = column;
        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            // A missing cell, or one without a number, yields nothing, so this sequence has zero
            // or one element.
            TableCell current = FindCell(table, row, column);
            double value;
            bool isBlank;
            if (current != null && TryGetNumber(current, out value, out isBlank))
            {
                yield return value;
            }
        }

        public override string ToString()
        {
            return ToColumnName(column) + ToOneBasedText(row);
        }
    }

    private sealed class MultiCellRange : CellRange
    {
        /// <summary>
        /// A flat list read in pairs: element i is the row and element i+1 is the column, so (2, 0,
        /// 2, 1) means A3 and B3.
        /// </summary>
        private readonly List<int> addresses = new List<int>();

        public MultiCellRange(IEnumerable<int> addresses)
        {
            this.addresses = new List<int>(addresses);
        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            // Steps through the list two at a time. Missing or non-numeric cells are skipped, and
            // the rest are yielded in the order given, with repeated addresses yielded again.
            for (int i = 0; i < addresses.Count; i += 2)
            {
                TableCell current = FindCell(table, addresses[i], addresses[i + 1]);
                double value;
                bool isBlank;
                if (current == null || !TryGetNumber(current, out value, out isBlank))
                {
                    continue;
                }

                yield return value;
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int i = 0; i < addresses.Count; i += 2)
            {
                // A resource string goes between addresses but not before the first. Each address
                // is column letters followed by the one-based row, so the pair (2, 1) gives "B3".
                builder.Append(i > 0 ? ResourceStrings.GetString(-1865220891) : string.Empty)
                    .Append(CultureInfo.InvariantCulture, $"{ToColumnName(addresses[i + 1])}{ToOneBasedText(addresses[i])}");
            }

            return builder.ToString();
        }
    }

    private sealed class RectangleRange : CellRange
    {
        private readonly int firstRow;
        private readonly int firstColumn;
        private readonly int lastRow;
        private readonly int lastColumn;

        public RectangleRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            // Within each row from firstRow through lastRow, cells before firstColumn are skipped
            // and the scan stops at the first cell past lastColumn. Values are therefore read in
            // row-major order without FindCell lookups.
            for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
            {
                TableRow row = table.Rows[rowIndex];
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    TableCell current = row.Cells[i];
                    double value;
                    bool isBlank;
                    if (current.cmti() < firstColumn)
                    {
                        continue;
                    }
                    else if (current.cmti() > lastColumn)
                    {
                        break;
                    }
                    else if (TryGetNumber(current, out value, out isBlank))
                    {
                        yield return value;
                    }
                }
            }
        }

        public override string ToString()
        {
            // Built as the first address, a resource string, then the last address; rows 0 to 2
            // and columns 0 to 1 give "A1", the separator, then "B3".
            return $"{ToColumnName(firstColumn)}{ToOneBasedText(firstRow)}{ResourceStrings.GetString(-1865223597)}{ToColumnName(lastColumn)}{ToOneBasedText(lastRow)}";
        }
    }

    private sealed class RowRange : CellRange
    {
        private readonly int firstRow;
        private readonly int lastRow;

        public RowRange(int firstRow, int lastRow)
        {
            this.firstRow = firstRow;
            this.lastRow = lastRow;
        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
            {
                // No column filter applies here: every cell in each row of the range is read.
                foreach (TableCell current in table.Rows[rowIndex].Cells)
                {
                    double value;
                    bool isBlank;
                    if (TryGetNumber(current, out value, out isBlank))
                    {
                        yield return value;
                    }
                }
            }
        }

        public override string ToString()
        {
            // Rows 0 to 2 give "1", the resource string, then "3".
            return ToOneBasedText(firstRow) + ResourceStrings.GetString(-1865223597) + ToOneBasedText(lastRow);
        }
    }

    private sealed class ColumnRange : CellRange
    {
        private readonly int firstColumn;
        private readonly int lastColumn;

        public ColumnRange(int firstColumn, int lastColumn)
        {
            this.firstColumn = firstColumn;
            this.lastColumn = lastColumn;
        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            // Every row of the table is scanned; within each row, the same ordered cmti() scan as
            // RectangleRange picks out the columns.
            foreach (TableRow row in table.Rows)
            {
                foreach (TableCell current in row.Cells)
                {
                    double value;
                    bool isBlank;
                    if (current.cmti() < firstColumn)
                    {
                        continue;
                    }
                    else if (current.cmti() > lastColumn)
                    {
                        break;
                    }
                    else if (TryGetNumber(current, out value, out isBlank))
                    {
                        yield return value;
                    }
                }
            }
        }

        public override string ToString()
        {
            return $"{ToColumnName(firstColumn)}{ResourceStrings.GetString(-1865223597)}{ToColumnName(lastColumn)}";
        }
    }

    private sealed class AboveCellRange : CellRange
    {
        public AboveCellRange()
        {

        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            // Blank cells count as zero only until the first value is found;
            // any other non-number ends the range.
            bool first = true;
            // Walks upward from the row just above cmth(). In each row, cells with a smaller
            // cmti() are skipped and the scan leaves the row at the first cell whose cmti()
            // differs, so a row with no cell at that cmti() adds nothing and does not end the
            // range.
            for (int rowIndex = cell.cmth() - 1; rowIndex >= 0; rowIndex--)
            {
                TableRow row = table.Rows[rowIndex];
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    TableCell current = row.Cells[i];
                    double value;
                    bool isBlank;
                    if (current.cmti() < cell.cmti())
                    {
                        continue;
                    }

                    if (current.cmti() != cell.cmti())
                    {
                        break;
                    }

                    // Example, reading upward: blank, 3, blank yields 0 and then 3, and the second
                    // blank ends the range because first is already false. Text such as a word
                    // ends the range at once, even as the first cell.
                    if (TryGetNumber(current, out value, out isBlank))
                    {
                        yield return value;
                    }
                    else if (first && isBlank)
                    {
                        yield return 0d;
                    }
                    else
                    {
                        yield break;
                    }

                    // first is cleared after the first cell at that cmti() is examined, whether it
                    // gave a value or a blank zero.
                    first = false;
                }
            }
        }

        public override string ToString()
        {
            // Each directional range's text comes from its own resource string.
            return ResourceStrings.GetString(-1865330647);
        }
    }

    private sealed class BelowCellRange : CellRange
    {
        public BelowCellRange()
        {

        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            bool first = true;
            // Uses the same scan and stop rules as AboveCellRange but goes downward, from the row
            // after cmth() up to, but not including, table.cmsk().
            for (int rowIndex = cell.cmth() + 1; rowIndex < table.cmsk(); rowIndex++)
            {
                TableRow row = table.Rows[rowIndex];
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    TableCell current = row.Cells[i];
                    double value;
                    bool isBlank;
                    if (current.cmti() < cell.cmti())
                    {
                        continue;
                    }

                    if (current.cmti() != cell.cmti())
                    {
                        break;
                    }

                    if (TryGetNumber(current, out value, out isBlank))
                    {
                        yield return value;
                    }
                    else if (first && isBlank)
                    {
                        yield return 0d;
                    }
                    else
                    {
                        yield break;
                    }

                    first = false;
                }
            }
        }

        public override string ToString()
        {
            return ResourceStrings.GetString(-1865330659);
        }
    }

    private sealed class LeftCellRange : CellRange
    {
        public LeftCellRange()
        {

        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            bool first = true;
            TableRow row = table.Rows[cell.cmth()];
            // Walks the formula cell's row from its last cell backward, so the nearest cell to the
            // left is read first; cells at or right of the formula cell's cmti() are skipped.
            for (int i = row.Cells.Count - 1; i >= 0; i--)
            {
                TableCell current = row.Cells[i];
                double value;
                bool isBlank;
                if (current.cmti() >= cell.cmti())
                {
                    continue;
                }

                if (TryGetNumber(current, out value, out isBlank))
                {
                    yield return value;
                }
                else if (first && isBlank)
                {
                    yield return 0d;
                }
                else
                {
                    yield break;
                }

                first = false;
            }
        }

        public override string ToString()
        {
            return ResourceStrings.GetString(-1865330687);
        }
    }

    private sealed class RightCellRange : CellRange
    {
        public RightCellRange()
        {

        }

        public override IEnumerable<object> GetCells(Table table, TableCell cell)
        {
            bool first = true;
            TableRow row = table.Rows[cell.cmth()];
            // Walks forward and skips cells at or left of the formula cell's cmti(), so the
            // nearest cell to the right comes first. The blank-as-zero and stop rules match the
            // other directional ranges.
            for (int i = 0; i < row.Cells.Count; i++)
            {
                TableCell current = row.Cells[i];
                double value;
                bool isBlank;
                if (current.cmti() <= cell.cmti())
                {
                    continue;
                }

                if (TryGetNumber(current, out value, out isBlank))
                {
                    yield return value;
                }
                else if (first && isBlank)
                {
                    yield return 0d;
                }
                else
                {
                    yield break;
                }

                first = false;
            }
        }

        public override string ToString()
        {
            return ResourceStrings.GetString(-1865330570);
        }
    }
}
