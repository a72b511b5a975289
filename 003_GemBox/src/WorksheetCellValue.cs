/*
 * Holds a light cell value as one double, numericValue, plus a tag, valueType, that records the
 * original CLR type. Every setter converts its input to a double and sets the tag. Every getter
 * switches on the tag and converts back, or throws when the tag does not fit. DateTime values are
 * encoded and decoded through Utilities with the workbook's 1904 date-system flag. Strings,
 * comments, hyperlinks, formulas and extensions are not stored: their setters do nothing and their
 * getters return null. CloneTo copies the double, the tag and the style into a new instance.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed partial class WorksheetCellValue : CellContent
{
    public WorksheetCellValue()
    {
    }

    [SpecialName]
    public override CellDataFactory GetKind()
    {
        return CellDataFactory.LightCellData;
    }

    public override object GetValue(ExcelWorksheet a)
    {
        return GetRawValue(a);
    }

    public override void SetValue(ExcelWorksheet a, object b)
    {
        SetRawValue(a, b);
        // The value is stored first, and only then does EnsureWrapTextStyle get called with the
        // same value.
        EnsureWrapTextStyle(a, b);
    }

    internal override object GetRawValue(ExcelWorksheet a)
    {
        return DecodeValue(a);
    }

    internal override void SetRawValue(ExcelWorksheet a, object b)
    {
        EncodeValue(a, b);
    }

    private object DecodeValue(ExcelWorksheet a)
    {
        // Each tag rebuilds a boxed value of its original type. For example, Int16 with
        // numericValue -5.0 returns the short -5.
        switch (valueType)
        {

            case CellDataType2.Null:

                return null;

            case CellDataType2.DBNull:

                return DBNull.Value;

            case CellDataType2.Boolean:

                return Convert.ToBoolean(numericValue);

            case CellDataType2.SByte:

                return Convert.ToSByte(numericValue);

            case CellDataType2.Byte:

                return Convert.ToByte(numericValue);

            case CellDataType2.Int16:

                return Convert.ToInt16(numericValue);

            case CellDataType2.UInt16:

                return Convert.ToUInt16(numericValue);

            case CellDataType2.Int32:

                return Convert.ToInt32(numericValue);

            case CellDataType2.UInt32:

                return Convert.ToUInt32(numericValue);

            case CellDataType2.Single:

                return Convert.ToSingle(numericValue);

            case CellDataType2.Double:

                return numericValue;

            case CellDataType2.DateTime:

                // Decoding uses the same 1904 flag as encoding, so the stored number only means
                // something with its workbook's date system.
                return Utilities.GetDecodedDateTime(numericValue, a.Parent.Use1904DateSystem);

            case CellDataType2.Char:

                // Char goes through uint, so a stored 65.0 comes back as 'A'.
                return Convert.ToChar(Convert.ToUInt32(numericValue));

            default:

                // Any tag that is not listed has no decoding and throws.
                throw new InvalidOperationException(StringTable.GetLabel(-535508515));
        }
    }

    private void EncodeValue(ExcelWorksheet a, object b)
    {
        if (b != null)
        {
            var c = b as IConvertible;
            // A non-null value that does not implement IConvertible is rejected, and the message
            // names its type.
            if (c == null)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535508491), b.GetType().Name), StringTable.GetLabel(-535508719));
            }

            var d = c.GetTypeCode();
            // Only the listed type codes are accepted. String, Int64, UInt64, Decimal and Object
            // fall to the throwing default.
            switch (d)
            {

                case TypeCode.DBNull:

                    // DBNull keeps its own tag, so it reads back as DBNull.Value and not as null.
                    numericValue = 0d;

                    valueType = CellDataType2.DBNull;

                    return;

                case TypeCode.Boolean:

                    // true is stored as 1.0 and false as 0.0.
                    numericValue = Convert.ToDouble((bool)c);

                    valueType = CellDataType2.Boolean;

                    return;

                case TypeCode.SByte:

                    numericValue = Convert.ToDouble((sbyte)c);

                    valueType = CellDataType2.SByte;

                    return;

                case TypeCode.Byte:

                    numericValue = Convert.ToDouble((byte)c);

                    valueType = CellDataType2.Byte;

                    return;

                case TypeCode.Int16:

                    numericValue = Convert.ToDouble((short)c);

                    valueType = CellDataType2.Int16;

                    return;

                case TypeCode.UInt16:

                    numericValue = Convert.ToDouble((ushort)c);

                    valueType = CellDataType2.UInt16;

                    return;

                case TypeCode.Int32:

                    numericValue = Convert.ToDouble((int)c);

                    valueType = CellDataType2.Int32;

                    return;

                case TypeCode.UInt32:

                    numericValue = Convert.ToDouble((uint)c);

                    valueType = CellDataType2.UInt32;

                    return;

                case TypeCode.Single:

                    numericValue = Convert.ToDouble((float)c);

                    valueType = CellDataType2.Single;

                    return;

                case TypeCode.Double:

                    numericValue = (double)c;

                    valueType = CellDataType2.Double;

                    return;

                case TypeCode.DateTime:

                    // The same DateTime gives different numbers in workbooks with different date
                    // systems.
                    numericValue = Utilities.GetEncodedDateTime((DateTime)c, a.Parent.Use1904DateSystem);

                    valueType = CellDataType2.DateTime;

                    return;

                case TypeCode.Char:

                    numericValue = Convert.ToDouble(Convert.ToUInt32((char)c));

                    valueType = CellDataType2.Char;

                    return;

                default:

                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535508724), d.ToString()), StringTable.GetLabel(-535508691));
            }
        }

        // Only null reaches this point. Every non-null value either returns above or throws, so
        // null resets the cell to 0 with the Null tag.
        numericValue = 0d;

        valueType = CellDataType2.Null;
    }

    public override CellValueType GetValueType(ExcelWorksheet a)
    {
        switch (valueType)
        {

            case CellDataType2.Null:

                return CellValueType.Null;

            case CellDataType2.Boolean:

                return CellValueType.Bool;

            case CellDataType2.SByte:
            case CellDataType2.Byte:
            case CellDataType2.Int16:
            case CellDataType2.UInt16:
            case CellDataType2.Int32:

                return CellValueType.Int;

            case CellDataType2.UInt32:

                // A UInt32 above int.MaxValue cannot be read as int, so 3000000000 reports Object
                // while 5 reports Int.
                if (Convert.ToUInt32(numericValue) > 2147483647)
                {
                    return CellValueType.Object;
                }

                return CellValueType.Int;

            case CellDataType2.Single:
            case CellDataType2.Double:

                return CellValueType.Double;

            case CellDataType2.DateTime:

                return CellValueType.DateTime;

            // DBNull and Char have no listed type and report Object.
            default:

                return CellValueType.Object;
        }
    }

    public override bool GetBoolValue(ExcelWorksheet a)
    {
        if (valueType == CellDataType2.Boolean)
        {
            return Convert.ToBoolean(numericValue);
        }

        throw new InvalidOperationException(StringTable.GetLabel(-535511994));
    }

    public override int GetIntValue(ExcelWorksheet a)
    {
        switch (valueType)
        {

            case CellDataType2.SByte:

                // Each small integer tag goes back through its own type before widening, so the
                // value stays in range for int.
                return Convert.ToInt32(Convert.ToSByte(numericValue));

            case CellDataType2.Byte:

                return Convert.ToInt32(Convert.ToByte(numericValue));

            case CellDataType2.Int16:

                return Convert.ToInt32(Convert.ToInt16(numericValue));

            case CellDataType2.UInt16:

                return Convert.ToInt32(Convert.ToUInt16(numericValue));

            case CellDataType2.Int32:

                return Convert.ToInt32(numericValue);

            case CellDataType2.UInt32:

                uint d = Convert.ToUInt32(numericValue);
                if (d > 2147483647)
                {
                    // The same limit as in GetValueType applies: a UInt32 above int.MaxValue
                    // cannot be returned as int.
                    throw new InvalidOperationException(StringTable.GetLabel(-535511140));
                }

                return Convert.ToInt32(d);

            case CellDataType2.Single:
            case CellDataType2.Double:

                int c;
                // Single and Double succeed only when TryCastingToInt accepts the stored double;
                // otherwise they throw.
                if (Utilities.TryCastingToInt(numericValue, out c))
                {
                    return c;
                }

                throw new InvalidOperationException(StringTable.GetLabel(-535511140));

            default:

                // Null, DBNull, Boolean, DateTime and Char cannot be read as int.
                throw new InvalidOperationException(StringTable.GetLabel(-535511140));
        }
    }

    public override double GetDoubleValue(ExcelWorksheet a)
    {
        switch (valueType)
        {

            case CellDataType2.Single:
            case CellDataType2.Double:
            case CellDataType2.SByte:
            case CellDataType2.Byte:
            case CellDataType2.Int16:
            case CellDataType2.UInt16:
            case CellDataType2.Int32:
            case CellDataType2.UInt32:

                // Every numeric tag returns the stored double directly, but Boolean, DateTime and
                // Char do not count as numeric here.
                return numericValue;

            default:

                throw new InvalidOperationException(StringTable.GetLabel(-535511118));
        }
    }

    public override DateTime GetDateValue(ExcelWorksheet a)
    {
        if (valueType == CellDataType2.DateTime)
        {
            return Utilities.GetDecodedDateTime(numericValue, a.Parent.Use1904DateSystem);
        }

        throw new InvalidOperationException(StringTable.GetLabel(-535511081));
    }

    public override string GetStringValue(ExcelWorksheet a)
    {
        switch (valueType)
        {

            // All text uses the invariant culture, so the result does not depend on the current
            // thread culture.
            case CellDataType2.Boolean:

                return Convert.ToBoolean(numericValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.SByte:

                return Convert.ToSByte(numericValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.Byte:

                return Convert.ToByte(numericValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.Int16:

                return Convert.ToInt16(numericValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.UInt16:

                return Convert.ToUInt16(numericValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.Int32:

                return Convert.ToInt32(numericValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.UInt32:

                return Convert.ToUInt32(numericValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.Single:

                // Single is narrowed back to float before formatting, so a value set as float
                // prints with float precision.
                return Convert.ToSingle(numericValue).ToString(StringTable.GetLabel(-535508648), System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.Double:

                return numericValue.ToString(StringTable.GetLabel(-535508648), System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.DateTime:

                return Utilities.GetDecodedDateTime(numericValue, a.Parent.Use1904DateSystem).ToString(System.Globalization.CultureInfo.InvariantCulture);

            case CellDataType2.Char:

                return Convert.ToChar(Convert.ToUInt32(numericValue)).ToString(System.Globalization.CultureInfo.InvariantCulture);

            default:

                // Null and DBNull have no text form and throw.
                throw new InvalidOperationException(StringTable.GetLabel(-535511057));
        }
    }

    public override void SetBoolValue(ExcelWorksheet a, bool b)
    {
        // Each typed setter overwrites both the value and the tag, so the previous type is lost.
        numericValue = Convert.ToDouble(b);
        valueType = CellDataType2.Boolean;
    }

    public override void SetIntValue(ExcelWorksheet a, int b)
    {
        numericValue = Convert.ToDouble(b);
        valueType = CellDataType2.Int32;
    }

    public override void SetDoubleValue(ExcelWorksheet a, double b)
    {
        numericValue = b;
        valueType = CellDataType2.Double;
    }

    public override void SetDateValue(ExcelWorksheet a, DateTime b)
    {
        numericValue = Utilities.GetEncodedDateTime(b, a.Parent.Use1904DateSystem);
        valueType = CellDataType2.DateTime;
    }

    /// <summary>
    /// The stored value and tag are left unchanged.
    /// </summary>
    public override void SetStringValue(ExcelWorksheet a, string b)
    {
    }

    internal override DrawingState GetComment(ExcelWorksheet a)
    {
        return null;
    }

    internal override void SetComment(ExcelWorksheet a, DrawingState b)
    {
    }

    internal override NameInfo GetHyperlink(ExcelWorksheet a)
    {
        return null;
    }

    internal override void SetHyperlink(ExcelWorksheet a, NameInfo b)
    {
    }

    public override void SetFormula(ExcelWorksheet a, string b)
    {
    }

    internal override void SetExtension(ExcelWorksheet a, CellValueRange b)
    {
    }

    internal override void Release(ExcelWorksheet a)
    {
    }

    public override CellContent CloneTo(ExcelWorksheet a, ExcelWorksheet b)
    {
        var c = new WorksheetCellValue();
        c.numericValue = numericValue;
        c.valueType = valueType;
        // The style is resolved through the source worksheet's workbook styles, with true passed
        // to cons.
        c.SetStyle(a.Parent.Styles.cons(GetStyle(), true));
        return c;
    }

    protected override bool IsEmpty(ExcelWorksheet a)
    {
        // Only the Null tag counts as empty; a cell holding DBNull is not empty.
        return valueType == CellDataType2.Null;
    }
}
