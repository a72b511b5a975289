/// <summary>
/// A grid of byte flags, one per cell, recording where each cell's value comes from: 0 the shared
/// Tag, 1 its column value, 2 its row value, 3 a per-cell entry in ExtraValues under a key built
/// from row and column. Mode decides which accessors are allowed. Mode 1 rejects column access,
/// mode 0 rejects row access, and only mode 2 allows cell values. Column and row lookups fall back
/// to Tag when no value is set. Clone copies the flag grid and value containers, and Rotate moves
/// cells, row values and cell keys to rotated positions.
/// </summary>
internal class RotatableGrid {
    protected internal int Mode;
    protected internal int RowCount;
    protected internal int ColumnCount;
    protected internal byte[][] Cells;
    protected internal object Tag;
    protected internal object[] ColumnValues;
    protected internal object[] RowValues;
    protected internal System.Collections.Generic.Dictionary<string, object> ExtraValues;
    /// <summary>
    /// Every cell starts at flag 0, meaning Tag. A mode other than 0, 1 or 2 leaves Mode at its
    /// default of 0.
    /// </summary>
    public RotatableGrid(int rowCount, int columnCount, byte mode) {
        RowCount = rowCount;
        ColumnCount = columnCount;
        Cells = new byte[rowCount][];
        for (int row = 0; row < rowCount; row++) {
            Cells[row] = new byte[columnCount];
        }
        switch (mode) {
        default:
            return;
        case 1:
            Mode = 1;
            return;
        case 0:
            Mode = 0;
            return;
        case 2:
            Mode = 2;
            return;
        }
    }
    public virtual RotatableGrid Clone() {
        return (RotatableGrid)CloneAsObject();
    }
    /// <summary>
    /// MemberwiseClone shares every array with the original. Cells is therefore rebuilt and copied
    /// element by element, and the value containers are copied as well. Tag and the value objects
    /// themselves stay shared.
    /// </summary>
    public virtual object CloneAsObject() {
        RotatableGrid copy;
        try {
            copy = (RotatableGrid)MemberwiseClone();
        } catch (System.Exception) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367225));
        }
        copy.Cells = new byte[RowCount][];
        int row, column, index;
        for (int i = 0; i < RowCount; i++) {
            copy.Cells[i] = new byte[ColumnCount];
        }
        for (row = 0; row < RowCount; row++) {
            for (column = 0; column < ColumnCount; column++) {
                copy.Cells[row][column] = Cells[row][column];
            }
        }
        if (ColumnValues != null) {
            copy.ColumnValues = (object[])ColumnValues.Clone();
        }
        if (RowValues != null) {
            copy.RowValues = new object[RowCount];
            for (index = 0; index < RowCount; index++) {
                copy.RowValues[index] = RowValues[index];
            }
        }
        if (ExtraValues != null) {
            copy.ExtraValues = new System.Collections.Generic.Dictionary<string, object>();
            System.Collections.Generic.IEnumerator<string> keys = (System.Collections.Generic.IEnumerator<string>)ExtraValues.Keys.GetEnumerator();
            while (keys.MoveNext()) {
                copy.ExtraValues[keys.Current] = ExtraValues[keys.Current];
            }
        }
        return copy;
    }
    /// <summary>
    /// swapped is built from size with its two components in reverse order. The entry at (e, f) of
    /// the flat layout moves to row f and column swapped.atvo - e - 1.
    /// </summary>
    public virtual void Rotate(CoordinatePair size) {
        CoordinatePair swapped;
        int newColumn, newRow, e, f, g, h;
        string key;
        byte[][] newCells = new byte[RowCount][];
        swapped = new CoordinatePair(size.atvo, size.atvn);
        for (e = 0; e < swapped.atvo; e++) {
            for (f = 0; f < swapped.atvn; f++) {
                newRow = f;
                newColumn = swapped.atvo - e - 1;
                newCells[newRow * size.atvn + newColumn] = Cells[e * swapped.atvn + f];
            }
        }
        Cells = newCells;
        if (RowValues != null) {
            object[] newRowValues = new object[RowCount];
            for (g = 0; g < swapped.atvo; g++) {
                for (h = 0; h < swapped.atvn; h++) {
                    newRow = h;
                    newColumn = swapped.atvo - g - 1;
                    newRowValues[newRow * size.atvn + newColumn] = RowValues[g * swapped.atvn + h];
                }
            }
            RowValues = newRowValues;
        }
        // Each key's old flat index is the digits between its first 't' and first 'c'. The index
        // is remapped like the cells, and the part from 'c' on is kept unchanged.
        if (ExtraValues != null && ExtraValues.Count > 0) {
            System.Collections.Generic.Dictionary<string, object> newExtraValues = new System.Collections.Generic.Dictionary<string, object>();
            int rowMarker, columnMarker;
            System.Collections.IEnumerator keys = (System.Collections.IEnumerator)ExtraValues.Keys.GetEnumerator();
            while (keys.MoveNext()) {
                key = (string)keys.Current;
                object value = ExtraValues[key];
                rowMarker = key.IndexOf('t');
                columnMarker = key.IndexOf('c');
                int oldIndex = int.Parse(key.Substring(rowMarker + 1, columnMarker - (rowMarker + 1)));
                int oldColumn = oldIndex % swapped.atvn;
                int oldRow = oldIndex / swapped.atvn;
                newRow = oldColumn;
                newColumn = swapped.atvo - oldRow - 1;
                int newIndex = newColumn + newRow * size.atvn;
                newExtraValues[ResourceStrings.ResolveString(1898417545) + newIndex.ToString() + key.Substring(columnMarker)] = value;
            }
            ExtraValues = newExtraValues;
        }
    }
    public virtual void SetTag(object tag) {
        Tag = tag;
    }
    public virtual object GetTag() {
        return Tag;
    }
    public virtual void SetColumnValue(int column, object value) {
        // Mode 1 rejects column values, and the message includes the value being set.
        if (Mode == 1) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367246) + (value != null ? value.ToString() : null) + ResourceStrings.ResolveString(1898367276));
        }
        if (ColumnValues == null) {
            ColumnValues = new object[ColumnCount];
        }
        // Raises each cell in the column to at least flag 1. Cells already at 2 or 3 keep their
        // flag, so row and cell values still win over the column value.
        for (int row = 0; row < RowCount; row++) {
            if (Cells[row][column] < 1) {
                Cells[row][column] = 1;
            }
        }
        ColumnValues[column] = value;
    }
    public virtual object GetColumnValue(int column) {
        if (Mode == 1) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367390));
        }
        // Falls back to Tag when no column value is set, so a cell at flag 1 whose column value is
        // null resolves to Tag.
        if (ColumnValues == null || ColumnValues[column] == null) {
            return GetTag();
        }
        return ColumnValues[column];
    }
    public virtual void SetRowValue(int row, object value) {
        if (Mode == 0) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367246) + (value != null ? value.ToString() : null) + ResourceStrings.ResolveString(1898367412));
        }
        if (RowValues == null) {
            RowValues = new object[RowCount];
        }
        // Raises each cell in the row to at least flag 2. A cell at 3 keeps its own value.
        for (int column = 0; column < ColumnCount; column++) {
            if (Cells[row][column] < 2) {
                Cells[row][column] = 2;
            }
        }
        RowValues[row] = value;
    }
    public virtual object GetRowValue(int row) {
        if (Mode == 0) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367390));
        }
        if (RowValues == null || RowValues[row] == null) {
            return GetTag();
        }
        return RowValues[row];
    }
    public virtual void SetCellValue(int row, int column, object value) {
        // Only mode 2 accepts cell values. The message gets extra text for modes 0 and 1.
        if (Mode != 2) {
            string message = ResourceStrings.ResolveString(1898367246) + (value != null ? value.ToString() : null) + ResourceStrings.ResolveString(1898367462);
            int mode = Mode;
            if (mode != 0) {
                if (mode == 1) {
                    message += ResourceStrings.ResolveString(1898368519);
                }
            } else {
                message += ResourceStrings.ResolveString(1898368591);
            }
            throw new System.InvalidOperationException(message);
        }
        if (ExtraValues == null) {
            ExtraValues = new System.Collections.Generic.Dictionary<string, object>();
        }
        // Flag 3 is set whatever the cell held before.
        Cells[row][column] = 3;
        ExtraValues[ResourceStrings.ResolveString(1898417545) + row.ToString() + ResourceStrings.ResolveString(1898417465) + column.ToString()] = value;
    }
    public virtual object GetCellValue(int row, int column) {
        if (Mode != 2) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367390));
        }
        return ResolveValue(row, column);
    }
    /// <summary>
    /// Picks the source from the cell's flag. A flag outside 0 to 3 throws ArgumentException.
    /// </summary>
    protected internal virtual object ResolveValue(int row, int column) {
        switch (Cells[row][column]) {
        case 0:
            return GetTag();
        case 1:
            return GetColumnValue(column);
        case 2:
            return GetRowValue(row);
        case 3:
            // Uses the same key format as SetCellValue.
            return ExtraValues[ResourceStrings.ResolveString(1898417545) + row.ToString() + ResourceStrings.ResolveString(1898417465) + column.ToString()];
        default:
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898368663));
        }
    }
    public virtual byte GetCellFlag(int row, int column) {
        return Cells[row][column];
    }
    public virtual bool HasColumnValue(int column) {
        if (ColumnValues == null || ColumnValues[column] == null) {
            return false;
        }
        return true;
    }
    public virtual bool HasRowValue(int row) {
        if (RowValues == null || RowValues[row] == null) {
            return false;
        }
        return true;
    }
    public virtual bool HasCellValue(int row, int column) {
        object value;
        // False when the key is missing or its value is null.
        if (ExtraValues == null || !ExtraValues.TryGetValue(ResourceStrings.ResolveString(1898417545) + row.ToString() + ResourceStrings.ResolveString(1898417465) + column.ToString(), out value) || value == null) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Reads a list of numbers from text[1] onward, ignoring the first character, and marks those
    /// numbers and ranges in a bool array of length count. For example, "x1,3-5" with count 6 marks
    /// 1, 3, 4 and 5. A separator other than ',' or '-', a separator with no digits before it, a
    /// number outside 0 to count - 1, or no number at the end throws ArgumentException.
    /// </summary>
    public static bool[] ParseRanges(string text, int count) {
        int number;
        char ch;
        bool[] result;
        bool inRange;
        int position, h, i, last;
        int length = text.Length;
        ch = text[0];
        number = -1;
        last = -1;
        inRange = false;
        result = new bool[count];
        for (position = 1; position < length; position++) {
            ch = text[position];
            if (char.IsDigit(ch)) {
                if (number == -1) {
                    number = 0;
                }
                // Builds the number one digit at a time, using the character minus '0' as the
                // digit value.
                number = number * 10 + (ch - 48);
            } else {
                if (number == -1 || ch != ',' && ch != '-') {
                    throw new System.ArgumentException(ResourceStrings.ResolveString(1898368694) + text);
                }
                if (number < 0 || number >= count) {
                    throw new System.ArgumentException(ResourceStrings.ResolveString(1898368717) + text + ResourceStrings.ResolveString(1898368741) + number.ToString());
                }
                if (ch == ',') {
                    // A ',' after a '-' fills in the numbers strictly between the range start and
                    // this end. Both ends are marked separately.
                    if (inRange) {
                        for (h = last + 1; h < number; h++) {
                            result[h] = true;
                        }
                    }
                    inRange = false;
                } else {
                    inRange = true;
                }
                result[number] = true;
                last = number;
                number = -1;
            }
        }
        // The last number has no separator after it, so it is checked, range-filled and marked
        // here.
        if (number < 0 || number >= count) {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898368717) + text + ResourceStrings.ResolveString(1898368741) + number.ToString());
        }
        if (inRange) {
            for (i = last + 1; i < number; i++) {
                result[i] = true;
            }
        }
        result[number] = true;
        return result;
    }
}
