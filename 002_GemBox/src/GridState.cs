/*
 * Builds an integer grid from a named parameter string and answers minimum and maximum queries
 * over it. The constructor reads tokens: one starting with 't' or 'c' sets a row or column mask,
 * and each number goes to the tag or to the masked rows, columns or cells, depending on which
 * masks came before it. If no plain number set the tag, the tag comes from the arguments'
 * defaults. If every cell already has a setting, cell (0,0)'s value is promoted to the tag
 * instead. The queries read every value through ResolveValue.
 */
using System;

internal sealed class GridState : RotatableGrid
{
    /// <summary>
    /// Seed for the row and column minimum scans; it is static and writable, so changing it affects
    /// every instance.
    /// </summary>
    protected internal static int MaxValue = int.MaxValue;

    public GridState(int rows, int columns, byte type) : base(rows, columns, type)
    {
    }

    public GridState(int rows, int columns, byte type, Arguments arguments, string name) : base(rows, columns, type)
    {
        string value = arguments.GetParameter(name);
        // A missing parameter skips token parsing: the defaults' value for the same name becomes
        // the tag and the constructor returns.
        if (value == null)
        {
            value = arguments.GetDefaults().GetParameter(name);
            try
            {
                SetTag(int.Parse(value));
            }
            catch (FormatException)
            {
                throw new ArgumentException(ResourceStrings.ResolveString(1898367035) + name + ResourceStrings.ResolveString(1898411100) + value);
            }
            return;
        }

        // state records which masks were seen since the last number: 1 is a column mask, 2 a row
        // mask, 3 both, in either order. For example a 't' token, a 'c' token, then 5 move state
        // 0→2→3, and 5 goes to every cell whose row and column are both masked.
        byte state = 0;
        bool[] rowMask = null;
        bool[] columnMask = null;
        Parsing.TokenReader reader = new Parsing.TokenReader(value);
        while (reader.HasMoreTokens())
        {
            string token = reader.NextToken();
            char first = token[0];
            if (first == 't')
            {
                rowMask = ParseRanges(token, RowCount);
                if (state == 1)
                    state = 3;
                else
                    state = 2;
                continue;
            }
            if (first == 'c')
            {
                columnMask = ParseRanges(token, ColumnCount);
                if (state == 2)
                    state = 3;
                else
                    state = 1;
                continue;
            }

            int parsed;
            // Any token not starting with 't' or 'c' must be an integer; otherwise an
            // ArgumentException naming the parameter and the token is thrown.
            try
            {
                parsed = int.Parse(token);
            }
            catch (FormatException)
            {
                throw new ArgumentException(ResourceStrings.ResolveString(1898367035) + name + ResourceStrings.ResolveString(1898411100) + token);
            }

            if (state == 0)
            {
                SetTag(parsed);
            }
            else if (state == 2)
            {
                for (int row = rowMask.Length - 1; row >= 0; row--)
                {
                    if (rowMask[row])
                        SetRowValue(row, parsed);
                }
            }
            else if (state == 1)
            {
                for (int column = columnMask.Length - 1; column >= 0; column--)
                {
                    if (columnMask[column])
                        SetColumnValue(column, parsed);
                }
            }
            else
            {
                for (int row = rowMask.Length - 1; row >= 0; row--)
                {
                    for (int column = columnMask.Length - 1; column >= 0; column--)
                    {
                        if (rowMask[row] && columnMask[column])
                            SetCellValue(row, column, parsed);
                    }
                }
            }
            // Masks apply to one number only: after each number the state and both masks are
            // cleared, so a later number with no new masks sets the tag.
            state = 0;
            rowMask = null;
            columnMask = null;
        }

        // Cells entries of 0 are counted as unset; any such cell makes the tag come from the
        // defaults.
        if (GetTag() == null)
        {
            int unset = 0;
            for (int row = rows - 1; row >= 0; row--)
            {
                for (int column = columns - 1; column >= 0; column--)
                {
                    if (Cells[row][column] == 0)
                        unset++;
                }
            }

            if (unset != 0)
            {
                value = arguments.GetDefaults().GetParameter(name);
                try
                {
                    SetTag(int.Parse(value));
                }
                catch (FormatException)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898367035) + name + ResourceStrings.ResolveString(1898411100) + value);
                }
            }
            else
            {
                // Every cell has a setting, so cell (0,0)'s value becomes the tag and the setting
                // that supplied it is cleared. Code 2 clears the row-wide entries of row 0 and
                // RowValues[0], code 1 clears the column-wide entries of column 0 and
                // ColumnValues[0], and code 3 clears only that cell and its ExtraValues entry.
                SetTag(GetCellValue(0, 0));
                switch (Cells[0][0])
                {
                    case 2:
                        for (int column = columns - 1; column >= 0; column--)
                        {
                            if (Cells[0][column] == 2)
                                Cells[0][column] = 0;
                        }
                        RowValues[0] = null;
                        break;
                    case 1:
                        for (int row = rows - 1; row >= 0; row--)
                        {
                            if (Cells[row][0] == 1)
                                Cells[row][0] = 0;
                        }
                        ColumnValues[0] = null;
                        break;
                    case 3:
                        Cells[0][0] = 0;
                        ExtraValues[ResourceStrings.ResolveString(1898367059)] = null;
                        break;
                }
            }
        }
    }

    public int GetMaxValue()
    {
        // Seeds the scan with DefaultValue, so the default counts toward the maximum even when no
        // cell resolves to it; GetMinValue works the same way.
        int max = (int)DefaultValue;
        for (int row = 0; row < RowCount; row++)
        {
            for (int column = 0; column < ColumnCount; column++)
            {
                int value = (int)ResolveValue(row, column);
                if (max < value)
                    max = value;
            }
        }
        return max;
    }

    public int GetMinValue()
    {
        int min = (int)DefaultValue;
        for (int row = 0; row < RowCount; row++)
        {
            for (int column = 0; column < ColumnCount; column++)
            {
                int value = (int)ResolveValue(row, column);
                if (min > value)
                    min = value;
            }
        }
        return min;
    }

    public int GetColumnMax(int column)
    {
        // Row and column maxima start at 0 and minima at MaxValue, so a column of only negative
        // values reports 0, and with no rows the minimum is int.MaxValue.
        int max = 0;
        for (int row = 0; row < RowCount; row++)
        {
            int value = (int)ResolveValue(row, column);
            if (max < value)
                max = value;
        }
        return max;
    }

    public int GetColumnMin(int column)
    {
        int min = MaxValue;
        for (int row = 0; row < RowCount; row++)
        {
            int value = (int)ResolveValue(row, column);
            if (min > value)
                min = value;
        }
        return min;
    }

    public int GetRowMax(int row)
    {
        int max = 0;
        for (int column = 0; column < ColumnCount; column++)
        {
            int value = (int)ResolveValue(row, column);
            if (max < value)
                max = value;
        }
        return max;
    }

    public int GetRowMin(int row)
    {
        int min = MaxValue;
        for (int column = 0; column < ColumnCount; column++)
        {
            int value = (int)ResolveValue(row, column);
            if (min > value)
                min = value;
        }
        return min;
    }
}
