/*
 * Parses a specification string of tokens into a rotatable grid of positive float values. A token
 * starting with 'c' selects columns and one starting with 't' selects rows. The next number is
 * written to those columns, those rows or the cells where they cross. A number with no selection
 * before it becomes the tag. If no tag was given, the tag comes from the defaults when any cell is
 * unset, or otherwise from cell (0,0), whose own setting is then removed.
 */
using System;
using System.Globalization;

internal sealed class KernelParser : RotatableGrid
{
    /// <summary>
    /// Builds an empty grid without reading any specification.
    /// </summary>
    public KernelParser(int rowCount, int columnCount, byte kind) : base(rowCount, columnCount, kind)
    {
    }

    public KernelParser(int rowCount, int columnCount, byte kind, Arguments arguments) : base(rowCount, columnCount, kind)
    {
        // The specification is required; without a value the constructor throws.
        string specification = arguments.GetValue(ResourceStrings.ResolveString(1898359837));
        if (specification == null)
            throw new ArgumentException(ResourceStrings.ResolveString(1898359825));

        // state is 0 with nothing selected, 1 for columns only, 2 for rows only and 3 for both.
        byte state = 0;
        bool[] rows = null;
        bool[] columns = null;
        Parsing.TokenReader reader = new Parsing.TokenReader(specification);
        while (reader.HasMoreTokens())
        {
            string token = reader.NextToken().ToLower();
            char first = token[0];
            if (first == 'c')
            {
                columns = RotatableGrid.ParseRanges(token, ColumnCount);
                // A 't' token followed by a 'c' token gives 3. A second 'c' after that drops state
                // to 1, so only the columns apply even though rows are still held.
                state = state == 2 ? (byte)3 : (byte)1;
                continue;
            }
            if (first == 't')
            {
                rows = RotatableGrid.ParseRanges(token, RowCount);
                state = state == 1 ? (byte)3 : (byte)2;
                continue;
            }

            float value;
            try
            {
                value = float.Parse(token, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                throw new ArgumentException(ResourceStrings.ResolveString(1898359858) + token);
            }
            // Zero and negative numbers are rejected with the offending value in the message.
            if (value <= 0f)
                throw new ArgumentException(ResourceStrings.ResolveString(1898359883) + value.ToString());

            if (state == 0)
            {
                SetTag(value);
            }
            else if (state == 2)
            {
                for (int row = rows.Length - 1; row >= 0; row--)
                {
                    if (rows[row])
                        SetRowValue(row, value);
                }
            }
            else if (state == 1)
            {
                for (int column = columns.Length - 1; column >= 0; column--)
                {
                    if (columns[column])
                        SetColumnValue(column, value);
                }
            }
            else
            {
                // With both selected, only cells in a chosen row and a chosen column get the
                // value; rows {1} and columns {0,2} set cells (1,0) and (1,2).
                for (int row = rows.Length - 1; row >= 0; row--)
                {
                    for (int column = columns.Length - 1; column >= 0; column--)
                    {
                        if (rows[row] && columns[column])
                            SetCellValue(row, column, value);
                    }
                }
            }
            // A number ends the current selection, so each row or column selection applies to
            // exactly one number.
            state = 0;
            rows = null;
            columns = null;
        }

        // The tag fallback runs only when the specification never contained a bare number.
        if (GetTag() == null)
        {
            int unsetCount = 0;
            for (int row = rowCount - 1; row >= 0; row--)
            {
                for (int column = columnCount - 1; column >= 0; column--)
                {
                    // A cell code of zero counts as unset.
                    if (Cells[row][column] == 0)
                        unsetCount++;
                }
            }
            if (unsetCount != 0)
            {
                // The default specification value must parse as a single invariant-culture float,
                // or float.Parse throws here.
                SetTag(float.Parse(arguments.GetDefaults().GetValue(ResourceStrings.ResolveString(1898359837)), CultureInfo.InvariantCulture));
                return;
            }

            // Every cell is set, so the value of cell (0,0) becomes the tag, and that cell's
            // source is then removed according to its code.
            SetTag(GetCellValue(0, 0));
            switch (Cells[0][0])
            {
                // Code 2: cells in row 0 that carry code 2 are reset and row 0's value is dropped.
                case 2:
                    for (int column = columnCount - 1; column >= 0; column--)
                    {
                        if (Cells[0][column] == 2)
                            Cells[0][column] = 0;
                    }
                    RowValues[0] = null;
                    return;
                // Code 1: cells in column 0 that carry code 1 are reset and column 0's value is
                // dropped.
                case 1:
                    for (int row = rowCount - 1; row >= 0; row--)
                    {
                        if (Cells[row][0] == 1)
                            Cells[row][0] = 0;
                    }
                    ColumnValues[0] = null;
                    return;
                // Code 3: only cell (0,0) is reset, and its extra value entry is cleared.
                case 3:
                    Cells[0][0] = 0;
                    ExtraValues[ResourceStrings.ResolveString(1898367059)] = null;
                    return;
                default:
                    return;
            }
        }
    }
}
