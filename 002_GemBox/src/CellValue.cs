internal readonly struct CellValue : System.IEquatable<CellValue>, System.IFormattable {
    /// <summary>Initializes a new instance based on the specified nullable string value.</summary>
    public CellValue(string text) {
        this.text = text;
        // The empty string marks a number; a null string is kept as null and counts as text, not
        // as a number.
        number = 0L;
    }

    /// <summary>Initializes a new instance based on the specified long value.</summary>
    public CellValue(long number) {
        // Empty text is the marker that the number is the value, so a number can never coexist
        // with text.
        text = string.Empty;
        this.number = number;
    }

    /// <summary>Gets whether this structure contains a <see langword="null" /> string value.</summary>
    public bool IsNull() {
        return text == null;
    }

    /// <summary>Gets whether this structure contains a string value that is not <see langword="null" /> but is empty, so the number applies.</summary>
    public bool IsEmptyText() {
        // Null gives false here, so a null value is treated as text everywhere IsEmptyText is
        // tested.
        return text?.Length == 0;
    }

    /// <summary>Gets the string value.</summary>
    public string GetText() {
        return text;
    }

    /// <summary>Gets the long value.</summary>
    public long GetNumber() {
        return number;
    }

    public object GetValue() {
        if (!IsEmptyText()) {
            return text;
        }
        return number;
    }

    /// <summary>Parses the text to a number when possible.</summary>
    public static CellValue Parse(string text) {
        // Non-integer text stays text; only invariant-culture integers such as "-42" become
        // numbers, and overflow falls back to text.
        if (!string.IsNullOrEmpty(text)) {
            long result;
            if (!long.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) {
                return new CellValue(text);
            }
            return new CellValue(result);
        }
        // Null or empty input gives the default, whose text is null, not a number zero.
        return default(CellValue);
    }

    /// <summary>Returns a value based on the value of this type.</summary>
    public double Evaluate(ExpressionContext context) {
        if (!IsEmptyText()) {
            // Text is a name resolved through the context; a null value would reach the context
            // lookup with a null key.
            return context[GetText()];
        }
        return GetNumber();
    }

    public double EvaluateLow(ExpressionContext context) {
        return Formula.EmuToPoints(Evaluate(context));
    }

    public double EvaluateHigh(ExpressionContext context) {
        return Formula.FromScaledAngle(Evaluate(context));
    }

    public override int GetHashCode() {
        // Hashing mirrors Equals: null, number and text are three separate kinds, so text "5"
        // never equals number 5.
        if (!IsNull()) {
            if (!IsEmptyText()) {
                return GetText().GetHashCode();
            }
            return GetNumber().GetHashCode();
        }
        return 0;
    }

    public bool Equals(CellValue other) {
        if (IsNull()) {
            return other.IsNull();
        }
        if (IsEmptyText()) {
            if (!other.IsEmptyText()) {
                return false;
            }
            return GetNumber() == other.GetNumber();
        }
        if (other.IsEmptyText()) {
            return false;
        }
        return GetText() == other.GetText();
    }

    public override bool Equals(object obj) {
        if (obj is CellValue other) {
            return Equals(other);
        }
        return false;
    }

    /// <summary>Returns the string representation of this type.</summary>
    public override string ToString() {
        return ToString(null, null);
    }

    /// <summary>Returns the string representation of this type.</summary>
    public string ToString(string format, System.IFormatProvider formatProvider) {
        if (IsNull()) {
            return string.Empty;
        }
        if (!IsEmptyText()) {
            return GetText();
        }
        return GetNumber().ToString(format, formatProvider);
    }

    public static bool operator ==(CellValue left, CellValue right) {
        return left.Equals(right);
    }

    public static bool operator !=(CellValue left, CellValue right) {
        return !(left == right);
    }

    public static implicit operator CellValue(string text) {
        return new CellValue(text);
    }

    public static implicit operator CellValue(long number) {
        return new CellValue(number);
    }

    public static implicit operator CellValue(int number) {
        return new CellValue(number);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string text;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long number;
}
