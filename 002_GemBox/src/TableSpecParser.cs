/*
 * Builds a RotatableGrid's rules from a specification string taken from arguments. TokenReader
 * splits the spec into rule-kind names and 't' tokens: each name starts an AxisRule followed by up
 * to five numbers, and each 't' token selects rows through ParseRanges. Rules gathered before any
 * 't' are stored grid-wide with SetTag, and later rules are stored for each selected row with
 * SetRowValue. Each batch is committed when the next 't' arrives or the spec ends. A missing spec,
 * a spec with no rules, or row rules that leave any cell at 0 fall back to one default rule.
 */
using System;
using System.Collections.Generic;

internal sealed class TableSpecParser : RotatableGrid
{
    /// <summary>
    /// This constructor accepts only identityHint 1.
    /// </summary>
    public TableSpecParser(int rows, int cols, byte identityHint) : base(rows, cols, identityHint)
    {
        if (identityHint != 1)
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898356375));
    }

    public TableSpecParser(int rows, int cols,
        int depth,
        GridState gridState,
        byte kind,
        Arguments arguments) : base(rows, cols, kind)
    {
        string spec = arguments.__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898356388));
        if (spec == null)
        {
            ApplyDefaultRule(spec, cols, depth, gridState, arguments);
            return;
        }

        var reader = new Parsing.TokenReader(spec);
        // mode 0 stores the next batch grid-wide and mode 2 stores it per row; field is the index
        // of the next number for current.
        byte mode = 0;
        bool[] selectedRows = null;
        bool expectNumber = false;
        int field = 0;
        var rules = new List<AxisRule>(10);
        AxisRule current = null;

        while (reader.zlq())
        {
            string token = reader.zlo();
            if (token[0] == 't')
            {
                // Rules read so far are committed with the previous mode and row selection before
                // the new selection takes over.
                if (rules.Count > 0)
                {
                    CommitRules(rules, current, cols, depth, gridState, mode, selectedRows);
                }

                rules.Clear();
                field = -1;
                expectNumber = false;
                selectedRows = RotatableGrid.ParseRanges(token, bjid);
                mode = 2;
            }
            else if (expectNumber)
            {
                int number;
                try
                {
                    number = int.Parse(token);
                }
                catch (FormatException)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898356451) + spec);
                }

                // Numbers fill current's fields in order, with max taken from
                // gridState.GetMaxValue(). Fields 0 and 1 must lie within 0 to max+1 and 0 to cols
                // or they throw. Fields 2, 3 and 4 must be non-negative and are clamped to depth,
                // max+1 and cols.
                switch (field)
                {
                    case 0:
                        if (number < 0 || number > gridState.GetMaxValue() + 1)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898356514) + number.ToString());
                        }

                        current.EndX = number;
                        break;
                    case 1:
                        if (number < 0 || number > cols)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898356592) + number.ToString());
                        }

                        current.arco = number;
                        break;
                    case 2:
                        if (number < 0)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898356615) + number.ToString());
                        }

                        if (number > depth)
                        {
                            number = depth;
                        }

                        current.arcs = number;
                        break;
                    case 3:
                        if (number < 0)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898356693) + number.ToString());
                        }

                        if (number > gridState.GetMaxValue() + 1)
                        {
                            number = gridState.GetMaxValue() + 1;
                        }

                        current.arcr = number;
                        break;
                    case 4:
                        if (number < 0)
                        {
                            throw new ArgumentException(ResourceStrings.ResolveString(1898356713) + number.ToString());
                        }

                        if (number > cols)
                        {
                            number = cols;
                        }

                        current.arcp = number;
                        break;
                }

                // Any token not starting with 't' is parsed as a number and throws
                // ArgumentException if it is not one. So only a 't' token or the end of the spec
                // can cut a rule's numbers short, and after the fifth number a kind name or 't'
                // must follow.
                if (field < 4)
                {
                    field++;
                    expectNumber = true;
                }
                else if (field == 4)
                {
                    field = 0;
                    expectNumber = false;
                }
                else
                {
                    throw new InvalidOperationException(ResourceStrings.ResolveString(1898355774) + spec);
                }
            }
            else
            {
                int ruleKind = ParseKind(token);
                if (ruleKind == -1)
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898356416) + token + ResourceStrings.ResolveString(1898420869));
                }

                expectNumber = true;
                field = 0;
                // A new rule starts from defaults built from cols, max+1 and depth, and it joins
                // the batch before its numbers arrive.
                current = new AxisRule(ruleKind, 0, cols, 0, gridState.GetMaxValue() + 1, depth);
                rules.Add(current);
            }
        }

        if (rules.Count == 0)
        {
            ApplyDefaultRule(spec, cols, depth, gridState, arguments);
            return;
        }

        CommitRules(rules, current, cols, depth, gridState, mode, selectedRows);

        // A null tag means only row rules were committed, and unless every cell is non-zero the
        // default rule is used instead.
        if (GetTag() == null)
        {
            int emptyCells = 0;
            for (int row = rows - 1; row >= 0; row--)
            {
                for (int column = cols - 1; column >= 0; column--)
                {
                    if (Cells[row][column] == 0)
                    {
                        emptyCells++;
                    }
                }
            }

            if (emptyCells != 0)
            {
                ApplyDefaultRule(spec, cols, depth, gridState, arguments);
                return;
            }

            // The value of cell (0,0) becomes the grid-wide tag, and the entry it came from,
            // chosen by the cell's marker, is cleared. Marker 2 clears row 0's marker-2 cells and
            // RowValues[0], marker 1 clears column 0's marker-1 cells and ColumnValues[0], and
            // marker 3 clears the cell and its ExtraValues entry.
            SetTag(GetCellValue(0, 0));
            switch (Cells[0][0])
            {
                case 2:
                    for (int column = cols - 1; column >= 0; column--)
                    {
                        if (Cells[0][column] == 2)
                        {
                            Cells[0][column] = 0;
                        }
                    }

                    RowValues[0] = null;
                    return;
                case 1:
                    for (int row = rows - 1; row >= 0; row--)
                    {
                        if (Cells[row][0] == 1)
                        {
                            Cells[row][0] = 0;
                        }
                    }

                    ColumnValues[0] = null;
                    return;
                case 3:
                    Cells[0][0] = 0;
                    ExtraValues[ResourceStrings.ResolveString(1898367059)] = null;
                    return;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// The last rule of each batch always gets arcp = cols, arcs = depth and arcr = max+1,
    /// overriding whatever numbers it was given. For example, with cols 4, a last rule given 2 for
    /// field 4 ends with arcp 4.
    /// </summary>
    void CommitRules(List<AxisRule> rules, AxisRule last, int cols, int depth, GridState gridState, byte mode, bool[] selectedRows)
    {
        last.arcp = cols;
        last.arcs = depth;
        last.arcr = gridState.GetMaxValue() + 1;
        var array = new AxisRule[rules.Count];
        rules.CopyTo(array);

        // selectedRows is read only in mode 2, where a 't' token has set it.
        if (mode == 0)
        {
            SetTag(array);
        }
        else if (mode == 2)
        {
            for (int row = selectedRows.Length - 1; row >= 0; row--)
            {
                if (selectedRows[row])
                {
                    SetRowValue(row, array);
                }
            }
        }
    }

    /// <summary>
    /// Uses the kind that ParseKind returns 1 for when a second argument is absent, or the kind it
    /// returns 0 for when that argument is present, then stores one full-range rule grid-wide.
    /// </summary>
    void ApplyDefaultRule(string spec, int cols, int depth, GridState gridState, Arguments arguments)
    {
        int ruleKind;
        if (arguments.__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898356441)) == null)
        {
            ruleKind = ParseKind(ResourceStrings.ResolveString(1898395249));
        }
        else
        {
            ruleKind = ParseKind(ResourceStrings.ResolveString(1898356428));
        }

        if (ruleKind == -1)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898356416) + spec + ResourceStrings.ResolveString(1898420869));
        }

        var array = new AxisRule[1];
        array[0] = new AxisRule(ruleKind, 0, cols, 0, gridState.GetMaxValue() + 1, depth);
        SetTag(array);
    }

    /// <summary>
    /// Maps five names to kinds 0 to 4 using ordinal, case-sensitive comparison; any other name
    /// gives -1.
    /// </summary>
    int ParseKind(string name)
    {
        if (name.Equals(ResourceStrings.ResolveString(1898395249)))
        {
            return 1;
        }

        if (name.Equals(ResourceStrings.ResolveString(1898356428)))
        {
            return 0;
        }

        if (name.Equals(ResourceStrings.ResolveString(1898355792)))
        {
            return 3;
        }

        if (name.Equals(ResourceStrings.ResolveString(1898355783)))
        {
            return 4;
        }

        if (name.Equals(ResourceStrings.ResolveString(1898355830)))
        {
            return 2;
        }

        return -1;
    }
}
