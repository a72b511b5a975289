/*
 * Converts between drawing XML text and the spreadsheet drawing model. Most methods come in pairs:
 * a Parse or Read method maps text to an enum, number or object, and a Format or Write method maps
 * it back using the same StringTable labels. Write methods open an element with bnna, add values,
 * and close it with bnnb. Lengths are stored as EMU in the file and as points in the model, and
 * percentages are stored as scaled integers.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;
using XmlConvert = System.Xml.XmlConvert;

internal static class DrawingXmlConverter
{
    #region General

    /// <summary>
    /// Null or empty input and the first label both give MoveAndSize; any other unknown text throws
    /// the error built by CreateEnumErrorFromText.
    /// </summary>
    public static PositioningMode ParsePositioningMode(string value)
    {
        if (String.IsNullOrEmpty(value))
            return PositioningMode.MoveAndSize;

        if (value == StringTable.GetLabel(-535080670))
            return PositioningMode.MoveAndSize;

        if (value == StringTable.GetLabel(-535080624))
            return PositioningMode.Move;

        if (value == StringTable.GetLabel(-535080626))
            return PositioningMode.FreeFloating;

        throw EnumMappings.CreateEnumErrorFromText<PositioningMode>(value);
    }

    /// <summary>
    /// Inverse of ParsePositioningMode; an enum value outside the three known members throws.
    /// </summary>
    public static string FormatPositioningMode(PositioningMode value)
    {
        switch (value)
        {
            case PositioningMode.MoveAndSize:
                return StringTable.GetLabel(-535080670);

            case PositioningMode.Move:
                return StringTable.GetLabel(-535080624);

            case PositioningMode.FreeFloating:
                return StringTable.GetLabel(-535080626);

            default:
                throw EnumMappings.CreateEnumError<PositioningMode>(value);
        }
    }

    /// <summary>
    /// Unknown child names are ignored, missing ones stay 0, and a repeated name keeps its last
    /// value. The enumerator is disposed in finally even when a child read throws.
    /// </summary>
    public static AnchorCell ReadAnchorCell(XElementHandle element, ExcelWorksheet owner)
    {
        int column = 0;
        int row = 0;
        long columnOffset = 0L;
        long rowOffset = 0L;

        NodeEnumerator enumerator = element.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle child = enumerator.Current;
                string name = child.GetLocalName();

                if (name == StringTable.GetLabel(-535732557))
                    column = child.davz();
                else if (name == StringTable.GetLabel(-535080579))
                    columnOffset = child.dawa();
                else if (name == StringTable.GetLabel(-535732551))
                    row = child.davz();
                else if (name == StringTable.GetLabel(-535080598))
                    rowOffset = child.dawa();
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        // Indexes are capped at column 16383 and row 1048575, so a column of 20000 in the file
        // anchors to column 16383; offsets pass through unchanged.
        return new AnchorCell(
            owner.Columns[Math.Min(16383, column)],
            owner.Rows[Math.Min(1048575, row)],
            columnOffset,
            rowOffset);
    }

    public static void WriteAnchorCell(AnchorCell anchorCell, bool relative, XmlWriter2 writer, bool includePrefix)
    {
        // The element name is the optional prefix label followed by one of two labels chosen by
        // relative; a null prefix adds nothing to the concatenation.
        writer.bnna((includePrefix ? StringTable.GetLabel(-535080601) : null) + (relative ? StringTable.GetLabel(-535760648) : StringTable.GetLabel(-535080814)));
        // Children are written as column, column offset, row, row offset, with the index values
        // taken from the Column and Row objects.
        writer.bnne<int>(StringTable.GetLabel(-535080819), anchorCell.Column.Index);
        writer.bnne<long>(StringTable.GetLabel(-535080773), anchorCell.ColumnOffset);
        writer.bnne<int>(StringTable.GetLabel(-535080788), anchorCell.Row.Index);
        writer.bnne<long>(StringTable.GetLabel(-535080742), anchorCell.RowOffset);
        writer.bnnb();
    }

    public static void ReadSizeInPoints(XElementHandle size, out double width, out double height)
    {
        width = LengthUnitConverter.Convert(size.davw(StringTable.GetLabel(-535795696)), LengthUnit.Emu, LengthUnit.Point);
        height = LengthUnitConverter.Convert(size.davw(StringTable.GetLabel(-535813246)), LengthUnit.Emu, LengthUnit.Point);
    }

    public static void WriteSizeInPoints(double width, double height, string containerName, XmlWriter2 writer)
    {
        writer.bnna(containerName);
        // Negative width or height is clamped to 0 before conversion. WriteOffsetInPoints does not
        // clamp, so negative positions are kept.
        writer.bnnf<long>(StringTable.GetLabel(-535795696), LengthUnitConverter.ToBaseUnitsExact(Math.Max(width, 0d), LengthUnit.Point));
        writer.bnnf<long>(StringTable.GetLabel(-535813246), LengthUnitConverter.ToBaseUnitsExact(Math.Max(height, 0d), LengthUnit.Point));
        writer.bnnb();
    }

    public static void ReadOffsetInPoints(XElementHandle offset, out double x, out double y)
    {
        x = LengthUnitConverter.Convert(offset.davw(StringTable.GetLabel(-535606028)), LengthUnit.Emu, LengthUnit.Point);
        y = LengthUnitConverter.Convert(offset.davw(StringTable.GetLabel(-535599806)), LengthUnit.Emu, LengthUnit.Point);
    }

    public static void WriteOffsetInPoints(double x, double y, string containerName, XmlWriter2 writer)
    {
        writer.bnna(containerName);
        writer.bnnf<long>(StringTable.GetLabel(-535606028), LengthUnitConverter.ToBaseUnitsExact(x, LengthUnit.Point));
        writer.bnnf<long>(StringTable.GetLabel(-535599806), LengthUnitConverter.ToBaseUnitsExact(y, LengthUnit.Point));
        writer.bnnb();
    }

    public static string GetDrawingKindName(ExcelDrawing owner)
    {
        if (owner is GemBox.Spreadsheet.Charts.ExcelChart)
            return dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylg.bpbd();

        if (owner is ChartGroupWrapper)
            return dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylk.bpbd();

        throw EnumMappings.CreateEnumError<ExcelDrawing>(owner);
    }

    public static void WriteShapeProperties(string name, double x, double y, double width, double height, double rotation, bool flipH, bool flipV, ExcelDrawingPosition position, XmlWriter2 writer)
    {
        writer.bnna(name + StringTable.GetLabel(-535080757));
        // Rotation, flipH and flipV are written only when they are non-zero or true, so an
        // unrotated, unflipped shape gets none of these attributes.
        if (rotation != 0)
            writer.bnnf<int>(StringTable.GetLabel(-535085834), AngleConverter2.ayyp(rotation));
        if (flipH)
            writer.bnnf<bool>(StringTable.GetLabel(-535080761), true);
        if (flipV)
            writer.bnnf<bool>(StringTable.GetLabel(-535080717), true);

        WriteOffsetInPoints(x, y, StringTable.GetLabel(-535080721), writer);
        WriteSizeInPoints(width, height, StringTable.GetLabel(-535080933), writer);
        // A non-null position adds a second offset-and-size pair under different labels, taken
        // from the position's Left, Top, Width and Height.
        if (position != null)
        {
            WriteOffsetInPoints(position.Left, position.Top, StringTable.GetLabel(-535080937), writer);
            WriteSizeInPoints(position.Width, position.Height, StringTable.GetLabel(-535080955), writer);
        }

        writer.bnnb();
    }
    #endregion

    #region Shape

    #region Get

    public static Length ParseLength(string value)
    {
        // The text must be a whole number; XmlConvert.ToInt64 throws FormatException for anything
        // else, such as 1.5.
        return (Length)XmlConvert.ToInt64(value);
    }

    public static double ParseAngle(string value)
    {
        // The converter result is divided by 360 here, and FormatAngle multiplies by 360 before
        // converting back, so the two methods scale in opposite directions.
        return AngleConverter2.ayyo(XmlConvert.ToInt32(value)) / 360d;
    }

    public static double ParsePercentage(string value)
    {
        // Handles two forms. When cuzx reports the '%' character, the last character is dropped
        // and the rest divided by 100, so 50% gives 0.5. Otherwise the text is an integer in
        // thousandths of a percent, so 50000 also gives 0.5.
        return StringHelper.cuzx(value, '%') ? XmlConvert.ToDouble(value.Substring(0, value.Length - 1)) / 100 : XmlConvert.ToInt32(value) / 100000.0;
    }

    public static double ParsePercentage(string value, double defaultValue)
    {
        // Only null falls back to defaultValue; an empty string still goes to ParsePercentage and
        // throws there.
        return value == null ? defaultValue : ParsePercentage(value);
    }

    public static int? ParseNullableHex(string hexValue)
    {
        if (hexValue == null)
            return null;

        // Parses bare hexadecimal, so FF gives 255 and FFFFFFFF sets the sign bit and gives -1; a
        // 0x prefix or any non-hex text throws FormatException.
        return int.Parse(hexValue, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
    }

    public static int ParseTextOrientation(string value)
    {
        // Only two labels are recognized; any other text, null included, returns 2.
        if (value == StringTable.GetLabel(-535762429))
            return 0;

        if (value == StringTable.GetLabel(-535080909))
            return 1;

        return 2;
    }

    #endregion

    #region Set

    public static string FormatLength(Length value)
    {
        return XmlConvert.ToString((long)value);
    }

    public static string FormatAngle(double value)
    {
        return XmlConvert.ToString(AngleConverter2.ayyp(value * 360d).Value);
    }

    public static string FormatPercentage(double value)
    {
        // Always writes the integer form, never the percent-sign form. Convert.ToInt32 rounds to
        // the nearest integer (halves to even) and throws OverflowException outside the int range;
        // for example, 0.123456 becomes 12346.
        return XmlConvert.ToString(Convert.ToInt32(value * 100000));
    }

    public static string FormatNullableHex(int? value)
    {
        return value?.ToString(StringTable.GetLabel(-535436791), NumberFormatInfo.InvariantInfo);
    }

    public static string FormatTextOrientation(int value)
    {
        switch (value)
        {
            case 0:
                return StringTable.GetLabel(-535762429);

            case 1:
                return StringTable.GetLabel(-535080909);

            default:
                return StringTable.GetLabel(-535766575);
        }
    }

    #endregion

    #region Special Cases

    public static long ToScaledLong(int value)
    {
        // The int is treated as hundredths: 150 is passed to apvt as 1.5 together with the
        // argument 2.
        return FixedPointConverter.apvt(value / 100d, 2);
    }

    public static int FromScaledLong(long value)
    {
        // Adding 0.5 before the int cast rounds a non-negative result to the nearest integer, so
        // 149.9999 becomes 150 instead of being truncated to 149.
        return (int)(FixedPointConverter.apvu(value, 2) * 100 + 0.5);
    }

    #endregion
    #endregion

    #region Alignment

    #region VML

    public static HorizontalAlignment? ParseHorizontalAlignment(string s)
    {
        // Input is lowercased with the invariant culture before comparison. Null stays null and,
        // like any unmatched text, returns null.
        string value = s?.ToLowerInvariant();

        if (value == StringTable.GetLabel(-535371715))
            return HorizontalAlignment.Left;

        if (value == StringTable.GetLabel(-535372254))
            return HorizontalAlignment.Right;

        if (value == StringTable.GetLabel(-535371681))
            return HorizontalAlignment.Center;

        if (value == StringTable.GetLabel(-535080893))
            return HorizontalAlignment.Distributed;

        if (value == StringTable.GetLabel(-535436644))
            return HorizontalAlignment.Justify;

        return null;
    }

    /// <summary>
    /// Unlike ParseHorizontalAlignment, unknown or null input throws NotSupportedException; this
    /// method reuses three of that method's labels for Middle, Distributed and Justify.
    /// </summary>
    public static VerticalAlignment ParseVerticalAlignment(string value)
    {
        string lowerValue = value?.ToLowerInvariant();

        if (lowerValue == StringTable.GetLabel(-535371736))
            return VerticalAlignment.Top;

        if (lowerValue == StringTable.GetLabel(-535371742))
            return VerticalAlignment.Bottom;

        if (lowerValue == StringTable.GetLabel(-535371681))
            return VerticalAlignment.Middle;

        if (lowerValue == StringTable.GetLabel(-535080893))
            return VerticalAlignment.Distributed;

        if (lowerValue == StringTable.GetLabel(-535436644))
            return VerticalAlignment.Justify;

        throw new NotSupportedException();
    }
    #endregion

    #endregion

    #region FormControl

    /// <summary>
    /// Lowercases the name and maps each known label to a new control. Unmatched or null names give
    /// an UnknownFormControl, so the result is never null.
    /// </summary>
    public static ExcelFormControl CreateFormControl(string name)
    {
        string lowerName = name?.ToLowerInvariant();

        if (lowerName == StringTable.GetLabel(-535373252))
            return new Button();

        if (lowerName == StringTable.GetLabel(-535080843))
            return new ComboBox();

        if (lowerName == StringTable.GetLabel(-535080042))
            return new CheckBox();

        if (lowerName == StringTable.GetLabel(-535080864))
            return new SpinButton();

        if (lowerName == StringTable.GetLabel(-535785936))
            return new ListBox();

        if (lowerName == StringTable.GetLabel(-535080059))
            return new OptionButton();

        if (lowerName == StringTable.GetLabel(-535080037))
            return new GroupBox();

        if (lowerName == StringTable.GetLabel(-535365755))
            return new Label();

        if (lowerName == StringTable.GetLabel(-535370810))
            return new ScrollBar();

        return new UnknownFormControl();
    }
    #endregion
}
