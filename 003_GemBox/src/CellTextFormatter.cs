/*
 * Turns a cell value into display text, a suggested alignment and an optional color.
 * FormatCellText stores the format context in a field. ResolveFormat then maps the value's type
 * code to a ConditionalStyleRule and an alignment, reading that field through GetNumberFormat.
 * Numbers, decimals and dates align right, booleans center, and text aligns right only when
 * TextInspector.zdm accepts it. With a rule, each formatter it holds is applied to the value and
 * the outputs are joined; without one, the value is formatted plainly.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet;

internal sealed class CellTextFormatter
{
  /// <summary>
  /// This is overwritten at the start of each FormatCellText call and read by ResolveFormat and
  /// GetNumberFormat, so they must run after it is set.
  /// </summary>
  private FormatContext context;

  public CellTextFormatter()
  {
  }

  public string FormatCellText(FormatContext formatContext, bool is1904Date, object value,
    out TextAlignment3 alignment, out Nullable<SpreadsheetColor> color)
  {
    this.context = formatContext ?? throw new ArgumentNullException(StringTable.GetLabel(-535099063));
    color = null;

    if (value == null)
    {
      alignment = TextAlignment3.Left;
      return string.Empty;
    }

    // When the context asks for it, the value is replaced by its formatted text before any rule is
    // chosen.
    if (formatContext.bgwr())
      value = NumberFormatter.Format(value);

    ConditionalStyleRule format = this.ResolveFormat(value, is1904Date, out value, out alignment);

    // Reached for DBNull and unrecognized types, which give an empty string, and for booleans,
    // whose upper-cased text is passed through NumberFormatter.Format.
    if (format == null)
      return value != null ? NumberFormatter.Format(value) : string.Empty;

    color = format.GetColor();

    // A right-aligned numeric value is turned back into a DateTime, using the same 1904 flag, only
    // when the context's bgwt check holds.
    if (alignment == TextAlignment3.Right && formatContext.bgwt() && Utilities.IsNumericValue(value))
      value = Utilities.GetDecodedDateTime(Convert.ToDouble(value, CultureInfo.InvariantCulture), is1904Date);

    // Apply formatting to encoded value.
    System.Text.StringBuilder encodedValue = new System.Text.StringBuilder();
    foreach (IFormatter iSection in format.GetRules())
      encodedValue.Append(iSection.Format(value));

    return encodedValue.ToString();
  }

  private ConditionalStyleRule ResolveFormat(object mappedValue, bool is1904Date, out object value, out TextAlignment3 alignment)
  {
    alignment = TextAlignment3.Left;

    switch (Utilities.GetTypeCode(mappedValue, out value))
    {
      case TypeCode.DBNull:
        value = null;
        return null;
      case TypeCode.Byte:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((byte)mappedValue);
      case TypeCode.SByte:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((sbyte)mappedValue);
      case TypeCode.Int16:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((short)mappedValue);
      case TypeCode.UInt16:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((ushort)mappedValue);
      case TypeCode.Int64:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((long)mappedValue);
      case TypeCode.UInt64:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((ulong)mappedValue);
      case TypeCode.UInt32:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((uint)mappedValue);
      case TypeCode.Int32:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((int)mappedValue);
      case TypeCode.Single:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((float)mappedValue);
      case TypeCode.Double:
        alignment = TextAlignment3.Right;
        return this.GetNumberFormat((double)mappedValue);
      case TypeCode.Boolean:
        alignment = TextAlignment3.Center;
        value = NumberFormatter.Format(mappedValue).ToUpper(CultureInfo.CurrentCulture);
        return null;
      case TypeCode.Char:
        if (TextInspector.zdm(NumberFormatter.Format(mappedValue)))
          alignment = TextAlignment3.Right;
        return this.context.bgwp();
      case TypeCode.Decimal:
        alignment = TextAlignment3.Right;
        // A decimal is converted to double before a number rule is chosen.
        return this.GetNumberFormat((double)(decimal)mappedValue);
      case TypeCode.DateTime:
        alignment = TextAlignment3.Right;
        // Convert the mapped date to serial number date format, which can be encoded.
        return this.GetNumberFormat(Utilities.GetEncodedDateTime((DateTime)mappedValue, is1904Date));
      case TypeCode.String:
        if (TextInspector.zdm(mappedValue.ToString()))
          alignment = TextAlignment3.Right;
        value = mappedValue;
        return this.context.bgwp();
      default:
        value = null;
        return null;
    }
  }

  private ConditionalStyleRule GetNumberFormat(double d)
  {
    return this.context.bgwv(d);
  }
}
