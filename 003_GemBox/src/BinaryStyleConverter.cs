/// <summary>
/// Translates between the raw numeric codes in binary style records and the GemBox.Spreadsheet
/// style enums, colors and borders, using paired To/Read methods for loading and From/Create
/// methods for saving. Most readers fold an unknown code into a default member. Most writers
/// instead throw a SpreadsheetException for an enum value outside their table, so a bad value fails
/// at save time rather than being written. Every color and border helper builds on ReadColor and
/// WriteColor. The class keeps no state, so calls may come in any order.
/// </summary>
internal static class BinaryStyleConverter
{
    /// <summary>
    /// Codes 1 and 2 select superscript and subscript. Every other value, including 0, reads as
    /// Normal, so the 0 written by FromScriptPosition round-trips.
    /// </summary>
    public static GemBox.Spreadsheet.ScriptPosition ToScriptPosition(ushort value)
    {
        switch (value)
        {
            case 1:
                return GemBox.Spreadsheet.ScriptPosition.Superscript;
            case 2:
                return GemBox.Spreadsheet.ScriptPosition.Subscript;
            default:
                return GemBox.Spreadsheet.ScriptPosition.Normal;
        }
    }

    /// <summary>
    /// Inverse of ToScriptPosition. An enum value outside the three named members, such as a cast
    /// integer, throws instead of being written.
    /// </summary>
    public static ushort FromScriptPosition(GemBox.Spreadsheet.ScriptPosition value)
    {
        switch (value)
        {
            case GemBox.Spreadsheet.ScriptPosition.Superscript:
                return 1;
            case GemBox.Spreadsheet.ScriptPosition.Subscript:
                return 2;
            case GemBox.Spreadsheet.ScriptPosition.Normal:
                return 0;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.ScriptPosition>(value);
        }
    }

    /// <summary>
    /// Only 0 reads as None, and only 2, 33 and 34 have their own members. Any other byte becomes
    /// Single, whether it is 1 or not, so a stored 5 loads as Single and is saved back as 1.
    /// </summary>
    public static GemBox.Spreadsheet.UnderlineStyle ToUnderlineStyle(byte value)
    {
        switch (value)
        {
            case 2:
                return GemBox.Spreadsheet.UnderlineStyle.Double;
            case 33:
                return GemBox.Spreadsheet.UnderlineStyle.SingleAccounting;
            case 34:
                return GemBox.Spreadsheet.UnderlineStyle.DoubleAccounting;
            case 0:
                return GemBox.Spreadsheet.UnderlineStyle.None;
            default:
                return GemBox.Spreadsheet.UnderlineStyle.Single;
        }
    }

    /// <summary>
    /// Writes exactly the codes ToUnderlineStyle recognises, so each named member round-trips. Any
    /// other value throws.
    /// </summary>
    public static byte FromUnderlineStyle(GemBox.Spreadsheet.UnderlineStyle value)
    {
        switch (value)
        {
            case GemBox.Spreadsheet.UnderlineStyle.None:
                return 0;
            case GemBox.Spreadsheet.UnderlineStyle.Single:
                return 1;
            case GemBox.Spreadsheet.UnderlineStyle.Double:
                return 2;
            case GemBox.Spreadsheet.UnderlineStyle.SingleAccounting:
                return 33;
            case GemBox.Spreadsheet.UnderlineStyle.DoubleAccounting:
                return 34;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.UnderlineStyle>(value);
        }
    }

    /// <summary>
    /// Codes 1 and 2 give the two StringTable labels. Any other code, including 0, gives null.
    /// </summary>
    public static string ToSchemeName(byte value)
    {
        switch (value)
        {
            case 1:
                return StringTable.GetLabel(-535552157);
            case 2:
                return StringTable.GetLabel(-535552353);
            default:
                return (string)null;
        }
    }

    /// <summary>
    /// Inverse of ToSchemeName using ordinal string equality. A null name, a name in a different
    /// case, or any other text returns 0, which ToSchemeName maps back to null.
    /// </summary>
    public static byte ParseSchemeName(string name)
    {
        if (name == StringTable.GetLabel(-535552157))
            return 1;
        if (name == StringTable.GetLabel(-535552353))
            return 2;
        return 0;
    }

    /// <summary>
    /// Only 1 means Path; 0 and every other number read as Linear.
    /// </summary>
    public static GradientKind ToLinearOrPath(uint value) => value != 1U ? GradientKind.Linear : GradientKind.Path;

    /// <summary>
    /// Writes 0 or 1, matching ToLinearOrPath; any other enum value throws.
    /// </summary>
    public static uint FromLinearOrPath(GradientKind value)
    {
        switch (value)
        {
            case GradientKind.Linear:
                return 0;
            case GradientKind.Path:
                return 1;
            default:
                throw CreateInvalidValueException<GradientKind>(value);
        }
    }

    /// <summary>
    /// Codes 1 to 18 map one-to-one onto the listed patterns. Both 0 and any code above 18 read as
    /// None.
    /// </summary>
    public static GemBox.Spreadsheet.FillPatternStyle ToFillPattern(uint value)
    {
        switch (value)
        {
            case 1:
                return GemBox.Spreadsheet.FillPatternStyle.Solid;
            case 2:
                return GemBox.Spreadsheet.FillPatternStyle.Gray50;
            case 3:
                return GemBox.Spreadsheet.FillPatternStyle.Gray75;
            case 4:
                return GemBox.Spreadsheet.FillPatternStyle.Gray25;
            case 5:
                return GemBox.Spreadsheet.FillPatternStyle.HorizontalStripe;
            case 6:
                return GemBox.Spreadsheet.FillPatternStyle.VerticalStripe;
            case 7:
                return GemBox.Spreadsheet.FillPatternStyle.ReverseDiagonalStripe;
            case 8:
                return GemBox.Spreadsheet.FillPatternStyle.DiagonalStripe;
            case 9:
                return GemBox.Spreadsheet.FillPatternStyle.DiagonalCrosshatch;
            case 10:
                return GemBox.Spreadsheet.FillPatternStyle.ThickDiagonalCrosshatch;
            case 11:
                return GemBox.Spreadsheet.FillPatternStyle.ThinHorizontalStripe;
            case 12:
                return GemBox.Spreadsheet.FillPatternStyle.ThinVerticalStripe;
            case 13:
                return GemBox.Spreadsheet.FillPatternStyle.ThinReverseDiagonalStripe;
            case 14:
                return GemBox.Spreadsheet.FillPatternStyle.ThinDiagonalStripe;
            case 15:
                return GemBox.Spreadsheet.FillPatternStyle.ThinHorizontalCrosshatch;
            case 16:
                return GemBox.Spreadsheet.FillPatternStyle.ThinDiagonalCrosshatch;
            case 17:
                return GemBox.Spreadsheet.FillPatternStyle.Gray12;
            case 18:
                return GemBox.Spreadsheet.FillPatternStyle.Gray6;
            default:
                return GemBox.Spreadsheet.FillPatternStyle.None;
        }
    }

    /// <summary>
    /// Unlike most writers here, this one never throws. None and any unlisted value both write 0,
    /// which reads back as None.
    /// </summary>
    public static uint FromFillPattern(GemBox.Spreadsheet.FillPatternStyle value)
    {
        switch (value)
        {
            case GemBox.Spreadsheet.FillPatternStyle.Solid:
                return 1;
            case GemBox.Spreadsheet.FillPatternStyle.Gray50:
                return 2;
            case GemBox.Spreadsheet.FillPatternStyle.Gray75:
                return 3;
            case GemBox.Spreadsheet.FillPatternStyle.Gray25:
                return 4;
            case GemBox.Spreadsheet.FillPatternStyle.HorizontalStripe:
                return 5;
            case GemBox.Spreadsheet.FillPatternStyle.VerticalStripe:
                return 6;
            case GemBox.Spreadsheet.FillPatternStyle.ReverseDiagonalStripe:
                return 7;
            case GemBox.Spreadsheet.FillPatternStyle.DiagonalStripe:
                return 8;
            case GemBox.Spreadsheet.FillPatternStyle.DiagonalCrosshatch:
                return 9;
            case GemBox.Spreadsheet.FillPatternStyle.ThickDiagonalCrosshatch:
                return 10;
            case GemBox.Spreadsheet.FillPatternStyle.ThinHorizontalStripe:
                return 11;
            case GemBox.Spreadsheet.FillPatternStyle.ThinVerticalStripe:
                return 12;
            case GemBox.Spreadsheet.FillPatternStyle.ThinReverseDiagonalStripe:
                return 13;
            case GemBox.Spreadsheet.FillPatternStyle.ThinDiagonalStripe:
                return 14;
            case GemBox.Spreadsheet.FillPatternStyle.ThinHorizontalCrosshatch:
                return 15;
            case GemBox.Spreadsheet.FillPatternStyle.ThinDiagonalCrosshatch:
                return 16;
            case GemBox.Spreadsheet.FillPatternStyle.Gray12:
                return 17;
            case GemBox.Spreadsheet.FillPatternStyle.Gray6:
                return 18;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Private helper for the two diagonal-border readers. Codes 1 to 13 map in order, and anything
    /// else, including 0, yields None.
    /// </summary>
    private static GemBox.Spreadsheet.LineStyle ToLineStyle(byte value)
    {
        switch (value)
        {
            case 1:
                return GemBox.Spreadsheet.LineStyle.Thin;
            case 2:
                return GemBox.Spreadsheet.LineStyle.Medium;
            case 3:
                return GemBox.Spreadsheet.LineStyle.Dashed;
            case 4:
                return GemBox.Spreadsheet.LineStyle.Dotted;
            case 5:
                return GemBox.Spreadsheet.LineStyle.Thick;
            case 6:
                return GemBox.Spreadsheet.LineStyle.DoubleLine;
            case 7:
                return GemBox.Spreadsheet.LineStyle.Hair;
            case 8:
                return GemBox.Spreadsheet.LineStyle.MediumDashed;
            case 9:
                return GemBox.Spreadsheet.LineStyle.DashDot;
            case 10:
                return GemBox.Spreadsheet.LineStyle.MediumDashDot;
            case 11:
                return GemBox.Spreadsheet.LineStyle.DashDotDot;
            case 12:
                return GemBox.Spreadsheet.LineStyle.MediumDashDotDot;
            case 13:
                return GemBox.Spreadsheet.LineStyle.SlantDashDot;
            default:
                return GemBox.Spreadsheet.LineStyle.None;
        }
    }

    /// <summary>
    /// Mirror of ToLineStyle, with None written as 0; values outside the table throw.
    /// </summary>
    public static byte FromLineStyle(GemBox.Spreadsheet.LineStyle value)
    {
        switch (value)
        {
            case GemBox.Spreadsheet.LineStyle.Thin:
                return 1;
            case GemBox.Spreadsheet.LineStyle.Medium:
                return 2;
            case GemBox.Spreadsheet.LineStyle.Dashed:
                return 3;
            case GemBox.Spreadsheet.LineStyle.Dotted:
                return 4;
            case GemBox.Spreadsheet.LineStyle.Thick:
                return 5;
            case GemBox.Spreadsheet.LineStyle.DoubleLine:
                return 6;
            case GemBox.Spreadsheet.LineStyle.Hair:
                return 7;
            case GemBox.Spreadsheet.LineStyle.MediumDashed:
                return 8;
            case GemBox.Spreadsheet.LineStyle.DashDot:
                return 9;
            case GemBox.Spreadsheet.LineStyle.MediumDashDot:
                return 10;
            case GemBox.Spreadsheet.LineStyle.DashDotDot:
                return 11;
            case GemBox.Spreadsheet.LineStyle.MediumDashDotDot:
                return 12;
            case GemBox.Spreadsheet.LineStyle.SlantDashDot:
                return 13;
            case GemBox.Spreadsheet.LineStyle.None:
                return 0;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.LineStyle>(value);
        }
    }

    /// <summary>
    /// Unlike the lenient readers, this one throws for any code outside 0 to 7 rather than falling
    /// back to General. It uses the int overload of CreateInvalidValueException.
    /// </summary>
    public static GemBox.Spreadsheet.HorizontalAlignmentStyle ToHorizontalAlignment(int value)
    {
        switch (value)
        {
            case 0:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.General;
            case 1:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.Left;
            case 2:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.Center;
            case 3:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.Right;
            case 4:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.Fill;
            case 5:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.Justify;
            case 6:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.CenterAcross;
            case 7:
                return GemBox.Spreadsheet.HorizontalAlignmentStyle.Distributed;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.HorizontalAlignmentStyle>(value);
        }
    }

    /// <summary>
    /// Writes the same 0 to 7 table that ToHorizontalAlignment reads.
    /// </summary>
    public static int FromHorizontalAlignment(GemBox.Spreadsheet.HorizontalAlignmentStyle value)
    {
        switch (value)
        {
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.General:
                return 0;
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.Left:
                return 1;
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.Center:
                return 2;
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.Right:
                return 3;
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.Fill:
                return 4;
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.Justify:
                return 5;
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.CenterAcross:
                return 6;
            case GemBox.Spreadsheet.HorizontalAlignmentStyle.Distributed:
                return 7;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.HorizontalAlignmentStyle>(value);
        }
    }

    /// <summary>
    /// Codes 0 to 4 map to Top through Distributed. Any other code throws rather than taking a
    /// default.
    /// </summary>
    public static GemBox.Spreadsheet.VerticalAlignmentStyle ToVerticalAlignment(int value)
    {
        switch (value)
        {
            case 0:
                return GemBox.Spreadsheet.VerticalAlignmentStyle.Top;
            case 1:
                return GemBox.Spreadsheet.VerticalAlignmentStyle.Center;
            case 2:
                return GemBox.Spreadsheet.VerticalAlignmentStyle.Bottom;
            case 3:
                return GemBox.Spreadsheet.VerticalAlignmentStyle.Justify;
            case 4:
                return GemBox.Spreadsheet.VerticalAlignmentStyle.Distributed;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.VerticalAlignmentStyle>(value);
        }
    }

    public static int FromVerticalAlignment(GemBox.Spreadsheet.VerticalAlignmentStyle value)
    {
        switch (value)
        {
            case GemBox.Spreadsheet.VerticalAlignmentStyle.Top:
                return 0;
            case GemBox.Spreadsheet.VerticalAlignmentStyle.Center:
                return 1;
            case GemBox.Spreadsheet.VerticalAlignmentStyle.Bottom:
                return 2;
            case GemBox.Spreadsheet.VerticalAlignmentStyle.Justify:
                return 3;
            case GemBox.Spreadsheet.VerticalAlignmentStyle.Distributed:
                return 4;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.VerticalAlignmentStyle>(value);
        }
    }

    /// <summary>
    /// Both 0 and every unknown code read as Context, so this reader never throws even though
    /// FromTextDirection does.
    /// </summary>
    public static GemBox.Spreadsheet.TextDirection ToTextDirection(int value)
    {
        switch (value)
        {
            case 0:
                return GemBox.Spreadsheet.TextDirection.Context;
            case 1:
                return GemBox.Spreadsheet.TextDirection.LeftToRight;
            case 2:
                return GemBox.Spreadsheet.TextDirection.RightToLeft;
            default:
                return GemBox.Spreadsheet.TextDirection.Context;
        }
    }

    public static int FromTextDirection(GemBox.Spreadsheet.TextDirection value)
    {
        switch (value)
        {
            case GemBox.Spreadsheet.TextDirection.Context:
                return 0;
            case GemBox.Spreadsheet.TextDirection.LeftToRight:
                return 1;
            case GemBox.Spreadsheet.TextDirection.RightToLeft:
                return 2;
            default:
                throw CreateInvalidValueException<GemBox.Spreadsheet.TextDirection>(value);
        }
    }

    /// <summary>
    /// Only a weight of exactly 700 counts as bold, so 600 or 800 read as not bold. ToBoldWeight
    /// writes 700 or 400, the usual bold and normal weights.
    /// </summary>
    public static bool IsBoldWeight(int weight) => weight == 700;

    public static int ToBoldWeight(bool bold) => bold ? 700 : 400;

    /// <summary>
    /// Builds a ThresholdKey from a color record. GetCount selects how the color is stored, and
    /// GetFlags holds a signed tint.
    /// </summary>
    public static ThresholdKey ReadColor(IColorRecord record)
    {
        // Negative flags are divided by 32768 and the rest by 32767, so the whole short range maps
        // onto -1.0 to 1.0. For example, -16384 gives -0.5 and 32767 gives 1.0.
        double tint = record.GetFlags() < 0 ? (double)record.GetFlags() / 32768.0 : (double)record.GetFlags() / 32767.0;
        // Counts 1 and 3 carry an index in GetKind, and count 2 carries four bytes. Count 0 and
        // any unknown count fall to Auto with index 0.
        switch (record.GetCount())
        {
            case 1:
                return new ThresholdKey(ColorKind.Indexed, (int)record.GetKind(), tint);
            case 2:
                // The bytes are packed in the order fourth, first, second, third. WriteColor
                // unpacks PackedByte0 to PackedByte3 into those same fields, so the value
                // round-trips.
                return new ThresholdKey(ColorKind.Rgb, ColorMath.PackBytes((int)record.GetFourthByte(), (int)record.GetFirstByte(), (int)record.GetSecondByte(), (int)record.GetThirdByte()), tint);
            case 3:
                return new ThresholdKey(ColorKind.Theme, (int)record.GetKind(), tint);
            default:
                return new ThresholdKey(ColorKind.Auto, 0, tint);
        }
    }

    /// <summary>
    /// Wraps WriteColor for the record type stored inside border entries and diagonal borders.
    /// CreateThemeColorRecord does the same for ExtendedHeaderRecord. Both casts assume the record
    /// implements IColorRecord.
    /// </summary>
    public static SheetSettingsRecord2 CreateColorRecord(ThresholdKey color)
    {
        SheetSettingsRecord2 record = new SheetSettingsRecord2();
        WriteColor(color, (IColorRecord)record);
        return record;
    }

    public static ExtendedHeaderRecord CreateThemeColorRecord(ThresholdKey color)
    {
        ExtendedHeaderRecord record = new ExtendedHeaderRecord();
        WriteColor(color, (IColorRecord)record);
        return record;
    }

    /// <summary>
    /// Writes a color's mode, payload and tint into any IColorRecord, mirroring ReadColor.
    /// </summary>
    public static void WriteColor(ThresholdKey color, IColorRecord record)
    {
        switch (color.GetMode())
        {
            // Empty and Auto both write count 0, so an Empty color reads back as Auto.
            case ColorKind.Empty:
            case ColorKind.Auto:
                record.SetCount(0);
                break;
            case ColorKind.Indexed:
                record.SetCount(1);
                // The index is cast to a byte, so only indexes 0 to 255 are kept as given.
                record.SetKind((byte)color.GetIndex());
                break;
            case ColorKind.Rgb:
                record.SetCount(2);
                // SetEnabled is called only for RGB colors; the other modes leave that field as
                // the record already holds it.
                record.SetEnabled(true);
                record.SetFourthByte((byte)ColorMath.GetPackedByte0(color.GetIndex()));
                record.SetFirstByte((byte)ColorMath.GetPackedByte1(color.GetIndex()));
                record.SetSecondByte((byte)ColorMath.GetPackedByte2(color.GetIndex()));
                record.SetThirdByte((byte)ColorMath.GetPackedByte3(color.GetIndex()));
                break;
            case ColorKind.Theme:
                record.SetCount(3);
                record.SetKind((byte)color.GetIndex());
                break;
            default:
                throw CreateInvalidValueException<ColorKind>(color.GetMode());
        }
        // Scales the tint back using the same split as ReadColor. The cast truncates toward zero,
        // so -0.5 writes -16384 and 0.25 writes 8191.
        if (color.GetThreshold() < 0.0)
            record.SetFlags((short)(32768.0 * color.GetThreshold()));
        else
            record.SetFlags((short)(32767.0 * color.GetThreshold()));
    }

    /// <summary>
    /// Pairs the record's scale with the color read from its header. CreateBorderEntry writes
    /// Unit() as that header color and Value() as the scale.
    /// </summary>
    public static ScaledValue ReadBorderEntry(BorderEntryRecord record) => new ScaledValue(record.GetScale(), ReadColor((IColorRecord)record.GetHeader()));

    public static BorderEntryRecord CreateBorderEntry(ScaledValue entry)
    {
        BorderEntryRecord record = new BorderEntryRecord();
        record.SetHeader(CreateColorRecord(entry.Unit()));
        record.SetScale(entry.Value());
        return record;
    }

    /// <summary>
    /// Always returns a value, never null. A stored line style of 0 yields a border whose style is
    /// None.
    /// </summary>
    public static System.Nullable<CellBorder2> ReadDiagonalBorder(DiagonalBorderRecord record) => new System.Nullable<CellBorder2>(new CellBorder2(ToLineStyle(record.GetLineStyle()), ReadColor((IColorRecord)record.GetColor())));

    public static DiagonalBorderRecord CreateDiagonalBorder(System.Nullable<CellBorder2> border)
    {
        // A missing border is written as line style 0 with a freshly constructed color record.
        // Reading it back with ReadDiagonalBorder therefore gives a None border rather than null.
        if (!border.HasValue)
        {
            DiagonalBorderRecord emptyRecord = new DiagonalBorderRecord();
            emptyRecord.SetLineStyle((byte)0);
            emptyRecord.SetColor(new SheetSettingsRecord2());
            return emptyRecord;
        }

        DiagonalBorderRecord record = new DiagonalBorderRecord();
        record.SetLineStyle(FromLineStyle(border.Value.GetStyle()));
        record.SetColor(CreateColorRecord(border.Value.GetColor()));
        return record;
    }

    /// <summary>
    /// Same as ReadDiagonalBorder but for a RecordValue. The line style is cast to byte first, so
    /// only its low eight bits reach ToLineStyle.
    /// </summary>
    public static System.Nullable<CellBorder2> ReadDiagonalBorderRecord(RecordValue record) => new System.Nullable<CellBorder2>(new CellBorder2(ToLineStyle((byte)record.GetLineStyle()), ReadColor((IColorRecord)record.GetColor())));

    /// <summary>
    /// Formats the invalid-value message with the invariant culture, filling in the enum type name
    /// and the rejected value.
    /// </summary>
    private static GemBox.Spreadsheet.SpreadsheetException CreateInvalidValueException<T>(T value)
    {
        return new GemBox.Spreadsheet.SpreadsheetException(string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535156368), (object)typeof(T).Name, (object)value));
    }

    /// <summary>
    /// Chosen when a To method passes a raw int code, because an int variable does not convert
    /// implicitly to the enum T. The message still names T and prints the number.
    /// </summary>
    private static GemBox.Spreadsheet.SpreadsheetException CreateInvalidValueException<T>(int value)
    {
        return new GemBox.Spreadsheet.SpreadsheetException(string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535156368), (object)typeof(T).Name, (object)value));
    }
}
