/// <summary>
/// Fills a grid from a text spec read from the arguments. Tokens are read in order and lowercased.
/// A token starting with c selects columns, one starting with t selects rows, and any other must be
/// a positive integer, which is applied to the current selection and then clears it. A number with
/// nothing selected becomes the tag; if no tag results, one comes from another argument source or
/// from cell (0, 0).
/// </summary>
internal sealed class TableSpecParser2 : RotatableGrid {
    public TableSpecParser2(int rowCount, int columnCount, byte kind) : base(rowCount, columnCount, kind) { }
    public TableSpecParser2(int rowCount, int columnCount, byte kind, Arguments arguments) : base(rowCount, columnCount, kind) {
        var spec = arguments.__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898360690)) ?? throw new System.ArgumentException(ResourceStrings.ResolveString(1898360732));
        byte mode = 0;
        bool[] rows, columns;
        rows = columns = null;
        var reader = new Parsing.TokenReader(spec);
        while (reader.zlq()) {
            var token = reader.zlo().ToLower();
            switch (token[0]) {
                // mode is a bit set, 1 for columns and 2 for rows, reaching 3 when both are
                // chosen. For example, a t token, a c token and then 5 leaves mode 3, so 5 goes to
                // every selected row and column crossing.
                case 'c': columns = RotatableGrid.ParseRanges(token, bjie); mode = mode == 2 ? (byte)3 : (byte)1; break;
                case 't': rows = RotatableGrid.ParseRanges(token, bjid); mode = mode == 1 ? (byte)3 : (byte)2; break;
                default:
                    int value;
                    try {
                        value = int.Parse(token);
                    } catch (System.FormatException) {
                        throw new System.ArgumentException(ResourceStrings.ResolveString(1898360763) + token);
                    }
                    // Zero and negative numbers are rejected, as are tokens int.Parse cannot read.
                    if (value <= 0) throw new System.ArgumentException(ResourceStrings.ResolveString(1898360778) + value);
                    if (mode == 0) SetTag(value);
                    else if (mode == 2) for (var row = rows.Length - 1; row >= 0; row--) { if (rows[row]) SetRowValue(row, value); }
                    else if (mode == 1) for (var column = columns.Length - 1; column >= 0; column--) { if (columns[column]) __n012a263483a87eec3dd8ebea(column, value); }
                    else for (var row = rows.Length - 1; row >= 0; row--) for (var column = columns.Length - 1; column >= 0; column--) if (rows[row] && columns[column]) __ndaf10b7ab78cff2bb5b21691(row, column, value);
                    (mode, rows, columns) = (0, null, null);
                    break;
            }
        }
        // With any cell still 0, the tag is parsed from the same key in the other argument source.
        // If every cell is set, cell (0, 0) supplies the tag and the entries matching its kind are
        // cleared.
        if (GetTag() == null) {
            int emptyCount, row, column;
            for ((emptyCount, row) = (0, rowCount - 1); row >= 0; row--) for (column = columnCount - 1; column >= 0; column--) if (Cells[row][column] == 0) emptyCount++;
            if (emptyCount != 0) SetTag(int.Parse(arguments.__n3e73fa5c565682b418d24aa7().__n19e358df11790e503eff95ec(ResourceStrings.ResolveString(1898360690))));
            else {
                SetTag(GetCellValue(0, 0));
                switch (Cells[0][0]) {
                    case 2: for (column = columnCount - 1; column >= 0; column--) if (Cells[0][column] == 2) Cells[0][column] = 0; RowValues[0] = null; break;
                    case 1: for (row = rowCount - 1; row >= 0; row--) if (Cells[row][0] == 1) Cells[row][0] = 0; ColumnValues[0] = null; break;
                    case 3: Cells[0][0] = 0; ExtraValues[ResourceStrings.ResolveString(1898367059)] = null; break;
                }
            }
        }
    }
}
