/// <summary>
/// Wraps one raw cell value together with its number format and date system, and exposes it as
/// formatted text, a date, a number, text, a boolean or an error code. Each accessor branches on
/// the value's TypeCode and returns null when the stored type does not fit, rather than throwing.
/// Numbers and dates convert into each other through the 1904 flag, so a numeric cell can be read
/// as a date and a date cell as a number.
/// </summary>
internal sealed class CellValue5 : IOptionalValues {
    private readonly bool isDate1904;
    private readonly object value;
    private readonly string numberFormat;

    public CellValue5(object value, string numberFormat, bool isDate1904) {
        this.value = value;
        this.numberFormat = numberFormat;
        this.isDate1904 = isDate1904;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string FormattedText() {
        return GemBox.Spreadsheet.NumberFormatParser.NumberFormatFactory.CreateFormattedValue(value, numberFormat, false, isDate1904);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<System.DateTime> AsDateTime() {
        // Any numeric type is treated as a serial date number. It is widened to double with the
        // invariant culture and then decoded using the 1904 flag, so the same number gives
        // different dates in the two date systems. A null value has TypeCode Empty and falls to
        // the default branch.
        switch (System.Convert.GetTypeCode(this.value))
        {
        case System.TypeCode.SByte: case System.TypeCode.Byte:
        case System.TypeCode.Int16: case System.TypeCode.Int32:
        case System.TypeCode.Int64: case System.TypeCode.UInt16:
        case System.TypeCode.UInt32: case System.TypeCode.UInt64:
        case System.TypeCode.Single: case System.TypeCode.Double:
        case System.TypeCode.Decimal:
            System.Double doubleValue;
            doubleValue = System.Convert.ToDouble(this.value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
            return new System.Nullable<System.DateTime>(GemBox.Spreadsheet.Utilities.GetDecodedDateTime(doubleValue, this.isDate1904));
        case System.TypeCode.DateTime:
            return new System.Nullable<System.DateTime>((System.DateTime)this.value);
        default: return default(System.Nullable<System.DateTime>);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<double> AsNumber() {
        switch (System.Convert.GetTypeCode(this.value))
        {
        case System.TypeCode.Double:
            return new System.Nullable<System.Double>((System.Double)this.value);
        case System.TypeCode.SByte: case System.TypeCode.Byte:
        case System.TypeCode.Int16: case System.TypeCode.UInt16:
        case System.TypeCode.Int32: case System.TypeCode.UInt32:
        case System.TypeCode.Int64: case System.TypeCode.UInt64:
        case System.TypeCode.Single: case System.TypeCode.Decimal:
            return new System.Nullable<System.Double>(System.Convert.ToDouble(this.value, 
                (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
        case System.TypeCode.DateTime:
            System.Double d;
            d = GemBox.Spreadsheet.Utilities.GetEncodedDateTime((System.DateTime)value, isDate1904);
            return new System.Nullable<System.Double>(d);
        default: return default(System.Nullable<System.Double>);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string __nfa2a292d1fbeca608fb43049() {
        var typeCode = System.Convert.GetTypeCode(this.value);
        switch (typeCode) {
        // Object and Char values are returned through ToString. Strings recognised as error text
        // give null here and surface only through the error-code accessor.
        case System.TypeCode.Object:
        case System.TypeCode.Char:
            return this.value.ToString();
        case System.TypeCode.String:
            var text = (string)this.value;
            if (GemBox.Spreadsheet.Utilities.IsError(text))
                return null;
            return text;
        default:
            return null;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<bool> AsBoolean() {
        if (System.Convert.GetTypeCode(this.value) == System.TypeCode.Boolean)
            return new System.Nullable<System.Boolean>((System.Boolean)this.value);
        return default(System.Nullable<System.Boolean>);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<int> AsErrorCode() {
        return GetErrorCode();
    }

    internal System.Nullable<int> GetErrorCode() {
        if (System.Convert.GetTypeCode(this.value) == System.TypeCode.String) {
            int errorType;
            // A result of zero or less from GetErrorType means the string is not an error, so a
            // plain text cell gives null.
            if ((errorType = GemBox.Spreadsheet.Utilities.GetErrorType((string)this.value)) <= 0)
                return null;
            return errorType;
        }
        return null;
    }
}
