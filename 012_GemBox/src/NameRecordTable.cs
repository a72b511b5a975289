/*
 * Builds a row-by-column table from a text setting looked up by key in an OptionMap, and reports
 * minimum and maximum values across it. When the setting is absent, the constructor parses an
 * integer from the parent map and passes it to __n25afa1dfb4768d1d3d9ce60c instead. Otherwise the
 * text is split into tokens: those starting with 'c' or 't' build column and row masks. Each plain
 * integer is applied to whatever the pending masks select, and then the masks reset. The query
 * methods read cells through __nb186c4fada6dc4833b96240a over ptf rows and ptg columns.
 */
using System;

internal sealed class NameRecordTable : RangeBase
{
    /// <summary>
    /// Starting value for the column and row minimum searches, so a search with no cells to scan
    /// returns int.MaxValue. It is a mutable static shared by every instance.
    /// </summary>
    protected internal static int InitialMinimum = int.MaxValue;

    public NameRecordTable(int rows, int columns, byte kind) : base(rows, columns, kind)
    {
    }

    public NameRecordTable(int rows, int columns, byte kind, OptionMap options, string key) : base(rows, columns, kind)
    {
        string text = options.__ndba2066f7e00ff2461472576(key);
        // With no setting of its own, the parent's value is parsed as a single integer. Text that
        // is not a number becomes an ArgumentException naming the key and the bad text.
        if (text == null)
        {
            text = options.GetParent().__ndba2066f7e00ff2461472576(key);
            try
            {
                this.__n25afa1dfb4768d1d3d9ce60c(int.Parse(text));
            }
            catch (FormatException)
            {
                throw new ArgumentException(StringResources.GetString(1104291282) + key + StringResources.GetString(1104305685) + text);
            }
            return;
        }

        // state records which masks precede the next number: 0 none, 1 columns only, 2 rows only,
        // 3 both. For a row token, a column token and then 5, the value 5 goes to every cell
        // selected by both masks.
        byte state = 0;
        bool[] rowMask = null;
        bool[] columnMask = null;

        FileSystemHelper.HeaderTokenizer tokenizer = new FileSystemHelper.HeaderTokenizer(text);
        while (tokenizer.jse())
        {
            string token = tokenizer.jsc();
            switch (token[0])
            {
                case 'c':
                    // Column masks are sized by ptg and row masks by ptf. A 'c' after a row mask
                    // completes the pair; otherwise the state becomes 1, even if it was already 3.
                    columnMask = ptm(token, ptg);
                    if (state == 2)
                    {
                        state = 3;
                        continue;
                    }
                    else
                    {
                        state = 1;
                        continue;
                    }
                case 't':
                    rowMask = ptm(token, ptf);
                    if (state == 1)
                    {
                        state = 3;
                        continue;
                    }
                    else
                    {
                        state = 2;
                        continue;
                    }
            }

            // Any token not starting with 'c' or 't' must be an integer. A parse failure names the
            // key and the token.
            int value;
            try
            {
                value = int.Parse(token);
            }
            catch (FormatException)
            {
                throw new ArgumentException(StringResources.GetString(1104291282) + key + StringResources.GetString(1104305685) + token);
            }

            // Depending on the masks gathered since the last number, the value goes to the whole
            // table, to each selected row, to each selected column, or to each selected cell.
            if (state == 0)
                __n25afa1dfb4768d1d3d9ce60c(value);
            else if (state == 2)
                for (int row = rowMask.Length - 1; row >= 0; row--)
                {
                    if (rowMask[row])
                        __nfe2665ba5e3aac8c607455bb(row, value);
                }
            else if (state == 1)
                for (int column = columnMask.Length - 1; column >= 0; column--)
                {
                    if (columnMask[column])
                        __n76a783f72cd03f11272b7b05(column, value);
                }
            else
                for (int row = rowMask.Length - 1; row >= 0; row--)
                    for (int column = columnMask.Length - 1; column >= 0; column--)
                    {
                        if (rowMask[row] && columnMask[column])
                            __n70069c0674c697dfed4e1ac3(row, column, value);
                    }

            // Resetting here means a mask applies only to the one number that follows it.
            state = 0;
            rowMask = null;
            columnMask = null;
        }

        // When __n71fb5c429cc0c1fb00065eef returns null, the code counts cells of pth that are
        // still 0. If any remain, the parent's integer is applied as for a missing setting. If
        // none remain, the value at (0, 0) is applied through __n25afa1dfb4768d1d3d9ce60c, and
        // entries sharing the marker found at pth[0][0] are cleared.
        if (__n71fb5c429cc0c1fb00065eef() == null)
        {
            int count = 0;
            for (int row = rows - 1; row >= 0; row--)
                for (int column = columns - 1; column >= 0; column--)
                    if (pth[row][column] == 0)
                        count++;

            if (count != 0)
            {
                text = options.GetParent().__ndba2066f7e00ff2461472576(key);
                try
                {
                    this.__n25afa1dfb4768d1d3d9ce60c(int.Parse(text));
                }
                catch (FormatException)
                {
                    throw new ArgumentException(StringResources.GetString(1104291282) + key + StringResources.GetString(1104305685) + text);
                }
            }
            else
            {
                this.__n25afa1dfb4768d1d3d9ce60c(this.__na956784f3090c03fd63ac7fd(0, 0));
                // Marker 2 clears matching entries along row 0 and drops ptk[0]. Marker 1 does the
                // same down column 0 and drops ptj[0]. Marker 3 resets only that cell and one ptl
                // entry, and any other marker clears nothing.
                switch (pth[0][0])
                {
                    case 2:
                        for (int column = columns - 1; column >= 0; column--)
                            if (pth[0][column] == 2)
                                pth[0][column] = 0;
                        ptk[0] = null;
                        break;
                    case 1:
                        for (int row = rows - 1; row >= 0; row--)
                            if (pth[row][0] == 1)
                                pth[row][0] = 0;
                        ptj[0] = null;
                        break;
                    case 3:
                        pth[0][0] = 0;
                        ptl[StringResources.GetString(1104291322)] = null;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Starts from pti rather than from the first cell, so the result is never below pti.
    /// </summary>
    public int GetMaximum()
    {
        int result = (int)pti;
        int value;
        for (int row = 0; row < ptf; row++)
            for (int column = 0; column < ptg; column++)
            {
                value = (int)__nb186c4fada6dc4833b96240a(row, column);
                if (result < value) result = value;
            }
        return result;
    }

    /// <summary>
    /// Likewise starts from pti, so the result is never above it.
    /// </summary>
    public int GetMinimum()
    {
        int result = (int)pti;
        int value;
        for (int row = 0; row < ptf; row++)
            for (int column = 0; column < ptg; column++)
            {
                value = (int)__nb186c4fada6dc4833b96240a(row, column);
                if (result > value) result = value;
            }
        return result;
    }

    /// <summary>
    /// Starts at 0, so a column whose values are all negative, or a table with no rows, reports 0.
    /// </summary>
    public int GetColumnMaximum(int column)
    {
        int result = 0;
        int value;
        for (int row = 0; row < ptf; row++)
        {
            value = (int)__nb186c4fada6dc4833b96240a(row, column);
            if (result < value) result = value;
        }
        return result;
    }

    /// <summary>
    /// Starts at InitialMinimum, so with no rows the result is that value.
    /// </summary>
    public int GetColumnMinimum(int column)
    {
        int result = InitialMinimum; int value;
        for (int row = 0; row < ptf; row++)
        {
            value = (int)__nb186c4fada6dc4833b96240a(row, column);
            if (result > value) result = value;
        }
        return result;
    }

    /// <summary>
    /// Row counterpart of GetColumnMaximum: the result is at least 0.
    /// </summary>
    public int GetRowMaximum(int row)
    {
        int result = 0;
        int value;
        for (int column = 0; column < ptg; column++)
        {
            value = (int)__nb186c4fada6dc4833b96240a(row, column);
            if (result < value) result = value;
        }
        return result;
    }

    /// <summary>
    /// Row counterpart of GetColumnMinimum: with no columns it returns InitialMinimum.
    /// </summary>
    public int GetRowMinimum(int row)
    {
        int result = InitialMinimum; int value;
        for (int column = 0; column < ptg; column++)
        {
            value = (int)__nb186c4fada6dc4833b96240a(row, column);
            if (result > value) result = value;
        }
        return result;
    }
}
