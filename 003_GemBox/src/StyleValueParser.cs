/*
 * Translates text keywords from style markup into GemBox.Spreadsheet style values: alignments,
 * text direction, border line styles, colors, underline, script position, fill patterns and
 * built-in number format ids. Every keyword is fetched from StringTable.GetLabel by numeric id and
 * compared exactly, so matching is ordinal and case-sensitive, apart from the automatic-color
 * keyword and the lowercased named-color lookup. The methods are independent and keep no state
 * apart from the named-color dictionary, which is built once when the class is first used and
 * after that is only read. Unrecognized input yields null from the nullable parsers and a fixed
 * default from ParseBorderStyle, ParseUnderlineStyle and ParseFillPattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet;

internal static class StyleValueParser
{
    /// <summary>
    /// Filled once by CreateNamedColors during type initialization and then only read by
    /// GetNamedColorValue, so every ParseColor call shares the same table.
    /// </summary>
    private static readonly Dictionary<string, string> namedColors = CreateNamedColors();

    /// <summary>
    /// Each branch compares against one label with ordinal string equality, so a keyword that
    /// differs only in case or whitespace returns null. Null input also returns null, since ==
    /// against null is simply false. Two different labels both map to Distributed.
    /// </summary>
    public static HorizontalAlignmentStyle? ParseHorizontalAlignment(string value)
    {
        if (value == StringTable.GetLabel(-535517729))
            return HorizontalAlignmentStyle.General;
        if (value == StringTable.GetLabel(-535546534))
            return HorizontalAlignmentStyle.Left;
        if (value == StringTable.GetLabel(-535362475))
            return HorizontalAlignmentStyle.Center;
        if (value == StringTable.GetLabel(-535546558))
            return HorizontalAlignmentStyle.Right;
        if (value == StringTable.GetLabel(-535363244))
            return HorizontalAlignmentStyle.Fill;
        if (value == StringTable.GetLabel(-535074458))
            return HorizontalAlignmentStyle.Justify;
        if (value == StringTable.GetLabel(-535036389))
            return HorizontalAlignmentStyle.CenterAcross;
        if (value == StringTable.GetLabel(-535074444) || value == StringTable.GetLabel(-535036409))
            return HorizontalAlignmentStyle.Distributed;
        return null;
    }

    /// <summary>
    /// The first label here is the same id that means General in ParseHorizontalAlignment, and here
    /// it maps to Top together with a second label. The Center label is also shared between the two
    /// methods. Unknown text returns null.
    /// </summary>
    public static VerticalAlignmentStyle? ParseVerticalAlignment(string value)
    {
        if (value == StringTable.GetLabel(-535517729) || value == StringTable.GetLabel(-535546498))
            return VerticalAlignmentStyle.Top;
        if (value == StringTable.GetLabel(-535362475))
            return VerticalAlignmentStyle.Center;
        if (value == StringTable.GetLabel(-535546539))
            return VerticalAlignmentStyle.Bottom;
        if (value == StringTable.GetLabel(-535074458))
            return VerticalAlignmentStyle.Justify;
        if (value == StringTable.GetLabel(-535074444) || value == StringTable.GetLabel(-535036409))
            return VerticalAlignmentStyle.Distributed;
        return null;
    }

    /// <summary>
    /// A three-way keyword match. Anything else, including null, returns null, so callers can tell
    /// an absent direction from a parsed one.
    /// </summary>
    public static TextDirection? ParseTextDirection(string value)
    {
        if (value == StringTable.GetLabel(-535036384))
            return TextDirection.Context;
        if (value == StringTable.GetLabel(-535036322))
            return TextDirection.LeftToRight;
        if (value == StringTable.GetLabel(-535511736))
            return TextDirection.RightToLeft;
        return null;
    }

    /// <summary>
    /// Resolves the base line style from the keyword, then lets a weight adjust it. A negative
    /// weight such as -1 skips the adjustment and returns the base style unchanged. Example: the
    /// Thin keyword with weight 2 yields Medium, while with weight -1 it stays Thin.
    /// </summary>
    internal static LineStyle ParseBorderStyle(string value, int weight)
    {
        LineStyle result = ParseLineStyle(value);
        if (weight > -1)
            return ApplyLineWeight(result, weight);
        return result;
    }

    /// <summary>
    /// Only Thin and the three dash styles react to weight. Thin maps 0 to Hair, 2 to Medium and 3
    /// to Thick, and any other weight, including 1, leaves it Thin. The dash styles promote to
    /// their medium variant only at exactly weight 2, so Dashed with weight 3 stays Dashed.
    /// DoubleLine, SlantDashDot, Dotted and None pass through the default branch.
    /// </summary>
    private static LineStyle ApplyLineWeight(LineStyle style, int weight)
    {
        switch (style)
        {
            case LineStyle.Thin:
                switch (weight)
                {
                    case 0:
                        return LineStyle.Hair;
                    case 2:
                        return LineStyle.Medium;
                    case 3:
                        return LineStyle.Thick;
                    default:
                        return LineStyle.Thin;
                }
            case LineStyle.DashDotDot:
                return weight == 2 ? LineStyle.MediumDashDotDot : LineStyle.DashDotDot;
            case LineStyle.DashDot:
                return weight == 2 ? LineStyle.MediumDashDot : LineStyle.DashDot;
            case LineStyle.Dashed:
                return weight == 2 ? LineStyle.MediumDashed : LineStyle.Dashed;
            default:
                return style;
        }
    }

    /// <summary>
    /// Unknown or null keywords fall to None rather than null, so ParseBorderStyle always produces
    /// a LineStyle. The DoubleLine label is the same id that ParseUnderlineStyleKeyword maps to
    /// Double.
    /// </summary>
    private static LineStyle ParseLineStyle(string value)
    {
        if (value == StringTable.GetLabel(-535036320))
            return LineStyle.Thin;
        if (value == StringTable.GetLabel(-535443453))
            return LineStyle.DashDotDot;
        if (value == StringTable.GetLabel(-535443430))
            return LineStyle.Dashed;
        if (value == StringTable.GetLabel(-535036352))
            return LineStyle.DoubleLine;
        if (value == StringTable.GetLabel(-535036291))
            return LineStyle.SlantDashDot;
        if (value == StringTable.GetLabel(-535443435))
            return LineStyle.DashDot;
        if (value == StringTable.GetLabel(-535443404))
            return LineStyle.Dotted;
        return LineStyle.None;
    }

    /// <summary>
    /// Resolves a color in stages. Null or empty input gives null, and the automatic keyword,
    /// matched case-insensitively, gives an Auto key with zero components. Otherwise a named color
    /// is swapped for its table value, a leading '#' is dropped, and the rest is read as
    /// hexadecimal into an Rgb key.
    /// </summary>
    public static ThresholdKey? ParseColor(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        if (value.Equals(StringTable.GetLabel(-535087714), StringComparison.OrdinalIgnoreCase))
            return new ThresholdKey(ColorKind.Auto, 0, 0.0);
        // A name that is not in the table leaves value exactly as typed, so hex text passes
        // through untouched.
        string namedColor = GetNamedColorValue(value);
        if (!string.IsNullOrEmpty(namedColor))
            value = namedColor;
        if (StringHelper.StartsWith(value, '#'))
            value = value.Substring(1);
        // Only a value of exactly six characters gets the label prepended; other lengths are
        // parsed as they stand. Example: "#80FF0000" loses its '#' and, being eight characters,
        // goes straight to ParseHex as 80FF0000, which as a signed int is -2130771968.
        if (value.Length == 6)
            value = StringTable.GetLabel(-535573738) + value;
        // ParseHex throws on non-hex characters or on too many digits, so bad color text surfaces
        // here as an exception rather than as null.
        return new ThresholdKey(ColorKind.Rgb, ParseHex(value), 0.0);
    }

    /// <summary>
    /// Lowercases with the invariant culture before an ordinal lookup, so only keys stored in
    /// lowercase can ever match. A miss returns null, which ParseColor treats as not being a named
    /// color. Input must be non-null, which ParseColor ensures before calling.
    /// </summary>
    private static string GetNamedColorValue(string value)
    {
        string text = value.ToLowerInvariant();
        string result;
        return namedColors.TryGetValue(text, out result) ? result : null;
    }

    /// <summary>
    /// Entries are kept as a flat array of label ids read two at a time: each even index holds a
    /// name and the odd index after it holds that name's value.
    /// </summary>
    private static Dictionary<string, string> CreateNamedColors()
    {
        int[] labelPairs =
        {
            -535797087, -535166575,
            -535798671, -535166592,
            -535796508, -535166529,
            -535795934, -535166546,
            -535796157, -535166499,
            -535796097, -535166516,
            -535795819, -535166469,
            -535796117, -535166486,
            -535796394, -535166695,
            -535796705, -535166712,
            -535795885, -535166713,
            -535796121, -535166666,
            -535797007, -535166683,
            -535797023, -535166636,
            -535795866, -535166653,
            -535797039, -535166606,
            -535795309, -535166623,
            -535796357, -535166832,
            -535796773, -535166833,
            -535798161, -535166786,
            -535796726, -535166529,
            -535796790, -535166803,
            -535796743, -535166756,
            -535798003, -535166773,
            -535796760, -535166726,
            -535797167, -535166743,
            -535797183, -535166952,
            -535797383, -535166953,
            -535796384, -535166970,
            -535796073, -535166923,
            -535796040, -535166940,
            -535798159, -535166893,
            -535796006, -535166910,
            -535798684, -535166863,
            -535797943, -535166880,
            -535797891, -535166049,
            -535797919, -535166066,
            -535795900, -535166019,
            -535796761, -535166036,
            -535797397, -535165989,
            -535797347, -535166006,
            -535796021, -535165959,
            -535797231, -535165976,
            -535797603, -535165977,
            -535797617, -535166186,
            -535797365, -535166203,
            -535797135, -535166156,
            -535796194, -535166173,
            -535796731, -535166126,
            -535796351, -535166143,
            -535796688, -535166096,
            -535795313, -535166097,
            -535797583, -535166306,
            -535796970, -535166323,
            -535797319, -535166276,
            -535796303, -535166293,
            -535795838, -535166246,
            -535795269, -535166263,
            -535795273, -535166216,
            -535796987, -535166217,
            -535798123, -535166234,
            -535797151, -535166443,
            -535797865, -535166460,
            -535796879, -535166413,
            -535796209, -535166430,
            -535796895, -535166383,
            -535795213, -535166400,
            -535797103, -535166337,
            -535795851, -535166354,
            -535797119, -535165539,
            -535797547, -535165556,
            -535798099, -535165509,
            -535797830, -535165526,
            -535796587, -535165479,
            -535796550, -535165496,
            -535797597, -535165497,
            -535796693, -535165450,
            -535797247, -535165467,
            -535795293, -535165676,
            -535797321, -535166203,
            -535795777, -535165693,
            -535795426, -535165646,
            -535795972, -535165663,
            -535797843, -535165616,
            -535797808, -535165617,
            -535796561, -535165570,
            -535797705, -535165587,
            -535798227, -535165796,
            -535797667, -535165813,
            -535797693, -535165766,
            -535797821, -535165783,
            -535796319, -535165736,
            -535796271, -535165737,
            -535796940, -535165754,
            -535797503, -535165707,
            -535796698, -535165724,
            -535797339, -535165933,
            -535795233, -535165950,
            -535796255, -535165903,
            -535795796, -535165920,
            -535796335, -535165857,
            -535795754, -535165874,
            -535797967, -535165827,
            -535797199, -535165844,
            -535798087, -535165029,
            -535798063, -535165046,
            -535796055, -535164999,
            -535797055, -535165016,
            -535796655, -535165017,
            -535796660, -535164970,
            -535796665, -535164987,
            -535795987, -535164940,
            -535795773, -535164957,
            -535795451, -535165166,
            -535796463, -535165183,
            -535796479, -535165136,
            -535797561, -535165137,
            -535795728, -535165090,
            -535796176, -535165107,
            -535796957, -535165060,
            -535796910, -535165077,
            -535795751, -535165286,
            -535795731, -535165303,
            -535797293, -535165256,
            -535796287, -535165257,
            -535796239, -535165274,
            -535796622, -535165227,
            -535797527, -535165244,
            -535797215, -535165197,
            -535795393, -535165214,
            -535796627, -535165423,
            -535797311, -535165440,
            -535795942, -535165377,
            -535797417, -535165394,
            -535796431, -535165346,
            -535795945, -535165363,
            -535795253, -535165316,
            -535795257, -535165333,
            -535796191, -535164518,
            -535795964, -535164535,
            -535797467, -535164488
        };

        // Capacity is half the array length because each entry takes two ids. The comparer is
        // ordinal, matching the already-lowercased lookup key.
        Dictionary<string, string> colors = new Dictionary<string, string>(labelPairs.Length / 2, StringComparer.Ordinal);
        // Assigning through the indexer rather than calling Add means a repeated name overwrites
        // the earlier value instead of throwing. Values may repeat, as some ids here do, since
        // only keys must be unique.
        for (int i = 0; i < labelPairs.Length; i += 2)
            colors[StringTable.GetLabel(labelPairs[i])] = StringTable.GetLabel(labelPairs[i + 1]);
        return colors;
    }

    /// <summary>
    /// Unlike ParseUnderlineStyleKeyword, unmatched input here falls back to Single, so the
    /// nullable return is never actually null.
    /// </summary>
    internal static UnderlineStyle? ParseUnderlineStyle(string value)
    {
        if (value == StringTable.GetLabel(-535164489))
            return UnderlineStyle.Single;
        if (value == StringTable.GetLabel(-535164461))
            return UnderlineStyle.Double;
        if (value == StringTable.GetLabel(-535164417))
            return UnderlineStyle.SingleAccounting;
        if (value == StringTable.GetLabel(-535164650))
            return UnderlineStyle.DoubleAccounting;
        return UnderlineStyle.Single;
    }

    /// <summary>
    /// First checks five whole-string matches, each of which returns a fixed replacement label.
    /// Otherwise it repeatedly trims leading prefixes and then trailing suffixes. Each loop removes
    /// a fixed number of characters per pass (5, 7 or 8 from the front, 2 from the end), and keeps
    /// going while its label still matches, so stacked copies are all removed.
    /// </summary>
    internal static string StripFormulaPrefix(string text)
    {
        if (text == StringTable.GetLabel(-535164627))
            return StringTable.GetLabel(-535164773);
        if (text == StringTable.GetLabel(-535164580))
            return StringTable.GetLabel(-535164712);
        if (text == StringTable.GetLabel(-535164608))
            return StringTable.GetLabel(-535164921);
        if (text == StringTable.GetLabel(-535164547))
            return StringTable.GetLabel(-535164852);
        if (text == StringTable.GetLabel(-535164562))
            return StringTable.GetLabel(-535164010);

        // Because the loops run in sequence, a prefix of an earlier kind that appears only after a
        // later kind has been trimmed is left in place.
        while (text.StartsWith(StringTable.GetLabel(-535163942), StringComparison.Ordinal))
            text = text.Substring(5);
        while (text.StartsWith(StringTable.GetLabel(-535163946), StringComparison.Ordinal))
            text = text.Substring(7);
        while (text.StartsWith(StringTable.GetLabel(-535163964), StringComparison.Ordinal) || text.StartsWith(StringTable.GetLabel(-535163917), StringComparison.Ordinal))
            text = text.Substring(8);
        // The trailing trim runs last and drops two characters for each time the suffix label
        // still ends the text.
        while (text.EndsWith(StringTable.GetLabel(-535817242), StringComparison.Ordinal))
            text = text.Substring(0, text.Length - 2);
        return text;
    }

    /// <summary>
    /// Maps format keywords to built-in number format ids. Two keywords share id 0 and two share id
    /// 15, and unmatched text returns null.
    /// </summary>
    internal static int? ParseBuiltinFormatId(string value)
    {
        if (value == StringTable.GetLabel(-535630928) || value == StringTable.GetLabel(-535164144))
            return 0;
        if (value == StringTable.GetLabel(-535164274))
            return 2;
        if (value == StringTable.GetLabel(-535389954))
            return 4;
        if (value == StringTable.GetLabel(-535163934))
            return 10;
        if (value == StringTable.GetLabel(-535389338))
            return 11;
        if (value == StringTable.GetLabel(-535164052))
            return 14;
        if (value == StringTable.GetLabel(-535164120) || value == StringTable.GetLabel(-535164088))
            return 15;
        if (value == StringTable.GetLabel(-535164038))
            return 18;
        if (value == StringTable.GetLabel(-535164072))
            return 19;
        if (value == StringTable.GetLabel(-535164259))
            return 20;
        if (value == StringTable.GetLabel(-535164155))
            return 22;
        return null;
    }

    /// <summary>
    /// The None label is shared with Normal in ParseScriptPosition, and the Double label with
    /// DoubleLine in ParseLineStyle. Unmatched text returns null here, unlike ParseUnderlineStyle.
    /// </summary>
    public static UnderlineStyle? ParseUnderlineStyleKeyword(string value)
    {
        if (value == StringTable.GetLabel(-535806119))
            return UnderlineStyle.None;
        if (value == StringTable.GetLabel(-535036352))
            return UnderlineStyle.Double;
        if (value == StringTable.GetLabel(-535164230))
            return UnderlineStyle.SingleAccounting;
        if (value == StringTable.GetLabel(-535164255))
            return UnderlineStyle.DoubleAccounting;
        if (value == StringTable.GetLabel(-535074329))
            return UnderlineStyle.Single;
        return null;
    }

    /// <summary>
    /// Returns null for unknown text, so an absent position stays distinguishable from Normal.
    /// </summary>
    public static ScriptPosition? ParseScriptPosition(string value)
    {
        if (value == StringTable.GetLabel(-535164216))
            return ScriptPosition.Subscript;
        if (value == StringTable.GetLabel(-535164168))
            return ScriptPosition.Superscript;
        if (value == StringTable.GetLabel(-535806119))
            return ScriptPosition.Normal;
        return null;
    }

    /// <summary>
    /// Eighteen keywords map to patterns. Anything else, including null, gives None, so callers
    /// cannot tell an unknown keyword from no fill.
    /// </summary>
    public static FillPatternStyle ParseFillPattern(string value)
    {
        if (value == StringTable.GetLabel(-535758781))
            return FillPatternStyle.Solid;
        if (value == StringTable.GetLabel(-535164182))
            return FillPatternStyle.Gray50;
        if (value == StringTable.GetLabel(-535164185))
            return FillPatternStyle.Gray75;
        if (value == StringTable.GetLabel(-535164396))
            return FillPatternStyle.Gray25;
        if (value == StringTable.GetLabel(-535164415))
            return FillPatternStyle.Gray12;
        if (value == StringTable.GetLabel(-535164353))
            return FillPatternStyle.Gray6;
        if (value == StringTable.GetLabel(-535164370))
            return FillPatternStyle.HorizontalStripe;
        if (value == StringTable.GetLabel(-535164321))
            return FillPatternStyle.VerticalStripe;
        if (value == StringTable.GetLabel(-535164303))
            return FillPatternStyle.ReverseDiagonalStripe;
        if (value == StringTable.GetLabel(-535164352))
            return FillPatternStyle.DiagonalStripe;
        if (value == StringTable.GetLabel(-535163495))
            return FillPatternStyle.DiagonalCrosshatch;
        if (value == StringTable.GetLabel(-535163511))
            return FillPatternStyle.ThickDiagonalCrosshatch;
        if (value == StringTable.GetLabel(-535163458))
            return FillPatternStyle.ThinHorizontalStripe;
        if (value == StringTable.GetLabel(-535163485))
            return FillPatternStyle.ThinVerticalStripe;
        if (value == StringTable.GetLabel(-535163395))
            return FillPatternStyle.ThinReverseDiagonalStripe;
        if (value == StringTable.GetLabel(-535163448))
            return FillPatternStyle.ThinDiagonalStripe;
        if (value == StringTable.GetLabel(-535163623))
            return FillPatternStyle.ThinHorizontalCrosshatch;
        if (value == StringTable.GetLabel(-535163635))
            return FillPatternStyle.ThinDiagonalCrosshatch;
        return FillPatternStyle.None;
    }

    /// <summary>
    /// Parses with HexNumber and the invariant culture, so a "0x" prefix or a sign is not accepted.
    /// Up to eight digits fit in an int, with a set high bit giving a negative value, and more
    /// digits throw OverflowException.
    /// </summary>
    private static int ParseHex(string value)
    {
        return int.Parse(value, NumberStyles.HexNumber, (IFormatProvider)CultureInfo.InvariantCulture);
    }
}
