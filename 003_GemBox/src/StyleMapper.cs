/*
 * Converts spreadsheet style values to and from XML attributes and keyword text: colors with tint,
 * hex RGB, underline, script position, fill pattern, gradient kind, color stops, borders,
 * alignment and text direction. Each value kind has a Parse or Read method that turns element
 * attributes or text into an enum or struct, and a Format or Write method that turns it back. All
 * attribute names and keywords come from StringTable.GetLabel, so reader and writer must use the
 * same label id for a value to round-trip. Most parsers fall back to a default on unknown text,
 * while the two alignment parsers and the enum formatters throw a SpreadsheetException built by
 * EnumMappings.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet;

/// <summary>
/// Holds no fields, so its methods share no state and can be called in any order.
/// </summary>
internal static class StyleMapper {
    /// <summary>
    /// Checks attributes in a fixed order and returns on the first one present: theme index, then
    /// hex RGB, then indexed palette, then the auto flag. An element carrying both theme and RGB is
    /// read as theme. Tint is read separately with a default of 0 and attached to every result,
    /// Empty included.
    /// </summary>
    public static ThresholdKey ReadColor(XElementHandle element) {
        double tint = element.GetDouble(StringTable.GetLabel(-535078364), 0d);
        if (element[StringTable.GetLabel(-535467097)] != null)
        {
            return new ThresholdKey(ColorKind.Theme, element.GetInt32(StringTable.GetLabel(-535467097)), tint);
        }
        if (element[StringTable.GetLabel(-535803667)] != null)
        {
            // The parsed RGB value goes into the same int slot as theme and palette numbers, and
            // only ColorKind tells them apart.
            return new ThresholdKey(ColorKind.Rgb, ParseHex(element[StringTable.GetLabel(-535803667)]), tint);
        }
        if (element[StringTable.GetLabel(-535052530)] != null)
        {
            return new ThresholdKey(ColorKind.Indexed, element.GetInt32(StringTable.GetLabel(-535052530)), tint);
        }
        // When none of the three source attributes is present, a true auto flag gives Auto and
        // anything else gives Empty, both with index 0.
        return new ThresholdKey(element.GetBoolean(StringTable.GetLabel(-535804490), false) ? ColorKind.Auto : ColorKind.Empty, 0, tint);
    }

    /// <summary>
    /// Writes one element named by the caller with at most one source attribute, the same
    /// attributes ReadColor checks, so the color reads back as the same kind.
    /// </summary>
    public static void WriteColor(string name, ThresholdKey color, XmlWriter2 writer)
    {
        writer.WriteStartElement(name);
        // The mode decides what GetIndex means here: the same int is written as a theme number,
        // hex RGB text or palette index.
        switch (color.GetMode())
        {
            case ColorKind.Theme:
                writer.WriteAttribute<int>(StringTable.GetLabel(-535467097), color.GetIndex());
                break;
            case ColorKind.Rgb:
                writer.WriteAttribute<string>(StringTable.GetLabel(-535803667), FormatHex(color.GetIndex()));
                break;
            case ColorKind.Indexed:
                writer.WriteAttribute<int>(StringTable.GetLabel(-535052530), color.GetIndex());
                break;
            case ColorKind.Auto:
                writer.WriteAttribute<bool>(StringTable.GetLabel(-535804490), true);
                break;
            case ColorKind.Empty:
                // Empty writes no source attribute, so ReadColor finds none and, without an auto
                // flag, yields Empty again.
                break;
            default:
                // A mode outside the five handled kinds throws a SpreadsheetException before any
                // tint is written.
                throw CreateError(color.GetMode());
        }
        // A zero tint is left out because ReadColor treats a missing tint as 0. Any other value,
        // such as -0.25, is written.
        if (color.GetThreshold() != 0d)
        {
            writer.WriteAttribute<double>(StringTable.GetLabel(-535078364), color.GetThreshold());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns 0 for a missing or empty attribute, so the caller gets the same result for an absent
    /// color and a parsed value of 0.
    /// </summary>
    public static int ReadHexColor(XElementHandle element)
    {
        // Reads the same RGB attribute name that ReadColor checks second.
        string text = element[StringTable.GetLabel(-535803667)];
        if (!string.IsNullOrEmpty(text))
        {
            return ParseHex(text);
        }
        return 0;
    }

    /// <summary>
    /// Writes a fixed element that holds only the hex attribute, which is the attribute
    /// ReadHexColor reads.
    /// </summary>
    public static void WriteHexColor(int color, XmlWriter2 writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535052484));
        writer.WriteAttribute<string>(StringTable.GetLabel(-535803667), FormatHex(color));
        writer.WriteEndElement();
    }

    /// <summary>
    /// No prefix is accepted. Invalid text throws FormatException, and more than eight significant
    /// digits throw OverflowException. Eight digits with the top bit set give a negative int, so
    /// 80000000 yields int.MinValue.
    /// </summary>
    private static int ParseHex(string text)
    {
        return int.Parse(text, NumberStyles.HexNumber, (IFormatProvider)CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The format string comes from the label table, and the invariant culture keeps the output
    /// independent of the thread's culture.
    /// </summary>
    private static string FormatHex(int value)
    {
        return value.ToString(StringTable.GetLabel(-535573521), (IFormatProvider)CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Unknown or null text maps to Single. The Single keyword that FormatUnderline writes has no
    /// test of its own, so it is read back through this same fallback.
    /// </summary>
    public static UnderlineStyle ParseUnderline(string text)
    {
        if (text == StringTable.GetLabel(-535672395))
        {
            return UnderlineStyle.None;
        }
        if (text == StringTable.GetLabel(-535365228))
        {
            return UnderlineStyle.Double;
        }
        if (text == StringTable.GetLabel(-535052501))
        {
            return UnderlineStyle.SingleAccounting;
        }
        if (text == StringTable.GetLabel(-535052462))
        {
            return UnderlineStyle.DoubleAccounting;
        }
        return UnderlineStyle.Single;
    }

    /// <summary>
    /// Reverses ParseUnderline. The Double keyword uses the same label as the double line style in
    /// FormatLineStyle.
    /// </summary>
    public static string FormatUnderline(UnderlineStyle style)
    {
        switch (style)
        {
            case UnderlineStyle.None:
                return StringTable.GetLabel(-535672395);
            case UnderlineStyle.Single:
                return StringTable.GetLabel(-535080915);
            case UnderlineStyle.Double:
                return StringTable.GetLabel(-535365228);
            case UnderlineStyle.SingleAccounting:
                return StringTable.GetLabel(-535052501);
            case UnderlineStyle.DoubleAccounting:
                return StringTable.GetLabel(-535052462);
            default:
                throw CreateError(style);
        }
    }

    /// <summary>
    /// Only the two script keywords are tested. Any other text, including the Normal keyword that
    /// FormatScriptPosition writes, reads as Normal.
    /// </summary>
    public static ScriptPosition ParseScriptPosition(string text)
    {
        if (text == StringTable.GetLabel(-535052423))
        {
            return ScriptPosition.Subscript;
        }
        if (text == StringTable.GetLabel(-535052439))
        {
            return ScriptPosition.Superscript;
        }
        return ScriptPosition.Normal;
    }

    /// <summary>
    /// Unlike the parser, this method has a keyword for Normal, and it throws on any value outside
    /// the three members.
    /// </summary>
    public static string FormatScriptPosition(ScriptPosition position)
    {
        switch (position)
        {
            case ScriptPosition.Normal:
                return StringTable.GetLabel(-535793765);
            case ScriptPosition.Subscript:
                return StringTable.GetLabel(-535052423);
            case ScriptPosition.Superscript:
                return StringTable.GetLabel(-535052439);
            default:
                throw CreateError(position);
        }
    }

    /// <summary>
    /// Tests each keyword in turn. Text that matches none reads as None instead of failing; this
    /// covers null and the None keyword that FormatFillPattern writes.
    /// </summary>
    public static FillPatternStyle ParseFillPattern(string text)
    {
        if (text == StringTable.GetLabel(-535367285))
        {
            return FillPatternStyle.Solid;
        }
        if (text == StringTable.GetLabel(-535052645))
        {
            return FillPatternStyle.Gray50;
        }
        if (text == StringTable.GetLabel(-535052660))
        {
            return FillPatternStyle.Gray75;
        }
        if (text == StringTable.GetLabel(-535052600))
        {
            return FillPatternStyle.Gray25;
        }
        if (text == StringTable.GetLabel(-535052776))
        {
            return FillPatternStyle.HorizontalStripe;
        }
        if (text == StringTable.GetLabel(-535052787))
        {
            return FillPatternStyle.VerticalStripe;
        }
        if (text == StringTable.GetLabel(-535052613))
        {
            return FillPatternStyle.ReverseDiagonalStripe;
        }
        if (text == StringTable.GetLabel(-535052765))
        {
            return FillPatternStyle.DiagonalStripe;
        }
        if (text == StringTable.GetLabel(-535052630))
        {
            return FillPatternStyle.DiagonalCrosshatch;
        }
        if (text == StringTable.GetLabel(-535052720))
        {
            return FillPatternStyle.ThickDiagonalCrosshatch;
        }
        if (text == StringTable.GetLabel(-535052734))
        {
            return FillPatternStyle.ThinHorizontalStripe;
        }
        if (text == StringTable.GetLabel(-535052696))
        {
            return FillPatternStyle.ThinVerticalStripe;
        }
        if (text == StringTable.GetLabel(-535052552))
        {
            return FillPatternStyle.ThinReverseDiagonalStripe;
        }
        if (text == StringTable.GetLabel(-535051876))
        {
            return FillPatternStyle.ThinDiagonalStripe;
        }
        if (text == StringTable.GetLabel(-535052568))
        {
            return FillPatternStyle.ThinHorizontalCrosshatch;
        }
        if (text == StringTable.GetLabel(-535052752))
        {
            return FillPatternStyle.ThinDiagonalCrosshatch;
        }
        if (text == StringTable.GetLabel(-535051894))
        {
            return FillPatternStyle.Gray12;
        }
        if (text == StringTable.GetLabel(-535052583))
        {
            return FillPatternStyle.Gray6;
        }
        return FillPatternStyle.None;
    }

    /// <summary>
    /// Each member except None has a keyword that ParseFillPattern maps back to that member, and
    /// None is reached through its fallback. The None label is shared with the None underline and
    /// line style.
    /// </summary>
    public static string FormatFillPattern(FillPatternStyle pattern)
    {
        switch (pattern)
        {
            case FillPatternStyle.None:
                return StringTable.GetLabel(-535672395);
            case FillPatternStyle.Solid:
                return StringTable.GetLabel(-535367285);
            case FillPatternStyle.Gray50:
                return StringTable.GetLabel(-535052645);
            case FillPatternStyle.Gray75:
                return StringTable.GetLabel(-535052660);
            case FillPatternStyle.Gray25:
                return StringTable.GetLabel(-535052600);
            case FillPatternStyle.HorizontalStripe:
                return StringTable.GetLabel(-535052776);
            case FillPatternStyle.VerticalStripe:
                return StringTable.GetLabel(-535052787);
            case FillPatternStyle.ReverseDiagonalStripe:
                return StringTable.GetLabel(-535052613);
            case FillPatternStyle.DiagonalStripe:
                return StringTable.GetLabel(-535052765);
            case FillPatternStyle.DiagonalCrosshatch:
                return StringTable.GetLabel(-535052630);
            case FillPatternStyle.ThickDiagonalCrosshatch:
                return StringTable.GetLabel(-535052720);
            case FillPatternStyle.ThinHorizontalStripe:
                return StringTable.GetLabel(-535052734);
            case FillPatternStyle.ThinVerticalStripe:
                return StringTable.GetLabel(-535052696);
            case FillPatternStyle.ThinReverseDiagonalStripe:
                return StringTable.GetLabel(-535052552);
            case FillPatternStyle.ThinDiagonalStripe:
                return StringTable.GetLabel(-535051876);
            case FillPatternStyle.ThinHorizontalCrosshatch:
                return StringTable.GetLabel(-535052568);
            case FillPatternStyle.ThinDiagonalCrosshatch:
                return StringTable.GetLabel(-535052752);
            case FillPatternStyle.Gray12:
                return StringTable.GetLabel(-535051894);
            case FillPatternStyle.Gray6:
                return StringTable.GetLabel(-535052583);
            default:
                throw CreateError(pattern);
        }
    }

    /// <summary>
    /// Only the path keyword is tested, so any other text, null included, reads as Linear.
    /// </summary>
    public static GradientKind ParseGradientKind(string text)
    {
        if (text == StringTable.GetLabel(-535606908))
        {
            return GradientKind.Path;
        }
        return GradientKind.Linear;
    }

    /// <summary>
    /// Writes a keyword for Linear too, which ParseGradientKind reads as Linear through its
    /// fallback.
    /// </summary>
    public static string FormatGradientKind(GradientKind kind)
    {
        switch (kind)
        {
            case GradientKind.Linear:
                return StringTable.GetLabel(-535365209);
            case GradientKind.Path:
                return StringTable.GetLabel(-535606908);
            default:
                throw CreateError(kind);
        }
    }

    /// <summary>
    /// The position attribute is read without a default. The first child whose local name matches
    /// the color label supplies the color, and later matching children are ignored. Without such a
    /// child, the stop gets ThresholdKey.Default.
    /// </summary>
    public static ScaledValue ReadColorStop(XElementHandle element)
    {
        double position = element.GetDouble(StringTable.GetLabel(-535368053));
        // The using block disposes the enumerator even when the method returns from inside the
        // loop.
        using (NodeEnumerator enumerator = element.TakeNodes().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                XElementHandle current = enumerator.Current;
                if (current.GetLocalName() == StringTable.GetLabel(-535795088))
                {
                    return new ScaledValue(position, ReadColor(current));
                }
            }
        }
        return new ScaledValue(position, ThresholdKey.Default);
    }

    /// <summary>
    /// Writes the position and a nested color element whose name is the one ReadColorStop searches
    /// for.
    /// </summary>
    public static void WriteColorStop(ScaledValue stop, XmlWriter2 writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535515377));
        writer.WriteAttribute<double>(StringTable.GetLabel(-535368053), stop.Value());
        WriteColor(StringTable.GetLabel(-535795088), stop.Unit(), writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The result always has a value and is never null, even with no style attribute and no color
    /// child. Unlike ReadColorStop, the loop runs to the end, so the last matching color child
    /// wins.
    /// </summary>
    public static CellBorder2? ReadBorder(XElementHandle element)
    {
        // A missing style attribute passes null to ParseLineStyle, which returns None.
        LineStyle lineStyle = ParseLineStyle(element[StringTable.GetLabel(-535819276)]);
        ThresholdKey value = ThresholdKey.Default;
        using (NodeEnumerator enumerator = element.TakeNodes().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                XElementHandle current = enumerator.Current;
                if (current.GetLocalName() == StringTable.GetLabel(-535795088))
                {
                    value = ReadColor(current);
                }
            }
        }
        return new CellBorder2?(new CellBorder2(lineStyle, value));
    }

    /// <summary>
    /// A null border writes nothing at all, not even an empty element.
    /// </summary>
    public static void WriteBorder(string name, CellBorder2? border, XmlWriter2 writer)
    {
        if (!border.HasValue)
        {
            return;
        }
        writer.WriteStartElement(name);
        CellBorder2 value = border.Value;
        // A style with underlying value 0 is left out. When the element is read back, the missing
        // attribute gives None.
        if (value.GetStyle() != 0)
        {
            writer.WriteAttribute<string>(StringTable.GetLabel(-535819276), FormatLineStyle(value.GetStyle()));
        }
        // An empty color writes no child, so ReadBorder keeps ThresholdKey.Default when reading it
        // back.
        if (!value.GetColor().IsEmpty())
        {
            WriteColor(StringTable.GetLabel(-535795088), value.GetColor(), writer);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unmatched or null text reads as None. The DoubleLine keyword is the same label as the Double
    /// underline keyword.
    /// </summary>
    private static LineStyle ParseLineStyle(string text)
    {
        if (text == StringTable.GetLabel(-535399274))
        {
            return LineStyle.Thin;
        }
        if (text == StringTable.GetLabel(-535791864))
        {
            return LineStyle.Medium;
        }
        if (text == StringTable.GetLabel(-535366041))
        {
            return LineStyle.Dashed;
        }
        if (text == StringTable.GetLabel(-535366038))
        {
            return LineStyle.Dotted;
        }
        if (text == StringTable.GetLabel(-535366018))
        {
            return LineStyle.Thick;
        }
        if (text == StringTable.GetLabel(-535365228))
        {
            return LineStyle.DoubleLine;
        }
        if (text == StringTable.GetLabel(-535051848))
        {
            return LineStyle.Hair;
        }
        if (text == StringTable.GetLabel(-535051853))
        {
            return LineStyle.MediumDashed;
        }
        if (text == StringTable.GetLabel(-535051831))
        {
            return LineStyle.DashDot;
        }
        if (text == StringTable.GetLabel(-535051833))
        {
            return LineStyle.MediumDashDot;
        }
        if (text == StringTable.GetLabel(-535051797))
        {
            return LineStyle.DashDotDot;
        }
        if (text == StringTable.GetLabel(-535052004))
        {
            return LineStyle.MediumDashDotDot;
        }
        if (text == StringTable.GetLabel(-535051866))
        {
            return LineStyle.SlantDashDot;
        }
        return LineStyle.None;
    }

    /// <summary>
    /// None has a keyword here, even though WriteBorder skips style value 0 before it calls this
    /// method.
    /// </summary>
    private static string FormatLineStyle(LineStyle style)
    {
        switch (style)
        {
            case LineStyle.Thin:
                return StringTable.GetLabel(-535399274);
            case LineStyle.Medium:
                return StringTable.GetLabel(-535791864);
            case LineStyle.Dashed:
                return StringTable.GetLabel(-535366041);
            case LineStyle.Dotted:
                return StringTable.GetLabel(-535366038);
            case LineStyle.Thick:
                return StringTable.GetLabel(-535366018);
            case LineStyle.DoubleLine:
                return StringTable.GetLabel(-535365228);
            case LineStyle.Hair:
                return StringTable.GetLabel(-535051848);
            case LineStyle.MediumDashed:
                return StringTable.GetLabel(-535051853);
            case LineStyle.DashDot:
                return StringTable.GetLabel(-535051831);
            case LineStyle.MediumDashDot:
                return StringTable.GetLabel(-535051833);
            case LineStyle.DashDotDot:
                return StringTable.GetLabel(-535051797);
            case LineStyle.MediumDashDotDot:
                return StringTable.GetLabel(-535052004);
            case LineStyle.SlantDashDot:
                return StringTable.GetLabel(-535051866);
            case LineStyle.None:
                return StringTable.GetLabel(-535672395);
            default:
                throw CreateError(style);
        }
    }

    /// <summary>
    /// Two keywords map to Left and two to Right, but FormatHorizontalAlignment writes only the
    /// first of each pair, so the second spelling becomes the first after a round trip. Unknown or
    /// null text throws instead of falling back to a default.
    /// </summary>
    public static HorizontalAlignmentStyle ParseHorizontalAlignment(string text)
    {
        if (text == StringTable.GetLabel(-535504644))
        {
            return HorizontalAlignmentStyle.General;
        }
        if (text == StringTable.GetLabel(-535371715))
        {
            return HorizontalAlignmentStyle.Left;
        }
        // Second accepted spelling for Left, never written back.
        if (text == StringTable.GetLabel(-535578811))
        {
            return HorizontalAlignmentStyle.Left;
        }
        if (text == StringTable.GetLabel(-535371681))
        {
            return HorizontalAlignmentStyle.Center;
        }
        if (text == StringTable.GetLabel(-535372254))
        {
            return HorizontalAlignmentStyle.Right;
        }
        // Second accepted spelling for Right, never written back.
        if (text == StringTable.GetLabel(-535441713))
        {
            return HorizontalAlignmentStyle.Right;
        }
        if (text == StringTable.GetLabel(-535794300))
        {
            return HorizontalAlignmentStyle.Fill;
        }
        if (text == StringTable.GetLabel(-535436644))
        {
            return HorizontalAlignmentStyle.Justify;
        }
        if (text == StringTable.GetLabel(-535052029))
        {
            return HorizontalAlignmentStyle.CenterAcross;
        }
        if (text == StringTable.GetLabel(-535080893))
        {
            return HorizontalAlignmentStyle.Distributed;
        }
        throw CreateErrorFromText<HorizontalAlignmentStyle>(text);
    }

    /// <summary>
    /// Writes the first spelling for Left and Right. Any value outside the eight members, such as a
    /// cast integer, throws.
    /// </summary>
    public static string FormatHorizontalAlignment(HorizontalAlignmentStyle alignment)
    {
        switch (alignment)
        {
            case HorizontalAlignmentStyle.General:
                return StringTable.GetLabel(-535504644);
            case HorizontalAlignmentStyle.Left:
                return StringTable.GetLabel(-535371715);
            case HorizontalAlignmentStyle.Center:
                return StringTable.GetLabel(-535371681);
            case HorizontalAlignmentStyle.Right:
                return StringTable.GetLabel(-535372254);
            case HorizontalAlignmentStyle.Fill:
                return StringTable.GetLabel(-535794300);
            case HorizontalAlignmentStyle.Justify:
                return StringTable.GetLabel(-535436644);
            case HorizontalAlignmentStyle.CenterAcross:
                return StringTable.GetLabel(-535052029);
            case HorizontalAlignmentStyle.Distributed:
                return StringTable.GetLabel(-535080893);
            default:
                throw CreateError(alignment);
        }
    }

    /// <summary>
    /// The Center, Justify and Distributed keywords use the same labels as their horizontal
    /// counterparts. Unknown or null text throws.
    /// </summary>
    public static VerticalAlignmentStyle ParseVerticalAlignment(string text)
    {
        if (text == StringTable.GetLabel(-535371736))
        {
            return VerticalAlignmentStyle.Top;
        }
        if (text == StringTable.GetLabel(-535371681))
        {
            return VerticalAlignmentStyle.Center;
        }
        if (text == StringTable.GetLabel(-535371742))
        {
            return VerticalAlignmentStyle.Bottom;
        }
        if (text == StringTable.GetLabel(-535436644))
        {
            return VerticalAlignmentStyle.Justify;
        }
        if (text == StringTable.GetLabel(-535080893))
        {
            return VerticalAlignmentStyle.Distributed;
        }
        throw CreateErrorFromText<VerticalAlignmentStyle>(text);
    }

    public static string FormatVerticalAlignment(VerticalAlignmentStyle alignment)
    {
        switch (alignment)
        {
            case VerticalAlignmentStyle.Top:
                return StringTable.GetLabel(-535371736);
            case VerticalAlignmentStyle.Center:
                return StringTable.GetLabel(-535371681);
            case VerticalAlignmentStyle.Bottom:
                return StringTable.GetLabel(-535371742);
            case VerticalAlignmentStyle.Justify:
                return StringTable.GetLabel(-535436644);
            case VerticalAlignmentStyle.Distributed:
                return StringTable.GetLabel(-535080893);
            default:
                throw CreateError(alignment);
        }
    }

    /// <summary>
    /// Maps the stored integers 0, 1 and 2. Any other value, such as 3, returns false and sets the
    /// out parameter to Context.
    /// </summary>
    public static bool TryParseTextDirection(int value, out TextDirection direction)
    {
        switch (value)
        {
            case 0:
                direction = TextDirection.Context;
                return true;
            case 1:
                direction = TextDirection.LeftToRight;
                return true;
            case 2:
                direction = TextDirection.RightToLeft;
                return true;
            default:
                direction = TextDirection.Context;
                return false;
        }
    }

    /// <summary>
    /// Reverses TryParseTextDirection: Context gives 0, LeftToRight gives 1, RightToLeft gives 2.
    /// </summary>
    public static int FormatTextDirection(TextDirection direction)
    {
        switch (direction)
        {
            case TextDirection.Context:
                return 0;
            case TextDirection.LeftToRight:
                return 1;
            case TextDirection.RightToLeft:
                return 2;
            default:
                throw CreateError(direction);
        }
    }

    /// <summary>
    /// Returns the exception instead of throwing it, so each switch default can write throw
    /// CreateError(...) and the compiler sees that the path ends there.
    /// </summary>
    private static SpreadsheetException CreateError<T>(T value)
    {
        return EnumMappings.CreateEnumError<T>(value);
    }

    /// <summary>
    /// Used only by the two alignment parsers, which reject unknown text instead of falling back to
    /// a default.
    /// </summary>
    private static SpreadsheetException CreateErrorFromText<T>(string text)
    {
        return EnumMappings.CreateEnumErrorFromText<T>(text);
    }
}
