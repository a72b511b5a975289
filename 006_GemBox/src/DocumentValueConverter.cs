/*
 * Converts between short text values and GemBox.Document types in both directions: lengths with
 * unit suffixes, colors, scalars, rotations, padding, point pairs, anchors, wrapping and shape
 * keywords. Most values come in pairs, a Parse method that falls back to a default or a neutral
 * enum member on unknown text, and a Format method that writes the text form back and throws
 * NotSupportedException for enum members it has no name for. Length parsing goes through
 * ParseLength and LengthUnitConverter, so every parsed length ends up in points. Percent and
 * fixed-point text is read by ParseScalar, which the alpha, doubled and decremented helpers build
 * on. The only shared state is a set of read-only tables and separator arrays, plus a public lock
 * object.
 */
using GemBox.Document;

internal static class DocumentValueConverter {
    /// <summary>
    /// Public lock object that callers can share; none of the methods in this class lock on it.
    /// </summary>
    public static readonly object SyncRoot = new object();
    /// <summary>
    /// Splits text such as "Chart: yearly totals" into Title "Chart" and Description "yearly
    /// totals": the title is everything before the first colon, and the spaces after that colon are
    /// skipped. Singleline lets the description span line breaks.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex MetadataRegex = new System.Text.RegularExpressions.Regex(@"^(?:(?<title>[^:]*)[:])? *(?<description>.*)$", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.Singleline);
    /// <summary>
    /// Lookup used by ParseColor for color names, compared without regard to case, so "Red" and
    /// "RED" both find the "red" entry.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, GemBox.Document.Color> NamedColors = new System.Collections.Generic.Dictionary<string, GemBox.Document.Color>(System.StringComparer.OrdinalIgnoreCase)
    {
        {"black", new GemBox.Document.Color(0)},
        {"silver", new GemBox.Document.Color(0xC0C0C0)},
        {"gray", new GemBox.Document.Color(0x808080)},
        {"white", new GemBox.Document.Color(0xFFFFFF)},
        {"maroon", new GemBox.Document.Color(0x800000)},
        {"red", new GemBox.Document.Color(0xFF0000)},
        {"purple", new GemBox.Document.Color(0x800080)},
        {"fuchsia", new GemBox.Document.Color(0xFF00FF)},
        {"green", new GemBox.Document.Color(0x008000)},
        {"lime", new GemBox.Document.Color(0x00FF00)},
        {"olive", new GemBox.Document.Color(0x808000)},
        {"yellow", new GemBox.Document.Color(0xFFFF00)},
        {"navy", new GemBox.Document.Color(0x000080)},
        {"blue", new GemBox.Document.Color(0x0000FF)},
        {"teal", new GemBox.Document.Color(0x008080)},
        {"aqua", new GemBox.Document.Color(0x00FFFF)},
    };
    /// <summary>
    /// Shared separator arrays for the Split calls below: ';' between declarations, ':' between
    /// name and value, comma or space between parts of a value, and comma alone for point pairs.
    /// </summary>
    private static readonly char[] DeclarationSeparators = new char[] { ';' };
    private static readonly char[] PairSeparators = new char[] { ':' };
    private static readonly char[] ValueSeparators = new char[] { ',', ' ' };
    private static readonly char[] CommaSeparators = new char[] { ',' };
    /// <summary>
    /// Lazily yields name/value pairs from text like "Width:10pt; HEIGHT : 5pt;junk", giving
    /// ("width","10pt") and ("height","5pt") and appending "junk;" to unparsed. Pieces go into
    /// unparsed only while the sequence is being enumerated, so read the builder after enumeration
    /// has finished.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> SplitDeclarations(string declarations, System.Text.StringBuilder unparsed)
    {
        string[] parts = declarations.Split(DeclarationSeparators, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            // Splitting with a count of 2 cuts only at the first colon, so "a:b:c" yields name "a"
            // and value "b:c". Both sides are trimmed and lowercased.
            string[] pair = part.Split(PairSeparators, 2);
            if (pair.Length == 2)
                yield return new System.Collections.Generic.KeyValuePair<string, string>(pair[0].Trim().ToLowerInvariant(), pair[1].Trim().ToLowerInvariant());
            else
                unparsed.Append(part).Append(';');
        }
    }
    /// <summary>
    /// Writes "name:value; " with a trailing space, using invariant culture, and returns the same
    /// builder so calls can be chained.
    /// </summary>
    public static System.Text.StringBuilder AppendPair(System.Text.StringBuilder builder, string name, string value)
    {
        return builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, @"{0}:{1}; ", name, value);
    }
    /// <summary>
    /// Reads a length in points, taking a bare number as pixels, and rounds it to two decimals.
    /// </summary>
    public static double ParseRoundedPoints(string value, double defaultValue) => System.Math.Round(ParseLength(value, defaultValue), 2);
    /// <summary>
    /// Rounds to two decimals, and the "0.##" format drops trailing zeros, so 10.0 gives "10pt" and
    /// 12.3456 gives "12.35pt".
    /// </summary>
    public static string FormatPoints(double value) => System.Math.Round(value, 2).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "pt";
    /// <summary>
    /// With withoutUnit set, the rounded number is written using the default invariant format and
    /// no "pt" suffix.
    /// </summary>
    public static string FormatPoints(double value, bool withoutUnit) { if (!withoutUnit) return FormatPoints(value); else return System.Math.Round(value, 2).ToString(System.Globalization.CultureInfo.InvariantCulture); }
    /// <summary>
    /// A number with no unit is taken as pixels in this overload.
    /// </summary>
    private static double ParseLength(string value, double defaultValue) => ParseLength(value, LengthUnit.Pixel, defaultValue);
    /// <summary>
    /// Returns the value converted to points. The last two characters are tried as a unit first, so
    /// "1.5cm" is read as 1.5 centimeters. If that fails, the whole text is parsed as a number in
    /// defaultUnit. If neither parse succeeds, defaultValue is returned unchanged and not
    /// converted.
    /// </summary>
    public static double ParseLength(string value, LengthUnit defaultUnit, double defaultValue)
    {
        double number;
        // Only text longer than two characters is checked for a unit suffix, so "pt" on its own,
        // or any two-character text, is parsed as a plain number.
        if (value.Length > 2)
        {
            LengthUnit? unit = ParseLengthUnit(value.Substring(value.Length - 2));
            if (unit != null && double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return LengthUnitConverter.Convert(number, unit.GetValueOrDefault(), LengthUnit.Point);
        }
        if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            return LengthUnitConverter.Convert(number, defaultUnit, LengthUnit.Point);
        return defaultValue;
    }
    /// <summary>
    /// Returns null for any text that is not an invariant-culture integer, including null and empty
    /// input.
    /// </summary>
    public static int? ParseNullableInt(string value)
    {
        int i;
        if (!int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i))
            return null;
        return i;
    }
    /// <summary>
    /// Matches the unit without regard to case, so "Pt" and "pT" are both points. An unknown suffix
    /// returns null, and ParseLength then falls back to a plain number.
    /// </summary>
    private static LengthUnit? ParseLengthUnit(string value)
    {
        switch (value.ToUpperInvariant())
        {
            case "CM": return LengthUnit.Centimeter;
            case "MM": return LengthUnit.Millimeter;
            case "IN": return LengthUnit.Inch;
            case "PT": return LengthUnit.Point;
            case "PC": return LengthUnit.Pica;
            case "PX": return LengthUnit.Pixel;
        }
        return null;
    }
    /// <summary>
    /// The match is exact and case-sensitive, so "RightArrow" does not match "rightArrow". Any
    /// unlisted name, "custom" among them, gives ShapeType.Custom.
    /// </summary>
    public static GemBox.Document.Drawing.ShapeType ParseShapeType(string value)
    {
        switch (value)
        {
            case "rect": return GemBox.Document.Drawing.ShapeType.Rectangle;
            case "line": return GemBox.Document.Drawing.ShapeType.Line;
            case "oval": return GemBox.Document.Drawing.ShapeType.Oval;
            case "roundrect": return GemBox.Document.Drawing.ShapeType.RoundedRectangle;
            case "rightArrow": return GemBox.Document.Drawing.ShapeType.RightArrow;
            case "downArrow": return GemBox.Document.Drawing.ShapeType.DownArrow;
            case "leftArrow": return GemBox.Document.Drawing.ShapeType.LeftArrow;
            case "upArrow": return GemBox.Document.Drawing.ShapeType.UpArrow;
            case "leftRightArrow": return GemBox.Document.Drawing.ShapeType.LeftRightArrow;
            case "upDownArrow": return GemBox.Document.Drawing.ShapeType.UpDownArrow;
            case "rect_callout": return GemBox.Document.Drawing.ShapeType.RectangularCallout;
            case "roundrect_callout": return GemBox.Document.Drawing.ShapeType.RoundedRectangularCallout;
            case "oval_callout": return GemBox.Document.Drawing.ShapeType.OvalCallout;
            case "pentagonArrow": return GemBox.Document.Drawing.ShapeType.PentagonArrow;
            case "trapezoid": return GemBox.Document.Drawing.ShapeType.Trapezoid;
            case "parallelogram": return GemBox.Document.Drawing.ShapeType.Parallelogram;
            case "diamond": return GemBox.Document.Drawing.ShapeType.Diamond;
            case "rtTriangle": return GemBox.Document.Drawing.ShapeType.RightTriangle;
            case "triangle": return GemBox.Document.Drawing.ShapeType.IsoscelesTriangle;
            case "snip1Rect": return GemBox.Document.Drawing.ShapeType.SnipSingleCornerRectangle;
            case "snip2SameRect": return GemBox.Document.Drawing.ShapeType.SnipSameSideCornerRectangle;
            case "snip2DiagRect": return GemBox.Document.Drawing.ShapeType.SnipDiagonalCornerRectangle;
            case "pentagon": return GemBox.Document.Drawing.ShapeType.Pentagon;
            case "hexagon": return GemBox.Document.Drawing.ShapeType.Hexagon;
            case "octagon": return GemBox.Document.Drawing.ShapeType.Octagon;
            case "flowChartManualInput": return GemBox.Document.Drawing.ShapeType.FlowchartManualInput;
            case "flowChartProcess": return GemBox.Document.Drawing.ShapeType.FlowchartProcess;
            case "flowChartDecision": return GemBox.Document.Drawing.ShapeType.FlowchartDecision;
            case "flowChartConnector": return GemBox.Document.Drawing.ShapeType.FlowchartConnector;
        }
        return GemBox.Document.Drawing.ShapeType.Custom;
    }
    /// <summary>
    /// Gives the same names ParseShapeType accepts, so each listed shape reads back as itself. Any
    /// other shape is written as "custom", which reads back as Custom.
    /// </summary>
    public static string FormatShapeType(GemBox.Document.Drawing.ShapeType shapeType)
    {
        switch (shapeType)
        {
            case GemBox.Document.Drawing.ShapeType.Rectangle: return "rect";
            case GemBox.Document.Drawing.ShapeType.Line: return "line";
            case GemBox.Document.Drawing.ShapeType.Oval: return "oval";
            case GemBox.Document.Drawing.ShapeType.RoundedRectangle: return "roundrect";
            case GemBox.Document.Drawing.ShapeType.RightArrow: return "rightArrow";
            case GemBox.Document.Drawing.ShapeType.DownArrow: return "downArrow";
            case GemBox.Document.Drawing.ShapeType.LeftArrow: return "leftArrow";
            case GemBox.Document.Drawing.ShapeType.UpArrow: return "upArrow";
            case GemBox.Document.Drawing.ShapeType.LeftRightArrow: return "leftRightArrow";
            case GemBox.Document.Drawing.ShapeType.UpDownArrow: return "upDownArrow";
            case GemBox.Document.Drawing.ShapeType.RectangularCallout: return "rect_callout";
            case GemBox.Document.Drawing.ShapeType.RoundedRectangularCallout: return "roundrect_callout";
            case GemBox.Document.Drawing.ShapeType.OvalCallout: return "oval_callout";
            case GemBox.Document.Drawing.ShapeType.PentagonArrow: return "pentagonArrow";
            case GemBox.Document.Drawing.ShapeType.Trapezoid: return "trapezoid";
            case GemBox.Document.Drawing.ShapeType.Parallelogram: return "parallelogram";
            case GemBox.Document.Drawing.ShapeType.Diamond: return "diamond";
            case GemBox.Document.Drawing.ShapeType.RightTriangle: return "rtTriangle";
            case GemBox.Document.Drawing.ShapeType.IsoscelesTriangle: return "triangle";
            case GemBox.Document.Drawing.ShapeType.SnipSingleCornerRectangle: return "snip1Rect";
            case GemBox.Document.Drawing.ShapeType.SnipSameSideCornerRectangle: return "snip2SameRect";
            case GemBox.Document.Drawing.ShapeType.SnipDiagonalCornerRectangle: return "snip2DiagRect";
            case GemBox.Document.Drawing.ShapeType.Pentagon: return "pentagon";
            case GemBox.Document.Drawing.ShapeType.Hexagon: return "hexagon";
            case GemBox.Document.Drawing.ShapeType.Octagon: return "octagon";
            case GemBox.Document.Drawing.ShapeType.FlowchartManualInput: return "flowChartManualInput";
            case GemBox.Document.Drawing.ShapeType.FlowchartProcess: return "flowChartProcess";
            case GemBox.Document.Drawing.ShapeType.FlowchartDecision: return "flowChartDecision";
            case GemBox.Document.Drawing.ShapeType.FlowchartConnector: return "flowChartConnector";
        }
        return "custom";
    }
    /// <summary>
    /// Returns an index taken from the reference text, or -1 when the text is empty, unrecognised
    /// or not an integer. For example, "swatchClr-3" gives 3 and "themeTint5" gives 5. The text is
    /// trimmed first, and when StringExtensions.cvja(value, '#') holds, its first character is
    /// dropped before the prefix checks.
    /// </summary>
    public static int ParseShapeReference(string value, StyleDefinition2 style)
    {
        if (string.IsNullOrEmpty(value))
            return -1;
        value = value.Trim();
        if (StringExtensions.cvja(value, '#'))
            value = value.Substring(1);
        if (value.StartsWith("swatchClr-", System.StringComparison.Ordinal))
        {
            // 10 is the length of "swatchClr-", so only the digits after the dash are parsed.
            value = value.Substring(10);
            if (!int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int swatchIndex))
                return -1;
            return swatchIndex;
        }
        else if (value.StartsWith("themeShade", System.StringComparison.Ordinal))
        {
            // For "themeShade" the rest of the text is ignored. The result comes from the style's
            // bgia(), and becomes -1 when that returns null.
            return style.bgia() ?? -1;
        }
        else if (value.StartsWith("themeTint", System.StringComparison.Ordinal))
        {
            // 9 is the length of "themeTint", so the digits that follow it are parsed.
            value = value.Substring(9);
            if (!int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int tintIndex))
                return -1;
            return tintIndex;
        }
        return -1;
    }
    /// <summary>
    /// Unknown text, including "column", gives defaultValue. The names "insideMargin" and
    /// "outsideMargin" map crosswise here and in FormatHorizontalAnchor, so a value that is read
    /// and written back keeps its original name.
    /// </summary>
    public static HorizontalPositionAnchor ParseHorizontalAnchor(string value, HorizontalPositionAnchor defaultValue)
    {
        switch (value)
        {
            case "margin": return HorizontalPositionAnchor.Margin;
            case "page": return HorizontalPositionAnchor.Page;
            case "leftMargin": return HorizontalPositionAnchor.LeftMargin;
            case "rightMargin": return HorizontalPositionAnchor.RightMargin;
            case "insideMargin": return HorizontalPositionAnchor.OutsideMargin;
            case "outsideMargin": return HorizontalPositionAnchor.InsideMargin;
            case "character": return HorizontalPositionAnchor.Character;
            default: return defaultValue;
        }
    }
    /// <summary>
    /// Column is the fallback, which is also how the "column" written by FormatHorizontalAnchor
    /// reads back.
    /// </summary>
    public static HorizontalPositionAnchor ParseHorizontalAnchor(string value) => ParseHorizontalAnchor(value, HorizontalPositionAnchor.Column);
    /// <summary>
    /// TopLeftCorner has no name of its own and is written as "leftMargin", so it reads back as
    /// LeftMargin. Any anchor not listed throws NotSupportedException.
    /// </summary>
    public static string FormatHorizontalAnchor(HorizontalPositionAnchor anchor)
    {
        switch (anchor)
        {
            case HorizontalPositionAnchor.Margin: return "margin";
            case HorizontalPositionAnchor.Page: return "page";
            case HorizontalPositionAnchor.LeftMargin:
            case HorizontalPositionAnchor.TopLeftCorner: return "leftMargin";
            case HorizontalPositionAnchor.RightMargin: return "rightMargin";
            case HorizontalPositionAnchor.InsideMargin: return "outsideMargin";
            case HorizontalPositionAnchor.OutsideMargin: return "insideMargin";
            case HorizontalPositionAnchor.Character: return "character";
            case HorizontalPositionAnchor.Column: return "column";
            default: throw CreateNotSupported(anchor);
        }
    }
    /// <summary>
    /// Any text not listed, including "posOffset", gives Absolute, which is how
    /// FormatHorizontalPositionType's output reads back.
    /// </summary>
    public static HorizontalPositionType ParseHorizontalPositionType(string value)
    {
        switch (value)
        {
            case "left": return HorizontalPositionType.Left;
            case "center": return HorizontalPositionType.Center;
            case "right": return HorizontalPositionType.Right;
            case "inside": return HorizontalPositionType.Inside;
            case "outside": return HorizontalPositionType.Outside;
            default: return HorizontalPositionType.Absolute;
        }
    }
    public static string FormatHorizontalPositionType(HorizontalPositionType positionType)
    {
        switch (positionType)
        {
            case HorizontalPositionType.Left: return "left";
            case HorizontalPositionType.Center: return "center";
            case HorizontalPositionType.Right: return "right";
            case HorizontalPositionType.Inside: return "inside";
            case HorizontalPositionType.Outside: return "outside";
            case HorizontalPositionType.Absolute: return "posOffset";
            default: throw CreateNotSupported(positionType);
        }
    }
    /// <summary>
    /// Unknown text, including "column", gives defaultValue. The one-argument overload uses
    /// Paragraph as that default.
    /// </summary>
    public static VerticalPositionAnchor ParseVerticalAnchor(string value, VerticalPositionAnchor defaultValue)
    {
        switch (value)
        {
            case "margin": return VerticalPositionAnchor.Margin;
            case "page": return VerticalPositionAnchor.Page;
            case "line": return VerticalPositionAnchor.Line;
            case "topMargin": return VerticalPositionAnchor.TopMargin;
            case "bottomMargin": return VerticalPositionAnchor.BottomMargin;
            case "insideMargin": return VerticalPositionAnchor.InsideMargin;
            case "outsideMargin": return VerticalPositionAnchor.OutsideMargin;
            default: return defaultValue;
        }
    }
    /// <summary>
    /// Paragraph is the fallback, matching FormatVerticalAnchor, which writes Paragraph as
    /// "column".
    /// </summary>
    public static VerticalPositionAnchor ParseVerticalAnchor(string value) => ParseVerticalAnchor(value, VerticalPositionAnchor.Paragraph);
    /// <summary>
    /// TopLeftCorner is written as "topMargin", so it reads back as TopMargin. Any anchor not
    /// listed throws NotSupportedException.
    /// </summary>
    public static string FormatVerticalAnchor(VerticalPositionAnchor anchor)
    {
        switch (anchor)
        {
            case VerticalPositionAnchor.Margin: return "margin";
            case VerticalPositionAnchor.Page: return "page";
            case VerticalPositionAnchor.Line: return "line";
            case VerticalPositionAnchor.TopMargin:
            case VerticalPositionAnchor.TopLeftCorner: return "topMargin";
            case VerticalPositionAnchor.BottomMargin: return "bottomMargin";
            case VerticalPositionAnchor.InsideMargin: return "insideMargin";
            case VerticalPositionAnchor.OutsideMargin: return "outsideMargin";
            case VerticalPositionAnchor.Paragraph: return "column";
            default: throw CreateNotSupported(anchor);
        }
    }
    /// <summary>
    /// Any text not listed, including "posOffset", gives Absolute, which matches what
    /// FormatVerticalPositionType writes.
    /// </summary>
    public static VerticalPositionType ParseVerticalPositionType(string value)
    {
        switch (value)
        {
            case "top": return VerticalPositionType.Top;
            case "center": return VerticalPositionType.Center;
            case "bottom": return VerticalPositionType.Bottom;
            case "inside": return VerticalPositionType.Inside;
            case "outside": return VerticalPositionType.Outside;
            default: return VerticalPositionType.Absolute;
        }
    }
    public static string FormatVerticalPositionType(VerticalPositionType positionType)
    {
        switch (positionType)
        {
            case VerticalPositionType.Top: return "top";
            case VerticalPositionType.Center: return "center";
            case VerticalPositionType.Bottom: return "bottom";
            case VerticalPositionType.Inside: return "inside";
            case VerticalPositionType.Outside: return "outside";
            case VerticalPositionType.Absolute: return "posOffset";
            default: throw CreateNotSupported(positionType);
        }
    }
    /// <summary>
    /// "tight" and "through" map crosswise here and in FormatTextWrapping, so each round-trips to
    /// its own name. "none" is not listed and gives defaultValue.
    /// </summary>
    public static TextWrappingStyle ParseTextWrapping(string value, TextWrappingStyle defaultValue)
    {
        switch (value)
        {
            case "square": return TextWrappingStyle.Square;
            case "tight": return TextWrappingStyle.Through;
            case "through": return TextWrappingStyle.Tight;
            case "topAndBottom": return TextWrappingStyle.TopAndBottom;
            default: return defaultValue;
        }
    }
    /// <summary>
    /// InFrontOfText and BehindText are both written as "none". ParseTextWrapping does not list
    /// that name, so the caller's default decides what it reads back as.
    /// </summary>
    public static string FormatTextWrapping(TextWrappingStyle wrappingStyle)
    {
        switch (wrappingStyle)
        {
            case TextWrappingStyle.Square: return "square";
            case TextWrappingStyle.Through: return "tight";
            case TextWrappingStyle.Tight: return "through";
            case TextWrappingStyle.TopAndBottom: return "topAndBottom";
            case TextWrappingStyle.InFrontOfText:
            case TextWrappingStyle.BehindText: return "none";
            default: throw CreateNotSupported(wrappingStyle);
        }
    }
    /// <summary>
    /// Any text not listed, including the "bothSides" that FormatWrapTextType writes, gives Both.
    /// </summary>
    public static WrapTextType ParseWrapTextType(string value)
    {
        switch (value)
        {
            case "left": return WrapTextType.Left;
            case "right": return WrapTextType.Right;
            case "largest": return WrapTextType.Largest;
            default: return WrapTextType.Both;
        }
    }
    public static string FormatWrapTextType(WrapTextType wrapTextType)
    {
        switch (wrapTextType)
        {
            case WrapTextType.Largest: return "largest";
            case WrapTextType.Left: return "left";
            case WrapTextType.Right: return "right";
            case WrapTextType.Both: return "bothSides";
            default: throw CreateNotSupported(wrapTextType);
        }
    }
    /// <summary>
    /// Accepts a long and a short name for center ("middle", "ctr") and for bottom ("bottom", "b").
    /// Any other text gives Top.
    /// </summary>
    public static VerticalAlignment ParseVerticalAlignment(string value)
    {
        switch (value)
        {
            case "middle":
            case "ctr": return VerticalAlignment.Center;
            case "bottom":
            case "b": return VerticalAlignment.Bottom;
            default: return VerticalAlignment.Top;
        }
    }
    /// <summary>
    /// Always writes the long names, and any alignment other than Center or Bottom is written as
    /// "top".
    /// </summary>
    public static string FormatVerticalAlignment(VerticalAlignment alignment)
    {
        switch (alignment)
        {
            case VerticalAlignment.Center: return "middle";
            case VerticalAlignment.Bottom: return "bottom";
            default: return "top";
        }
    }
    /// <summary>
    /// Reads up to four lengths in the order left, top, right, bottom, taking bare numbers as
    /// pixels. Missing or unreadable parts take the matching side of TextBoxFormat.ckpb.
    /// </summary>
    public static Padding ParsePadding(string value)
    {
        // ", " is turned into a single separator so that "1pt, 2pt" splits the same way as "1pt,2pt".
        value = value.Replace(", ", ",");
        // The limit of 4 puts everything after the third separator into the fourth part. For
        // "1,2,3,4,5" the fourth part is "4,5", which fails to parse, so Bottom keeps its default.
        string[] parts = value.Split(ValueSeparators, 4);
        Padding defaultPadding = GemBox.Document.Drawing.TextBoxFormat.ckpb;
        if (parts != null && parts.Length != 0)
            return new Padding(
                parts.Length == 0 ? defaultPadding.Left : ParseLength(parts[0], defaultPadding.Left),
                parts.Length > 1 ? ParseLength(parts[1], defaultPadding.Top) : defaultPadding.Top,
                parts.Length > 2 ? ParseLength(parts[2], defaultPadding.Right) : defaultPadding.Right,
                parts.Length > 3 ? ParseLength(parts[3], defaultPadding.Bottom) : defaultPadding.Bottom);
        return defaultPadding;
    }
    /// <summary>
    /// Writes "left, top, right, bottom" in points, which is the comma-and-space form that
    /// ParsePadding reads.
    /// </summary>
    public static string FormatPadding(Padding padding) => FormatPoints(padding.Left) + ", " + FormatPoints(padding.Top) + ", " + FormatPoints(padding.Right) + ", " + FormatPoints(padding.Bottom);
    /// <summary>
    /// Accepts "#" followed by hex digits or one of the named colors; anything else gives
    /// defaultValue.
    /// </summary>
    public static GemBox.Document.Color ParseColor(string value, GemBox.Document.Color defaultValue)
    {
        if (string.IsNullOrEmpty(value))
            return defaultValue;
        if (value.Length > 1 && value[0] == '#')
        {
            value = value.Substring(1);
            // A three-digit short form has each digit doubled, so "#abc" becomes "aabbcc". Other
            // lengths under six, such as "#abcd", return defaultValue.
            if (value.Length == 3)
                value = new string(value[0], 2) + new string(value[1], 2) + new string(value[2], 2);
            if (value.Length < 6)
                return defaultValue;
            return DocumentEnumConverter.ParseColor(value, false);
        }
        // Only the first token before a comma or space is looked up, so "red, something" finds
        // red. A lone "#" is too short for the hex branch, reaches this lookup and gives
        // defaultValue.
        if (!NamedColors.TryGetValue(value.Split(ValueSeparators)[0], out GemBox.Document.Color result))
            return defaultValue;
        return result;
    }
    /// <summary>
    /// An empty color gives null and not a string; otherwise the result is "#" followed by
    /// DocumentEnumConverter's text for the color.
    /// </summary>
    public static string FormatColor(GemBox.Document.Color color)
    {
        if (color.IsEmpty)
            return null;
        return "#" + DocumentEnumConverter.FormatColor(color, false);
    }
    /// <summary>
    /// Reads "50%" as 0.5, "32768f" as 0.5 (a count of 65536ths) and "0.25" as 0.25. Null, empty or
    /// unparsable text gives defaultValue. When StringExtensions.cviy(value, '%') or its 'f'/'F'
    /// form holds, the last character is removed and the rest is parsed.
    /// </summary>
    public static double ParseScalar(string value, double defaultValue)
    {
        if (string.IsNullOrEmpty(value))
            return defaultValue;
        double number;
        if (StringExtensions.cviy(value, '%'))
        {
            if (!double.TryParse(value.Substring(0, value.Length - 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return defaultValue;
            return number / 100d;
        }
        if (StringExtensions.cviy(value, 'f') || StringExtensions.cviy(value, 'F'))
        {
            if (!double.TryParse(value.Substring(0, value.Length - 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return defaultValue;
            return number / 65536d;
        }
        if (!double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            return defaultValue;
        return number;
    }
    /// <summary>
    /// A value that survives rounding to two decimals is written as a plain number, so 0.5 gives
    /// "0.5". Any other value is written in 65536ths with an "f" suffix, so 1/3 gives 21845.33,
    /// which rounds to "21845f".
    /// </summary>
    public static string FormatScalar(double value)
    {
        double rounded = System.Math.Round(value, 2);
        if (rounded == value)
            return rounded.ToString(System.Globalization.CultureInfo.InvariantCulture);
        else
            return ((int)System.Math.Round(value * 65536)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "f";
    }
    /// <summary>
    /// The default byte becomes a scalar first, so 255 gives 1.0. The scalar is multiplied by 255
    /// and then truncated, so "50%" gives 127.5, which becomes 127.
    /// </summary>
    public static byte ParseAlphaByte(string value, byte defaultValue) => (byte)(ParseScalar(value, defaultValue / 255d) * 255);
    public static byte ParseAlphaByte(string value) => ParseAlphaByte(value, 255);
    /// <summary>
    /// 255 gives 1.0 and is written as "1". Values that do not land on two decimals are written in
    /// the "f" form, so 127 gives "32639f".
    /// </summary>
    public static string FormatAlphaByte(byte value) => FormatScalar(value / 255d);
    /// <summary>
    /// Null or empty text gives null and not an empty metadata object. With no colon, the title
    /// group does not take part, so its Value is the empty string and the whole text becomes the
    /// description.
    /// </summary>
    public static GemBox.Document.Drawing.DrawingMetadata ParseDrawingMetadata(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        System.Text.RegularExpressions.Match match = MetadataRegex.Match(value);
        if (match.Success)
        {
            return new GemBox.Document.Drawing.DrawingMetadata()
            {
                Title = match.Groups["title"].Value,
                Description = match.Groups["description"].Value
            };
        }
        else if (value.StartsWith("Title:", System.StringComparison.Ordinal))
        {
            return new GemBox.Document.Drawing.DrawingMetadata()
            {
                Title = value.Substring(6)
            };
        }
        else
        {
            return new GemBox.Document.Drawing.DrawingMetadata()
            {
                Description = value
            };
        }
    }
    /// <summary>
    /// Writes only what is set. Both empty gives null, a title alone gives "Title:" plus the title,
    /// a description alone is written bare, and both are written as "title: description".
    /// </summary>
    public static string FormatDrawingMetadata(GemBox.Document.Drawing.DrawingMetadata metadata)
    {
        if (string.IsNullOrEmpty(metadata.Title) && string.IsNullOrEmpty(metadata.Description))
            return null;
        if (string.IsNullOrEmpty(metadata.Description))
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Title:{0}", metadata.Title);
        if (string.IsNullOrEmpty(metadata.Title))
            return metadata.Description;
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1}", metadata.Title, metadata.Description);
    }
    /// <summary>
    /// Plain integer text is read as whole degrees. When the text ends with "deg" in any case, the
    /// number is divided by 60000, so it is read as sixty-thousandths of a degree. The result goes
    /// through PolygonGeometry2.NormalizeAngle, and text that fails to parse gives 0.
    /// </summary>
    public static double ParseRotation(string value)
    {
        bool isFractional = false;
        if (value.EndsWith("deg", System.StringComparison.OrdinalIgnoreCase))
        {
            isFractional = true;
            value = value.Substring(0, value.Length - 2);
        }
        if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int number))
            return PolygonGeometry2.NormalizeAngle(isFractional ? number / 60000d : number);
        return 0;
    }
    /// <summary>
    /// Zero gives null. After normalization, angles above 180 have 360 subtracted, so a normalized
    /// 270 is written as "-90". A fractional angle such as 90.5 is written as 90.5 × 60000, which
    /// gives "5430000deg".
    /// </summary>
    public static string FormatRotation(double angle)
    {
        if (angle == 0)
            return null;
        angle = PolygonGeometry2.NormalizeAngle(angle);
        if (angle > 180)
            angle -= 360;
        int number = (int)angle;
        string suffix = string.Empty;
        if (number != angle)
        {
            number = (int)(angle * 60000);
            suffix = "deg";
        }
        return number.ToString(System.Globalization.CultureInfo.InvariantCulture) + suffix;
    }
    /// <summary>
    /// Returns one fixed string for each combination of flips, and null when neither flip is set.
    /// </summary>
    public static string FormatFlips(bool flipHorizontal, bool flipVertical)
    {
        if (flipHorizontal && flipVertical)
            return "#000000";
        else if (flipHorizontal)
            return "001f0000";
        else if (flipVertical)
            return "0000001f";
        else
            return null;
    }
    /// <summary>
    /// Reads "width,height" as two lengths rounded to two decimals, taking bare numbers as pixels.
    /// Null gives defaultValue. A missing part keeps that side of the default, and parts after the
    /// second are ignored. Because empty entries are removed, ",5" gives a single part and 5 is
    /// used as the width.
    /// </summary>
    public static Size2D ParsePointPair(string value, Size2D defaultValue)
    {
        if (value == null)
            return defaultValue;
        string[] parts = value.Split(CommaSeparators, System.StringSplitOptions.RemoveEmptyEntries);
        double width = parts != null && parts.Length != 0 ? ParseRoundedPoints(parts[0], defaultValue.Width()) : defaultValue.Width();
        double height = parts != null && parts.Length > 1 ? ParseRoundedPoints(parts[1], defaultValue.Height()) : defaultValue.Height();
        return new Size2D(width, height);
    }
    /// <summary>
    /// Writes "width, height" in points. ParsePointPair splits on the comma, and ParseLength parses
    /// with a Float style that accepts leading white space, so the space after the comma is
    /// allowed.
    /// </summary>
    public static string FormatPointPair(Size2D size) => FormatPoints(size.Width()) + ", " + FormatPoints(size.Height());
    /// <summary>
    /// Only the three listed values return false; any other value, null included, returns true.
    /// </summary>
    public static bool IsLineVisible(string value)
    {
        if (value == "line" || value == "512" || value == "1024")
            return false;
        return true;
    }
    /// <summary>
    /// Parses a scalar, with 0 on failure, doubles it and rounds to two decimals with midpoints
    /// away from zero, so "1.5" gives 3 and "50%" gives 1. FormatHalvedScalar does the reverse.
    /// </summary>
    public static float ParseDoubledScalar(string value) => (float)System.Math.Round(ParseScalar(value, 0) * 2, 2, System.MidpointRounding.AwayFromZero);
    public static string FormatHalvedScalar(float value) => FormatScalar(value / 2f);
    /// <summary>
    /// Subtracts one from the parsed scalar, so "2.5" gives 1.5. FormatIncrementedScalar adds the
    /// one back before formatting.
    /// </summary>
    public static float ParseDecrementedScalar(string value) => (float)System.Math.Round(ParseScalar(value, 0) - 1, 2, System.MidpointRounding.AwayFromZero);
    public static string FormatIncrementedScalar(float value) => FormatScalar(value + 1);
    /// <summary>
    /// Reads "sm", "med" and "lg"; any other text, null included, gives Medium.
    /// </summary>
    public static ArrowWidth ParseArrowWidth(string value)
    {
        switch (value)
        {
            case "sm": return ArrowWidth.Small;
            case "med": return ArrowWidth.Medium;
            case "lg": return ArrowWidth.Large;
            default: return ArrowWidth.Medium;
        }
    }
    /// <summary>
    /// Uses the same three names as ParseArrowWidth, and unknown text also gives Medium.
    /// </summary>
    public static SizeCategory ParseArrowLength(string value)
    {
        switch (value)
        {
            case "sm": return SizeCategory.Small;
            case "med": return SizeCategory.Medium;
            case "lg": return SizeCategory.Large;
            default: return SizeCategory.Medium;
        }
    }
    /// <summary>
    /// Unknown text, null included, gives ArrowHead.None, meaning no line end.
    /// </summary>
    public static ArrowHead ParseLineEnd(string value)
    {
        switch (value)
        {
            case "arrow": return ArrowHead.Arrow;
            case "diamond": return ArrowHead.Diamond;
            case "oval": return ArrowHead.Oval;
            case "stealth": return ArrowHead.Stealth;
            case "triangle": return ArrowHead.Triangle;
            default: return ArrowHead.None;
        }
    }
    /// <summary>
    /// Turns the unsupported value into invariant-culture text, takes the type name from T, and
    /// lets DocumentEnumConverter.CreateNotSupported build the exception. The Format methods throw
    /// this exception in their default branch.
    /// </summary>
    private static System.NotSupportedException CreateNotSupported<T>(T value) => CreateNotSupported<T>(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    private static System.NotSupportedException CreateNotSupported<T>(string value) => CreateNotSupported(typeof(T).Name, value);
    private static System.NotSupportedException CreateNotSupported(string typeName, string value) => DocumentEnumConverter.CreateNotSupported(typeName, value);
}
