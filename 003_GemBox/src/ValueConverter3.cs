/// <summary>
/// Converts formula values to single results, numbers, text or optional booleans for function code.
/// EvaluateValue reduces a reference to its first item and a grid to the item ResolveGrid picks for
/// the given row and column, and throws any error value as a CodedException. The number, text and
/// boolean converters treat the blank cell as zero, empty text or no value. They raise
/// CodedException for conversion failures a formula can report, and plain exceptions for unexpected
/// types.
/// </summary>
internal sealed class ValueConverter3 {
    private ValueConverter3() {}

    public static Expression EvaluateValue(Expression value, int row, int column) {
        Expression result;
        if ((object)value is ReferenceValue) {
            result = GetFirst((ReferenceValue)(object)value);
        } else if ((object)value is IGridMatrix) {
            result = EvaluateReference((IGridMatrix)(object)value, row, column);
        } else {
            result = value;
        }
        if ((object)result is ErrorValue) {
            throw new CodedException((ErrorValue)(object)result);
        }
        return result;
    }

    public static Expression EvaluateReference(IGridMatrix grid, int row, int column) {
        Expression result = ResolveGrid(grid, row, column);
        if ((object)result is ErrorValue) {
            throw new CodedException((ErrorValue)(object)result);
        }
        return result;
    }

    /// <summary>
    /// Picks the grid item by shape. Square and row-major gives item 0,0, and square otherwise
    /// needs IsColumnSet(row). Non-square and not row-major needs both IsColumnSet(row) and
    /// IsRowSet(column), and non-square row-major needs IsRowSet(column). A failed check throws the
    /// default CodedException.
    /// </summary>
    private static Expression ResolveGrid(IGridMatrix grid, int row, int column) {
        if (grid.GetIsSquare()) {
            if (grid.GetIsRowMajor()) {
                return grid.GetColumn(0, 0);
            }
            if (!grid.IsColumnSet(row)) {
                throw CodedException.CreateDefault();
            }
            return grid.GetRow(row, grid.GetSheetCount());
        }
        if (!grid.GetIsRowMajor()) {
            if (grid.IsColumnSet(row) && grid.IsRowSet(column)) {
                return grid.GetRow(row, column);
            }
            throw CodedException.CreateDefault();
        }
        if (!grid.IsRowSet(column)) {
            throw CodedException.CreateDefault();
        }
        return grid.GetRow(grid.GetRowCount(), column);
    }

    private static Expression GetFirst(ReferenceValue reference) {
        return reference.GetItem(reference.FirstIndex());
    }

    public static int ToInt32(Expression value) {
        if ((object)value == (object)BlankCellValue.Instance) {
            return 0;
        }
        // Floors before truncating, so 2.9 gives 2 and -1.5 gives -2.
        return (int)System.Math.Floor(ToDouble(value));
    }

    public static double ToDouble(Expression value) {
        if ((object)value == (object)BlankCellValue.Instance) {
            return 0d;
        }
        if ((object)value is FloatValue) {
            return ((FloatValue)(object)value).GetScaleFactor();
        }
        // Text is parsed with the current culture, and text that is not a finite number raises the
        // default CodedException.
        if ((object)value is StringPtg) {
            double number = ParseDouble(((StringPtg)(object)value).GetName());
            if (double.IsNaN(number)) {
                throw CodedException.CreateDefault();
            }
            return number;
        }
        throw new System.Exception(StringTable.GetLabel(-535697843) + value.GetType().Name + StringTable.GetLabel(-535621368));
    }

    public static double ParseDouble(string text) {
        // Any parse failure, including null or malformed text, returns NaN, and so does an
        // infinite result; 1e400 gives NaN whether it parsed to infinity or threw.
        try {
            double number = double.Parse(text, (System.IFormatProvider)System.Globalization.CultureInfo.CurrentCulture);
            if (double.IsInfinity(number)) {
                return double.NaN;
            }
            return number;
        } catch (System.Exception) {
            return double.NaN;
        }
    }

    public static string ToText(Expression value) {
        if ((object)value is IHasName) {
            return ((IHasName)(object)value).GetName();
        }
        if ((object)value is BlankCellValue) {
            return string.Empty;
        }
        throw new System.ArgumentException(StringTable.GetLabel(-535717704) + value.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /**
      * throws CodedException
      */
    public static System.Nullable<bool> ToNullableBool(Expression value, bool ignoreText) {
        if (value == null || (object)value == (object)BlankCellValue.Instance) {
            return default(System.Nullable<bool>);
        }
        if ((object)value is BooleanOperand) {
            return new System.Nullable<bool>(((BooleanOperand)(object)value).GetValue());
        }
        // With ignoreText the text counts as no value. Otherwise it must equal one of two labels,
        // ignoring case, giving true for the first and false for the second, or the Value error is
        // raised.
        if ((object)value is StringPtg) {
            if (ignoreText) {
                return default(System.Nullable<bool>);
            }
            string text = ((StringPtg)(object)value).GetName();
            if (text.Equals(StringTable.GetLabel(-535675937), System.StringComparison.OrdinalIgnoreCase)) {
                return new System.Nullable<bool>(true);
            }
            if (text.Equals(StringTable.GetLabel(-535675963), System.StringComparison.OrdinalIgnoreCase)) {
                return new System.Nullable<bool>(false);
            }
            throw new CodedException(ErrorValue.Value);
        }
        if ((object)value is FloatValue) {
            double number = ((FloatValue)(object)value).GetScaleFactor();
            if (double.IsNaN(number)) {
                throw new CodedException(ErrorValue.Value);
            }
            // Any nonzero number is true: 0.5 gives true, while 0 and -0 give false.
            return new System.Nullable<bool>(!(number == 0d));
        }
        if ((object)value is ErrorValue) {
            throw new CodedException((ErrorValue)(object)value);
        }
        throw new System.InvalidOperationException(StringTable.GetLabel(-535697810) + value.GetType().Name + StringTable.GetLabel(-535621368));
    }
}
