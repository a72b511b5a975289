/*
 * Converts GemBox.Document enum values, colors, lengths and typed property values to and from
 * strings, taking every literal string from ResourceStrings.GetString by numeric key. Most Parse
 * methods run a switch whose arms compare the input with resource strings in order and fall back
 * to a default, a null or a NotSupportedException when nothing matches. The paired Format methods
 * map back, often with the same key, so a formatted value parses back to itself. Colors, typed
 * values and lengths go through lookup tables built once in static field initializers, which run
 * in declaration order, so each derived table is built after the table it reads. The only shared
 * state is those read-only static tables; no method changes them, and no call order is needed
 * beyond the runtime's own static initialization on first use.
 */
using System;
using System.Linq;

/// <summary>
/// Every member is static and the only state is the static tables below, so methods can be called
/// in any order without setup.
/// </summary>
internal static class DocumentEnumMapper
{
    /// <summary>
    /// Maps each named GemBox color to its resource-string name. The indexer-style initializer
    /// assigns rather than adds, so if two keys compared equal the later entry would silently
    /// replace the earlier one instead of throwing. Color.cjob and Color.Empty are included, so
    /// FormatNamedColor can name them too. The cjob entry's resource key is the same one
    /// FormatColor, FormatLineSpacingRule, FormatTableWidthUnit and FormatTableRowHeightRule write
    /// for their fallback or Auto cases.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<GemBox.Document.Color, string> namedColors = new System.Collections.Generic.Dictionary<GemBox.Document.Color, string>
    {
        [GemBox.Document.Color.cjob] = ResourceStrings.GetString(-1865215395),
        [GemBox.Document.Color.Black] = ResourceStrings.GetString(-1865293641),
        [GemBox.Document.Color.Blue] = ResourceStrings.GetString(-1865293277),
        [GemBox.Document.Color.Cyan] = ResourceStrings.GetString(-1865293272),
        [GemBox.Document.Color.DarkBlue] = ResourceStrings.GetString(-1865016520),
        [GemBox.Document.Color.DarkCyan] = ResourceStrings.GetString(-1865016535),
        [GemBox.Document.Color.DarkGray] = ResourceStrings.GetString(-1865016550),
        [GemBox.Document.Color.DarkGreen] = ResourceStrings.GetString(-1865016565),
        [GemBox.Document.Color.DarkMagenta] = ResourceStrings.GetString(-1865016453),
        [GemBox.Document.Color.DarkRed] = ResourceStrings.GetString(-1865016471),
        [GemBox.Document.Color.DarkYellow] = ResourceStrings.GetString(-1865016485),
        [GemBox.Document.Color.Green] = ResourceStrings.GetString(-1865293677),
        [GemBox.Document.Color.LightGray] = ResourceStrings.GetString(-1865016502),
        [GemBox.Document.Color.Magenta] = ResourceStrings.GetString(-1865291525),
        [GemBox.Document.Color.Empty] = ResourceStrings.GetString(-1865193199),
        [GemBox.Document.Color.Red] = ResourceStrings.GetString(-1865292003),
        [GemBox.Document.Color.White] = ResourceStrings.GetString(-1865293605),
        [GemBox.Document.Color.Yellow] = ResourceStrings.GetString(-1865293538),
    };
    
    /// <summary>
    /// Reverse of namedColors, built by ToDictionary over the name strings. It needs namedColors to
    /// be initialized first, which holds because static field initializers run in textual order;
    /// declared above namedColors, it would hand ToDictionary a null source. ToDictionary throws on
    /// a duplicate key, so two colors sharing one name would make the class fail its type
    /// initialization with a TypeInitializationException on first use.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, GemBox.Document.Color> colorsByName = namedColors.ToDictionary(static pair => pair.Value, static pair => pair.Key);
    
    /// <summary>
    /// Registry of typed property values, each entry holding a lookup name, the exact CLR type, a
    /// formatter giving a type label, a parser and a serializer. Bool is serialized as lowercased
    /// ToString, so true becomes "true". DateTime is parsed with three exact patterns under
    /// AssumeUniversal, so text without a zone is read as UTC, and it is written after
    /// ToUniversalTime using only the first pattern. The int formatter picks its label by sign and
    /// for negative values returns the same resource string as the double formatter. Numbers use
    /// the invariant culture, so 1.5 is never written as 1,5.
    /// </summary>
    private static readonly System.Collections.Generic.IList<DocumentEnumMapper.ValueDescriptor> valueDescriptors =
    [
        new DocumentEnumMapper.ValueDescriptor(ResourceStrings.GetString(-1865214443), typeof(bool), static value => ResourceStrings.GetString(-1865014113), static text => bio.acph(text), static value => value.ToString().ToLowerInvariant()),
        new DocumentEnumMapper.ValueDescriptor(ResourceStrings.GetString(-1865214438), typeof(System.DateTime), static value => ResourceStrings.GetString(-1865014143), static text => System.DateTime.ParseExact(text, [ ResourceStrings.GetString(-1865338715), ResourceStrings.GetString(-1865014017), ResourceStrings.GetString(-1865332688) ], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal), static value => ((System.DateTime)value).ToUniversalTime().ToString(ResourceStrings.GetString(-1865338715), System.Globalization.CultureInfo.InvariantCulture)),
        new DocumentEnumMapper.ValueDescriptor(ResourceStrings.GetString(-1865214412), typeof(string), static value => ResourceStrings.GetString(-1865014064), static text => text, static value => value.ToString()),
        new DocumentEnumMapper.ValueDescriptor(ResourceStrings.GetString(-1865214425), typeof(int), static value => (int)value < 0 ? ResourceStrings.GetString(-1865014080) : ResourceStrings.GetString(-1865016524), static text => int.Parse(text, System.Globalization.CultureInfo.InvariantCulture), static value => ((int)value).ToString(System.Globalization.CultureInfo.InvariantCulture)),
        new DocumentEnumMapper.ValueDescriptor(ResourceStrings.GetString(-1865214418), typeof(double), static value => ResourceStrings.GetString(-1865014080), static text => double.Parse(text, System.Globalization.CultureInfo.InvariantCulture), static value => ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture)),
    ];
    
    /// <summary>
    /// Lookup by descriptor name for ParseValueByName. It must follow valueDescriptors because
    /// initializers run in textual order, and ToDictionary throws if two descriptors share a name,
    /// which would surface as a TypeInitializationException.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, DocumentEnumMapper.ValueDescriptor> descriptorsByName = valueDescriptors.ToDictionary(static descriptor => descriptor.GetName());
    
    /// <summary>
    /// Lookup by exact runtime type for SerializeValue. Keys are compared by Type equality, so a
    /// boxed long or float finds no entry even though int and double are present.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<System.Type, DocumentEnumMapper.ValueDescriptor> descriptorsByType = valueDescriptors.ToDictionary(static descriptor => descriptor.GetValueType());
    
    /// <summary>
    /// Arms are tried top to bottom and the first match wins: ten different strings all mean
    /// Justify, two mean Center and three mean Right. Anything else, null or an empty string
    /// included, falls through to Left, so this method never throws.
    /// </summary>
    public static GemBox.Document.HorizontalAlignment ParseHorizontalAlignment(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865016424) || value == ResourceStrings.GetString(-1865016330) || value == ResourceStrings.GetString(-1865016350) || value == ResourceStrings.GetString(-1865016355) || value == ResourceStrings.GetString(-1865016369) || value == ResourceStrings.GetString(-1865016390) || value == ResourceStrings.GetString(-1865016407) || value == ResourceStrings.GetString(-1865009451) || value == ResourceStrings.GetString(-1865272356) || value == ResourceStrings.GetString(-1865262275) => GemBox.Document.HorizontalAlignment.Justify,
            _ when value == ResourceStrings.GetString(-1865404513) || value == ResourceStrings.GetString(-1865006275) => GemBox.Document.HorizontalAlignment.Center,
            _ when value == ResourceStrings.GetString(-1865406365) || value == ResourceStrings.GetString(-1865225269) || value == ResourceStrings.GetString(-1865398335) => GemBox.Document.HorizontalAlignment.Right,
            _ => GemBox.Document.HorizontalAlignment.Left,
        };
    
    /// <summary>
    /// Justify, Center and Right are each written with one of the spellings
    /// ParseHorizontalAlignment accepts for them, so they round-trip. Left and unknown values get a
    /// string the parser does not list, which still reads back as Left through its fallback arm.
    /// </summary>
    public static string FormatHorizontalAlignment(GemBox.Document.HorizontalAlignment value) =>
        value switch
        {
            GemBox.Document.HorizontalAlignment.Justify => ResourceStrings.GetString(-1865009451),
            GemBox.Document.HorizontalAlignment.Center => ResourceStrings.GetString(-1865404513),
            GemBox.Document.HorizontalAlignment.Right => ResourceStrings.GetString(-1865406365),
            _ => ResourceStrings.GetString(-1865406415),
        };
    
    /// <summary>
    /// Converts a zero-based integer level to OutlineLevel by adding one as an enum, with 9
    /// reserved for BodyText. For example 0 becomes (OutlineLevel)1 and 8 becomes (OutlineLevel)9.
    /// No range check is made, so -1 gives (OutlineLevel)0 and 20 gives (OutlineLevel)21.
    /// </summary>
    public static GemBox.Document.OutlineLevel IntToOutlineLevel(int value) =>
        value == 9 ? GemBox.Document.OutlineLevel.BodyText : (GemBox.Document.OutlineLevel)value + 1;
    
    /// <summary>
    /// Inverse of IntToOutlineLevel: BodyText maps to 9 and every other level to its underlying
    /// value minus one, so (OutlineLevel)1 gives 0. The two methods undo each other for any input
    /// whose shifted value does not coincide with BodyText's underlying value.
    /// </summary>
    public static int OutlineLevelToInt(GemBox.Document.OutlineLevel value) =>
        value == GemBox.Document.OutlineLevel.BodyText ? 9 : (int)value - 1;
    
    /// <summary>
    /// Only two strings are recognized; every other input, null included, yields Multiple, which is
    /// why FormatLineSpacingRule can write Multiple with a string this parser does not list.
    /// </summary>
    public static GemBox.Document.LineSpacingRule ParseLineSpacingRule(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865406232) => GemBox.Document.LineSpacingRule.AtLeast,
            _ when value == ResourceStrings.GetString(-1865406236) => GemBox.Document.LineSpacingRule.Exactly,
            _ => GemBox.Document.LineSpacingRule.Multiple,
        };
    
    /// <summary>
    /// AtLeast and Exactly reuse the exact strings ParseLineSpacingRule compares. Multiple and any
    /// unknown value are written with the resource string that namedColors holds for Color.cjob,
    /// which the parser reads back as Multiple through its fallback.
    /// </summary>
    public static string FormatLineSpacingRule(GemBox.Document.LineSpacingRule value) =>
        value switch
        {
            GemBox.Document.LineSpacingRule.AtLeast => ResourceStrings.GetString(-1865406232),
            GemBox.Document.LineSpacingRule.Exactly => ResourceStrings.GetString(-1865406236),
            _ => ResourceStrings.GetString(-1865215395),
        };
    
    /// <summary>
    /// Maps a side name to a single MultipleBorderTypes value and never combines several. Left and
    /// Right each accept two spellings, the same pairs ParseSingleBorderType and
    /// ParseHorizontalPositionType accept. Unknown input returns None instead of throwing.
    /// </summary>
    public static GemBox.Document.MultipleBorderTypes ParseMultipleBorderTypes(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865406271) => GemBox.Document.MultipleBorderTypes.Top,
            _ when value == ResourceStrings.GetString(-1865406415) || value == ResourceStrings.GetString(-1865156056) => GemBox.Document.MultipleBorderTypes.Left,
            _ when value == ResourceStrings.GetString(-1865404617) => GemBox.Document.MultipleBorderTypes.Bottom,
            _ when value == ResourceStrings.GetString(-1865406365) || value == ResourceStrings.GetString(-1865398335) => GemBox.Document.MultipleBorderTypes.Right,
            _ when value == ResourceStrings.GetString(-1865408816) => GemBox.Document.MultipleBorderTypes.InsideHorizontal,
            _ when value == ResourceStrings.GetString(-1865408830) => GemBox.Document.MultipleBorderTypes.InsideVertical,
            _ when value == ResourceStrings.GetString(-1865408765) => GemBox.Document.MultipleBorderTypes.DiagonalDown,
            _ when value == ResourceStrings.GetString(-1865408649) => GemBox.Document.MultipleBorderTypes.DiagonalUp,
            _ => GemBox.Document.MultipleBorderTypes.None,
        };
    
    /// <summary>
    /// Returns null for unknown input, so the caller can tell no match from a real side.
    /// InsideHorizontal and InsideVertical each accept one spelling that ParseMultipleBorderTypes
    /// does not; the extra InsideVertical spelling is the same string ParseTabStopAlignment reads
    /// as Bar.
    /// </summary>
    public static GemBox.Document.SingleBorderType? ParseSingleBorderType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865406271) => GemBox.Document.SingleBorderType.Top,
            _ when value == ResourceStrings.GetString(-1865406415) || value == ResourceStrings.GetString(-1865156056) => GemBox.Document.SingleBorderType.Left,
            _ when value == ResourceStrings.GetString(-1865404617) => GemBox.Document.SingleBorderType.Bottom,
            _ when value == ResourceStrings.GetString(-1865398335) || value == ResourceStrings.GetString(-1865406365) => GemBox.Document.SingleBorderType.Right,
            _ when value == ResourceStrings.GetString(-1865404614) || value == ResourceStrings.GetString(-1865408816) => GemBox.Document.SingleBorderType.InsideHorizontal,
            _ when value == ResourceStrings.GetString(-1865264005) || value == ResourceStrings.GetString(-1865408830) => GemBox.Document.SingleBorderType.InsideVertical,
            _ when value == ResourceStrings.GetString(-1865408765) => GemBox.Document.SingleBorderType.DiagonalDown,
            _ when value == ResourceStrings.GetString(-1865408649) => GemBox.Document.SingleBorderType.DiagonalUp,
            _ => null,
        };
    
    /// <summary>
    /// Writes a border side with its own set of resource strings, separate from the ones
    /// ParseSingleBorderType and ParseMultipleBorderTypes compare. The alternate flag changes the
    /// output only for InsideHorizontal and InsideVertical; the other six sides ignore it. A value
    /// outside the eight named cases throws a NotSupportedException whose message carries the type
    /// name and the value.
    /// </summary>
    public static string FormatSingleBorderType(GemBox.Document.SingleBorderType value, bool alternate) =>
        value switch
        {
            GemBox.Document.SingleBorderType.Top => ResourceStrings.GetString(-1865016784),
            GemBox.Document.SingleBorderType.Left => ResourceStrings.GetString(-1865016796),
            GemBox.Document.SingleBorderType.Bottom => ResourceStrings.GetString(-1865016809),
            GemBox.Document.SingleBorderType.Right => ResourceStrings.GetString(-1865016808),
            GemBox.Document.SingleBorderType.InsideHorizontal => alternate ? ResourceStrings.GetString(-1865016710) : ResourceStrings.GetString(-1865016822),
            GemBox.Document.SingleBorderType.InsideVertical => alternate ? ResourceStrings.GetString(-1865016742) : ResourceStrings.GetString(-1865016726),
            GemBox.Document.SingleBorderType.DiagonalDown => ResourceStrings.GetString(-1865016754),
            GemBox.Document.SingleBorderType.DiagonalUp => ResourceStrings.GetString(-1865016656),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865016670), value.ToString()),
        };
    
    /// <summary>
    /// Parses a border style and reports through recognized whether the text matched a listed
    /// string. Unknown text returns Single with recognized false, while the explicit Single string
    /// returns Single with recognized true, so callers must check the flag rather than the result
    /// to detect unknown input.
    /// </summary>
    public static GemBox.Document.BorderStyle ParseBorderStyle(string value, bool allowAuto, out bool recognized)
    {
        // Set before the switch because an out parameter must be definitely assigned on every
        // path; only the fallback arm overwrites it.
        recognized = true;
        // The second arm returns the sentinel (BorderStyle)(-1) when allowAuto is true and None
        // otherwise; FormatBorderStyle maps that sentinel back to the same string, so it survives
        // a round trip only when the caller passes allowAuto. Dotted accepts six spellings and
        // Dashed four; every other style accepts one.
        return value switch
        {
            _ when value == ResourceStrings.GetString(-1865404536) => GemBox.Document.BorderStyle.None,
            _ when value == ResourceStrings.GetString(-1865193199) => allowAuto ? (GemBox.Document.BorderStyle)(-1) : GemBox.Document.BorderStyle.None,
            _ when value == ResourceStrings.GetString(-1865404480) => GemBox.Document.BorderStyle.Double,
            _ when value == ResourceStrings.GetString(-1865405125) => GemBox.Document.BorderStyle.ThickThinLargeGap,
            _ when value == ResourceStrings.GetString(-1865404791) => GemBox.Document.BorderStyle.ThickThinMediumGap,
            _ when value == ResourceStrings.GetString(-1865404858) => GemBox.Document.BorderStyle.ThickThinSmallGap,
            _ when value == ResourceStrings.GetString(-1865404733) => GemBox.Document.BorderStyle.ThinThickLargeGap,
            _ when value == ResourceStrings.GetString(-1865404782) => GemBox.Document.BorderStyle.ThinThickMediumGap,
            _ when value == ResourceStrings.GetString(-1865404818) => GemBox.Document.BorderStyle.ThinThickSmallGap,
            _ when value == ResourceStrings.GetString(-1865405165) => GemBox.Document.BorderStyle.ThinThickThinLargeGap,
            _ when value == ResourceStrings.GetString(-1865404704) => GemBox.Document.BorderStyle.ThinThickThinMediumGap,
            _ when value == ResourceStrings.GetString(-1865404738) => GemBox.Document.BorderStyle.ThinThickThinSmallGap,
            _ when value == ResourceStrings.GetString(-1865404805) => GemBox.Document.BorderStyle.Triple,
            _ when value == ResourceStrings.GetString(-1865404892) || value == ResourceStrings.GetString(-1865016677) || value == ResourceStrings.GetString(-1865016589) || value == ResourceStrings.GetString(-1865016638) || value == ResourceStrings.GetString(-1865017027) || value == ResourceStrings.GetString(-1865017048) => GemBox.Document.BorderStyle.Dotted,
            _ when value == ResourceStrings.GetString(-1865404905) || value == ResourceStrings.GetString(-1865016597) || value == ResourceStrings.GetString(-1865017087) || value == ResourceStrings.GetString(-1865016966) => GemBox.Document.BorderStyle.Dashed,
            _ when value == ResourceStrings.GetString(-1865405077) => GemBox.Document.BorderStyle.DashSmallGap,
            _ when value == ResourceStrings.GetString(-1865405096) => GemBox.Document.BorderStyle.DashDotStroked,
            _ when value == ResourceStrings.GetString(-1865404902) => GemBox.Document.BorderStyle.DotDash,
            _ when value == ResourceStrings.GetString(-1865404916) => GemBox.Document.BorderStyle.DotDotDash,
            _ when value == ResourceStrings.GetString(-1865405065) => GemBox.Document.BorderStyle.Wave,
            _ when value == ResourceStrings.GetString(-1865405060) => GemBox.Document.BorderStyle.DoubleWave,
            _ when value == ResourceStrings.GetString(-1865405028) => GemBox.Document.BorderStyle.Outset,
            _ when value == ResourceStrings.GetString(-1865405041) => GemBox.Document.BorderStyle.Inset,
            _ when value == ResourceStrings.GetString(-1865405005) => GemBox.Document.BorderStyle.Emboss3D,
            _ when value == ResourceStrings.GetString(-1865405024) => GemBox.Document.BorderStyle.Engrave3D,
            _ when value == ResourceStrings.GetString(-1865404439) => GemBox.Document.BorderStyle.Single,
            _ => change(out recognized),
        };

        // Local helper for the last arm, letting a switch expression, which cannot hold
        // statements, both clear the flag and yield a value.
        GemBox.Document.BorderStyle change(out bool isRecognized)
        {
            // Writes through to the caller's recognized parameter, because the fallback arm passes
            // it by out.
            isRecognized = false;
            return GemBox.Document.BorderStyle.Single;
        }
    }

    /// <summary>
    /// Each listed style is written with the first spelling ParseBorderStyle accepts for it, so all
    /// of them round-trip. The (BorderStyle)(-1) sentinel gets the string ParseBorderStyle turns
    /// back into the sentinel when allowAuto is true. Single has no arm of its own: it and any
    /// unknown value reach the last arm, whose string ParseBorderStyle reads as Single with
    /// recognized true.
    /// </summary>
    public static string FormatBorderStyle(GemBox.Document.BorderStyle value) =>
        value switch
        {
            GemBox.Document.BorderStyle.Dashed => ResourceStrings.GetString(-1865404905),
            GemBox.Document.BorderStyle.DashSmallGap => ResourceStrings.GetString(-1865405077),
            GemBox.Document.BorderStyle.DashDotStroked => ResourceStrings.GetString(-1865405096),
            GemBox.Document.BorderStyle.DotDash => ResourceStrings.GetString(-1865404902),
            GemBox.Document.BorderStyle.DotDotDash => ResourceStrings.GetString(-1865404916),
            GemBox.Document.BorderStyle.Dotted => ResourceStrings.GetString(-1865404892),
            GemBox.Document.BorderStyle.Double => ResourceStrings.GetString(-1865404480),
            GemBox.Document.BorderStyle.DoubleWave => ResourceStrings.GetString(-1865405060),
            GemBox.Document.BorderStyle.None => ResourceStrings.GetString(-1865404536),
            (GemBox.Document.BorderStyle)(-1) => ResourceStrings.GetString(-1865193199),
            GemBox.Document.BorderStyle.Triple => ResourceStrings.GetString(-1865404805),
            GemBox.Document.BorderStyle.Wave => ResourceStrings.GetString(-1865405065),
            GemBox.Document.BorderStyle.Outset => ResourceStrings.GetString(-1865405028),
            GemBox.Document.BorderStyle.Inset => ResourceStrings.GetString(-1865405041),
            GemBox.Document.BorderStyle.ThickThinLargeGap => ResourceStrings.GetString(-1865405125),
            GemBox.Document.BorderStyle.ThickThinMediumGap => ResourceStrings.GetString(-1865404791),
            GemBox.Document.BorderStyle.ThickThinSmallGap => ResourceStrings.GetString(-1865404858),
            GemBox.Document.BorderStyle.ThinThickLargeGap => ResourceStrings.GetString(-1865404733),
            GemBox.Document.BorderStyle.ThinThickMediumGap => ResourceStrings.GetString(-1865404782),
            GemBox.Document.BorderStyle.ThinThickSmallGap => ResourceStrings.GetString(-1865404818),
            GemBox.Document.BorderStyle.ThinThickThinLargeGap => ResourceStrings.GetString(-1865405165),
            GemBox.Document.BorderStyle.ThinThickThinMediumGap => ResourceStrings.GetString(-1865404704),
            GemBox.Document.BorderStyle.ThinThickThinSmallGap => ResourceStrings.GetString(-1865404738),
            GemBox.Document.BorderStyle.Emboss3D => ResourceStrings.GetString(-1865405005),
            GemBox.Document.BorderStyle.Engrave3D => ResourceStrings.GetString(-1865405024),
            _ => ResourceStrings.GetString(-1865404439),
        };
    
    /// <summary>
    /// Parses a color from hex text or a name. The input is uppercased and leading '#' characters
    /// are removed, so "#ff8000" and "FF8000" are treated alike. Null gives Color.Empty, and so
    /// does a name that ParseShortOrNamedColor cannot find; non-hex digits in a six-character value
    /// throw FormatException from byte.Parse.
    /// </summary>
    public static GemBox.Document.Color ParseColor(string value, bool allowAuto)
    {
        // The null-conditional keeps a null input null instead of throwing, so the null check
        // below still sees it.
        value = value?.ToUpperInvariant().TrimStart('#');
        // A match on this one keyword returns Color.cjob when allowAuto is true and Color.Empty
        // when it is false; the comparison is against the uppercased, '#'-trimmed text.
        if (value == ResourceStrings.GetString(-1865017005))
            return allowAuto ? GemBox.Document.Color.cjob : GemBox.Document.Color.Empty;

        // Null here means no color text was given at all.
        if (value == null)
            return GemBox.Document.Color.Empty;

        // Every six-character value is taken as RRGGBB hex, whatever its letters. For "FF8000" the
        // pairs at 0, 2 and 4 give R 255, G 128, B 0.
        if (value.Length == 6)
            return new GemBox.Document.Color(ParseHexByte(value, 0), ParseHexByte(value, 2), ParseHexByte(value, 4));

        // Hex followed by extra text, three-digit shorthand and color names all go through this
        // second stage.
        return ParseShortOrNamedColor(value);
    }
    
    /// <summary>
    /// Second stage of ParseColor; it expects text that is already uppercased, '#'-stripped and not
    /// exactly six characters long.
    /// </summary>
    private static GemBox.Document.Color ParseShortOrNamedColor(string value)
    {
        // A six-digit value followed by whitespace and more text, as in "00FF00 extra", keeps only
        // its first six characters; the whitespace test at index 6 is what sets this apart from a
        // long name.
        if (value.Length > 6 && char.IsWhiteSpace(value[6]))
        {
            value = value.Substring(0, 6);
            return new GemBox.Document.Color(ParseHexByte(value, 0), ParseHexByte(value, 2), ParseHexByte(value, 4));
        }

        // Three-digit shorthand, alone or followed by whitespace, with all three characters hex
        // digits; anything else falls through to the name lookup. Because && binds tighter than
        // ||, the length test reads as length 3, or longer than 3 with whitespace at index 3.
        if ((value.Length == 3 || value.Length > 3 && char.IsWhiteSpace(value[3])) &&
            Uri.IsHexDigit(value[0]) && Uri.IsHexDigit(value[1]) && Uri.IsHexDigit(value[2]))
        {
            // Each shorthand digit is doubled before parsing, so "F80" becomes FF, 88 and 00, that
            // is R 255, G 136, B 0.
            return new GemBox.Document.Color(
                byte.Parse(new string(value[0], 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture),
                byte.Parse(new string(value[1], 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture),
                byte.Parse(new string(value[2], 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
        }

        // Name lookup in ColorNames.chse with the uppercased text; a hit supplies an int for the
        // Color(int) constructor, and a miss returns Color.Empty rather than throwing.
        return !ColorNames.chse.TryGetValue(value, out int argb) ? GemBox.Document.Color.Empty : new GemBox.Document.Color(argb);
    }

    /// <summary>
    /// Shorthand that always lets empty and cjob colors be written with their single special
    /// string.
    /// </summary>
    public static string FormatColor(GemBox.Document.Color color) =>
        FormatColor(color, true);

    /// <summary>
    /// With allowAuto, a color for which cjof() is true or which IsEmpty is written as the string
    /// namedColors holds for Color.cjob. Otherwise R, G and B are passed as arguments 0, 1 and 2 of
    /// a resource format string under the invariant culture, so with allowAuto false even an empty
    /// color is written from its channel values.
    /// </summary>
    public static string FormatColor(GemBox.Document.Color color, bool allowAuto) =>
        allowAuto && (color.cjof() || color.IsEmpty)
            ? ResourceStrings.GetString(-1865215395)
            : string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865215386), color.R, color.G, color.B);

    /// <summary>
    /// Parses the two characters at index as one hex byte; with "FF8000" and index 2 it reads "80",
    /// which is 128. It throws ArgumentOutOfRangeException if fewer than two characters remain and
    /// FormatException on non-hex digits.
    /// </summary>
    private static byte ParseHexByte(string hex, int index) =>
        byte.Parse(hex.Substring(index, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
    
    /// <summary>
    /// Returns null for unknown text, so the caller can tell no match from a real style. Single,
    /// Dotted, DotDash, DotDotDash and Wave accept two spellings each and Dashed four; several
    /// reuse the strings ParseBorderStyle matches for the style of the same name. The None string
    /// is the one ParseBorderStyle, ParseCalendarType and ParseTextWrappingStyle also match.
    /// </summary>
    public static GemBox.Document.UnderlineType? ParseUnderlineType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865017000) => GemBox.Document.UnderlineType.UnderlineNonSpaceCharactersOnly,
            _ when value == ResourceStrings.GetString(-1865404452) || value == ResourceStrings.GetString(-1865404439) => GemBox.Document.UnderlineType.Single,
            _ when value == ResourceStrings.GetString(-1865404480) => GemBox.Document.UnderlineType.Double,
            _ when value == ResourceStrings.GetString(-1865404892) || value == ResourceStrings.GetString(-1865017012) => GemBox.Document.UnderlineType.Dotted,
            _ when value == ResourceStrings.GetString(-1865016902) || value == ResourceStrings.GetString(-1864960751) || value == ResourceStrings.GetString(-1865016920) || value == ResourceStrings.GetString(-1865016935) => GemBox.Document.UnderlineType.Dashed,
            _ when value == ResourceStrings.GetString(-1865404902) || value == ResourceStrings.GetString(-1865016843) => GemBox.Document.UnderlineType.DotDash,
            _ when value == ResourceStrings.GetString(-1865016879) || value == ResourceStrings.GetString(-1865404916) => GemBox.Document.UnderlineType.DotDotDash,
            _ when value == ResourceStrings.GetString(-1865016885) || value == ResourceStrings.GetString(-1865405065) => GemBox.Document.UnderlineType.Wave,
            _ when value == ResourceStrings.GetString(-1865016862) => GemBox.Document.UnderlineType.DoubleWave,
            _ when value == ResourceStrings.GetString(-1865193199) => GemBox.Document.UnderlineType.None,
            _ => null,
        };
    
    /// <summary>
    /// Each style is written with one spelling ParseUnderlineType accepts for it, so all listed
    /// styles round-trip; for Dashed it is the second of its four spellings. Unknown values throw
    /// NotSupportedException.
    /// </summary>
    public static string FormatUnderlineType(GemBox.Document.UnderlineType value) =>
        value switch
        {
            GemBox.Document.UnderlineType.Single => ResourceStrings.GetString(-1865404439),
            GemBox.Document.UnderlineType.UnderlineNonSpaceCharactersOnly => ResourceStrings.GetString(-1865017000),
            GemBox.Document.UnderlineType.Double => ResourceStrings.GetString(-1865404480),
            GemBox.Document.UnderlineType.Dotted => ResourceStrings.GetString(-1865404892),
            GemBox.Document.UnderlineType.Dashed => ResourceStrings.GetString(-1864960751),
            GemBox.Document.UnderlineType.DotDash => ResourceStrings.GetString(-1865404902),
            GemBox.Document.UnderlineType.DotDotDash => ResourceStrings.GetString(-1865404916),
            GemBox.Document.UnderlineType.Wave => ResourceStrings.GetString(-1865405065),
            GemBox.Document.UnderlineType.DoubleWave => ResourceStrings.GetString(-1865016862),
            GemBox.Document.UnderlineType.None => ResourceStrings.GetString(-1865193199),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865017285), value.ToString()),
        };
    
    /// <summary>
    /// Only column and page breaks are named; any other text, null included, yields LineBreak.
    /// </summary>
    public static GemBox.Document.SpecialCharacterType ParseSpecialCharacterType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865398437) => GemBox.Document.SpecialCharacterType.ColumnBreak,
            _ when value == ResourceStrings.GetString(-1865398442) => GemBox.Document.SpecialCharacterType.PageBreak,
            _ => GemBox.Document.SpecialCharacterType.LineBreak,
        };
    
    /// <summary>
    /// LineBreak and ClearedLineBreak share one string that ParseSpecialCharacterType does not
    /// list, so both read back as LineBreak. Other values throw NotSupportedException.
    /// </summary>
    public static string FormatSpecialCharacterType(GemBox.Document.SpecialCharacterType value) =>
        value switch
        {
            GemBox.Document.SpecialCharacterType.PageBreak => ResourceStrings.GetString(-1865398442),
            GemBox.Document.SpecialCharacterType.ColumnBreak => ResourceStrings.GetString(-1865398437),
            GemBox.Document.SpecialCharacterType.LineBreak or GemBox.Document.SpecialCharacterType.ClearedLineBreak => ResourceStrings.GetString(-1865017321),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865017340), value.ToString()),
        };
    
    /// <summary>
    /// Unknown text yields BreakKind.None. The Left and Right strings are the same ones the
    /// alignment and border parsers accept.
    /// </summary>
    public static BreakKind ParseTableSides(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865017228) => BreakKind.All,
            _ when value == ResourceStrings.GetString(-1865406415) => BreakKind.Left,
            _ when value == ResourceStrings.GetString(-1865406365) => BreakKind.Right,
            _ => BreakKind.None,
        };
    
    /// <summary>
    /// BreakKind.None and any other unlisted value are written with the shared none string, which
    /// ParseTableSides reads back as None through its fallback.
    /// </summary>
    public static string FormatTableSides(BreakKind value) =>
        value switch
        {
            BreakKind.All => ResourceStrings.GetString(-1865017228),
            BreakKind.Left => ResourceStrings.GetString(-1865406415),
            BreakKind.Right => ResourceStrings.GetString(-1865406365),
            _ => ResourceStrings.GetString(-1865193199),
        };

    /// <summary>
    /// Landscape only on an exact match; anything else, null included, is Portrait.
    /// </summary>
    public static GemBox.Document.Orientation ParseOrientation(string value) =>
        value == ResourceStrings.GetString(-1865341878) ? GemBox.Document.Orientation.Landscape : GemBox.Document.Orientation.Portrait;

    /// <summary>
    /// Portrait is written with its own string, which ParseOrientation reads back as Portrait
    /// through the fallback.
    /// </summary>
    public static string FormatOrientation(GemBox.Document.Orientation value) =>
        value == GemBox.Document.Orientation.Landscape ? ResourceStrings.GetString(-1865341878) : ResourceStrings.GetString(-1865341863);
    
    /// <summary>
    /// Unknown text gives NewPage. The Continuous string is shared with ParseSectionStart and
    /// FormatNoteNumbering.
    /// </summary>
    public static GemBox.Document.LineNumberRestartSetting ParseLineNumberRestart(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865017222) => GemBox.Document.LineNumberRestartSetting.Continuous,
            _ when value == ResourceStrings.GetString(-1865017239) => GemBox.Document.LineNumberRestartSetting.NewSection,
            _ => GemBox.Document.LineNumberRestartSetting.NewPage,
        };
    
    /// <summary>
    /// Continuous and NewSection are written with the same strings ParseLineNumberRestart compares.
    /// </summary>
    public static string FormatLineNumberRestart(GemBox.Document.LineNumberRestartSetting value) =>
        value switch
        {
            GemBox.Document.LineNumberRestartSetting.Continuous => ResourceStrings.GetString(-1865017222),
            GemBox.Document.LineNumberRestartSetting.NewSection => ResourceStrings.GetString(-1865017239),
            _ => throw new NotImplementedException(),
        };
    
    /// <summary>
    /// Four separators are named, and any other text, null included, yields Hyphen.
    /// </summary>
    public static NumberingSeparator ParseNumberingSeparator(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865263421) => NumberingSeparator.Period,
            _ when value == ResourceStrings.GetString(-1865263796) => NumberingSeparator.Colon,
            _ when value == ResourceStrings.GetString(-1865017256) => NumberingSeparator.EmDash,
            _ when value == ResourceStrings.GetString(-1865017269) => NumberingSeparator.EnDash,
            _ => NumberingSeparator.Hyphen,
        };
    
    /// <summary>
    /// Writes the strings ParseNumberingSeparator compares for its four named separators.
    /// </summary>
    public static string FormatNumberingSeparator(NumberingSeparator value) =>
        value switch
        {
            NumberingSeparator.Period => ResourceStrings.GetString(-1865263421),
            NumberingSeparator.Colon => ResourceStrings.GetString(-1865263796),
            NumberingSeparator.EmDash => ResourceStrings.GetString(-1865017256),
            NumberingSeparator.EnDash => ResourceStrings.GetString(-1865017269),
            _ => throw new NotImplementedException(),
        };
    
    /// <summary>
    /// Exact lookup in colorsByName, case-sensitive because the dictionary uses the default string
    /// comparer. Unlike ParseColor it never falls back to Empty: an unknown name throws
    /// NotSupportedException, and a null name throws ArgumentNullException from TryGetValue.
    /// </summary>
    public static GemBox.Document.Color ParseNamedColor(string value) =>
        colorsByName.TryGetValue(value, out GemBox.Document.Color color) ? color : throw CreateNotSupportedException(ResourceStrings.GetString(-1865017154), value);
    
    /// <summary>
    /// Only the eighteen colors in namedColors have names; a color not equal to one of those keys
    /// throws NotSupportedException with the color's ToString text in the message.
    /// </summary>
    public static string FormatNamedColor(GemBox.Document.Color color) =>
        namedColors.TryGetValue(color, out string name) ? name : throw CreateNotSupportedException(ResourceStrings.GetString(-1865017176), color.ToString());
    
    /// <summary>
    /// Column is both an explicit match and the fallback, so unknown text and null also yield
    /// Column. The Column string is the one ParseVerticalPositionAnchor reads as Paragraph and
    /// ParseDateStorageFormat reads as Text, and the Page string is the one
    /// ParseSpecialCharacterType reads as PageBreak.
    /// </summary>
    public static GemBox.Document.HorizontalPositionAnchor ParseHorizontalPositionAnchor(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865411092) => GemBox.Document.HorizontalPositionAnchor.Margin,
            _ when value == ResourceStrings.GetString(-1865258864) => GemBox.Document.HorizontalPositionAnchor.Column,
            _ when value == ResourceStrings.GetString(-1865398442) => GemBox.Document.HorizontalPositionAnchor.Page,
            _ => GemBox.Document.HorizontalPositionAnchor.Column,
        };
    
    /// <summary>
    /// Writes the same three strings ParseHorizontalPositionAnchor compares, in the same pairing.
    /// </summary>
    public static string FormatHorizontalPositionAnchor(GemBox.Document.HorizontalPositionAnchor value) =>
        value switch
        {
            GemBox.Document.HorizontalPositionAnchor.Margin => ResourceStrings.GetString(-1865411092),
            GemBox.Document.HorizontalPositionAnchor.Column => ResourceStrings.GetString(-1865258864),
            GemBox.Document.HorizontalPositionAnchor.Page => ResourceStrings.GetString(-1865398442),
            _ => throw new NotImplementedException(),
        };
    
    /// <summary>
    /// Left and Right accept two spellings each; text matching none of the five named types yields
    /// Absolute.
    /// </summary>
    public static GemBox.Document.HorizontalPositionType ParseHorizontalPositionType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865156056) || value == ResourceStrings.GetString(-1865406415) => GemBox.Document.HorizontalPositionType.Left,
            _ when value == ResourceStrings.GetString(-1865404513) => GemBox.Document.HorizontalPositionType.Center,
            _ when value == ResourceStrings.GetString(-1865406365) || value == ResourceStrings.GetString(-1865398335) => GemBox.Document.HorizontalPositionType.Right,
            _ when value == ResourceStrings.GetString(-1865409240) => GemBox.Document.HorizontalPositionType.Inside,
            _ when value == ResourceStrings.GetString(-1865409253) => GemBox.Document.HorizontalPositionType.Outside,
            _ => GemBox.Document.HorizontalPositionType.Absolute,
        };
    
    /// <summary>
    /// Each of the five named types is written with one of the strings ParseHorizontalPositionType
    /// accepts for it.
    /// </summary>
    public static string FormatHorizontalPositionType(GemBox.Document.HorizontalPositionType value) =>
        value switch
        {
            GemBox.Document.HorizontalPositionType.Left => ResourceStrings.GetString(-1865406415),
            GemBox.Document.HorizontalPositionType.Center => ResourceStrings.GetString(-1865404513),
            GemBox.Document.HorizontalPositionType.Right => ResourceStrings.GetString(-1865406365),
            GemBox.Document.HorizontalPositionType.Inside => ResourceStrings.GetString(-1865409240),
            GemBox.Document.HorizontalPositionType.Outside => ResourceStrings.GetString(-1865409253),
            _ => throw new NotImplementedException(),
        };
    
    /// <summary>
    /// Margin is both the first match and the fallback, so unknown text yields Margin. The second
    /// string is the one ParseHorizontalPositionAnchor reads as Column; here it means Paragraph.
    /// </summary>
    public static GemBox.Document.VerticalPositionAnchor ParseVerticalPositionAnchor(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865411092) => GemBox.Document.VerticalPositionAnchor.Margin,
            _ when value == ResourceStrings.GetString(-1865258864) => GemBox.Document.VerticalPositionAnchor.Paragraph,
            _ when value == ResourceStrings.GetString(-1865398442) => GemBox.Document.VerticalPositionAnchor.Page,
            _ => GemBox.Document.VerticalPositionAnchor.Margin,
        };
    
    /// <summary>
    /// Writes the three strings ParseVerticalPositionAnchor compares, in the same pairing.
    /// </summary>
    public static string FormatVerticalPositionAnchor(GemBox.Document.VerticalPositionAnchor value) =>
        value switch
        {
            GemBox.Document.VerticalPositionAnchor.Margin => ResourceStrings.GetString(-1865411092),
            GemBox.Document.VerticalPositionAnchor.Paragraph => ResourceStrings.GetString(-1865258864),
            GemBox.Document.VerticalPositionAnchor.Page => ResourceStrings.GetString(-1865398442),
            _ => throw new NotImplementedException(),
        };
    
    /// <summary>
    /// Five keywords map to named positions and any other text yields Absolute. Bottom and Center
    /// use the same strings ParseVerticalAlignment reads.
    /// </summary>
    public static GemBox.Document.VerticalPositionType ParseVerticalPositionType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865406271) => GemBox.Document.VerticalPositionType.Top,
            _ when value == ResourceStrings.GetString(-1865404617) => GemBox.Document.VerticalPositionType.Bottom,
            _ when value == ResourceStrings.GetString(-1865404513) => GemBox.Document.VerticalPositionType.Center,
            _ when value == ResourceStrings.GetString(-1865409240) => GemBox.Document.VerticalPositionType.Inside,
            _ when value == ResourceStrings.GetString(-1865409253) => GemBox.Document.VerticalPositionType.Outside,
            _ => GemBox.Document.VerticalPositionType.Absolute,
        };
    
    /// <summary>
    /// Each named type is written with the string ParseVerticalPositionType compares for it.
    /// </summary>
    public static string FormatVerticalPositionType(GemBox.Document.VerticalPositionType value) =>
        value switch
        {
            GemBox.Document.VerticalPositionType.Top => ResourceStrings.GetString(-1865406271),
            GemBox.Document.VerticalPositionType.Bottom => ResourceStrings.GetString(-1865404617),
            GemBox.Document.VerticalPositionType.Center => ResourceStrings.GetString(-1865404513),
            GemBox.Document.VerticalPositionType.Inside => ResourceStrings.GetString(-1865409240),
            GemBox.Document.VerticalPositionType.Outside => ResourceStrings.GetString(-1865409253),
            _ => throw new NotImplementedException(),
        };
    
    /// <summary>
    /// Point and Percentage are named; everything else, including the string FormatTableWidthUnit
    /// writes for Auto, yields Auto.
    /// </summary>
    public static GemBox.Document.Tables.TableWidthUnit ParseTableWidthUnit(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865404542) => GemBox.Document.Tables.TableWidthUnit.Point,
            _ when value == ResourceStrings.GetString(-1865408645) => GemBox.Document.Tables.TableWidthUnit.Percentage,
            _ => GemBox.Document.Tables.TableWidthUnit.Auto,
        };
    
    /// <summary>
    /// Auto is written with the resource string namedColors holds for Color.cjob; other values
    /// throw NotSupportedException.
    /// </summary>
    public static string FormatTableWidthUnit(GemBox.Document.Tables.TableWidthUnit value) =>
        value switch
        {
            GemBox.Document.Tables.TableWidthUnit.Auto => ResourceStrings.GetString(-1865215395),
            GemBox.Document.Tables.TableWidthUnit.Percentage => ResourceStrings.GetString(-1865408645),
            GemBox.Document.Tables.TableWidthUnit.Point => ResourceStrings.GetString(-1865404542),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865017213), value.ToString()),
        };
    
    /// <summary>
    /// AtLeast is both an explicit match and the fallback for unknown text, so Auto needs its own
    /// arm.
    /// </summary>
    public static GemBox.Document.Tables.TableRowHeightRule ParseTableRowHeightRule(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865406232) => GemBox.Document.Tables.TableRowHeightRule.AtLeast,
            _ when value == ResourceStrings.GetString(-1865406236) => GemBox.Document.Tables.TableRowHeightRule.Exact,
            _ when value == ResourceStrings.GetString(-1865215395) => GemBox.Document.Tables.TableRowHeightRule.Auto,
            _ => GemBox.Document.Tables.TableRowHeightRule.AtLeast,
        };
    
    /// <summary>
    /// Writes the three strings ParseTableRowHeightRule compares, so each rule round-trips; other
    /// values throw NotSupportedException.
    /// </summary>
    public static string FormatTableRowHeightRule(GemBox.Document.Tables.TableRowHeightRule value) =>
        value switch
        {
            GemBox.Document.Tables.TableRowHeightRule.AtLeast => ResourceStrings.GetString(-1865406232),
            GemBox.Document.Tables.TableRowHeightRule.Exact => ResourceStrings.GetString(-1865406236),
            GemBox.Document.Tables.TableRowHeightRule.Auto => ResourceStrings.GetString(-1865215395),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865017090), value.ToString()),
        };
    
    /// <summary>
    /// BottomToTop accepts two spellings and TopToBottom four; any other text yields LeftToRight.
    /// </summary>
    public static GemBox.Document.Tables.TableCellTextDirection ParseTableCellTextDirection(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1864960857) || value == ResourceStrings.GetString(-1865015498) => GemBox.Document.Tables.TableCellTextDirection.BottomToTop,
            _ when value == ResourceStrings.GetString(-1865015493) => GemBox.Document.Tables.TableCellTextDirection.TopToBottomEastAsian,
            _ when value == ResourceStrings.GetString(-1865015505) => GemBox.Document.Tables.TableCellTextDirection.TopToBottomEastAsianLeft,
            _ when value == ResourceStrings.GetString(-1865017131) || value == ResourceStrings.GetString(-1865017125) || value == ResourceStrings.GetString(-1864960936) || value == ResourceStrings.GetString(-1865017151) => GemBox.Document.Tables.TableCellTextDirection.TopToBottom,
            _ => GemBox.Document.Tables.TableCellTextDirection.LeftToRight,
        };
    
    /// <summary>
    /// Each string written is one ParseTableCellTextDirection accepts, except for LeftToRight,
    /// whose string the parser does not list but reads back as LeftToRight through its fallback.
    /// </summary>
    public static string FormatTableCellTextDirection(GemBox.Document.Tables.TableCellTextDirection value) =>
        value switch
        {
            GemBox.Document.Tables.TableCellTextDirection.TopToBottom => ResourceStrings.GetString(-1865017151),
            GemBox.Document.Tables.TableCellTextDirection.BottomToTop => ResourceStrings.GetString(-1865015498),
            GemBox.Document.Tables.TableCellTextDirection.LeftToRight => ResourceStrings.GetString(-1865015533),
            GemBox.Document.Tables.TableCellTextDirection.TopToBottomEastAsian => ResourceStrings.GetString(-1865015493),
            GemBox.Document.Tables.TableCellTextDirection.TopToBottomEastAsianLeft => ResourceStrings.GetString(-1865015505),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015528), value.ToString()),
        };
    
    /// <summary>
    /// Only Bottom and Center are named; Top is the fallback for everything else.
    /// </summary>
    public static GemBox.Document.VerticalAlignment ParseVerticalAlignment(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865404617) => GemBox.Document.VerticalAlignment.Bottom,
            _ when value == ResourceStrings.GetString(-1865404513) => GemBox.Document.VerticalAlignment.Center,
            _ => GemBox.Document.VerticalAlignment.Top,
        };
    
    /// <summary>
    /// Top is written with a string ParseVerticalAlignment does not list, which still reads back as
    /// Top.
    /// </summary>
    public static string FormatVerticalAlignment(GemBox.Document.VerticalAlignment value) =>
        value switch
        {
            GemBox.Document.VerticalAlignment.Bottom => ResourceStrings.GetString(-1865404617),
            GemBox.Document.VerticalAlignment.Center => ResourceStrings.GetString(-1865404513),
            GemBox.Document.VerticalAlignment.Top => ResourceStrings.GetString(-1865406271),
            _ => throw new NotImplementedException(),
        };
    
    /// <summary>
    /// The same keyword means first or even page for headers and footers alike; isHeader picks
    /// which family of HeaderFooterType the result comes from. For example the even keyword with
    /// isHeader false gives FooterEven, and any other text gives the Default member of the chosen
    /// family.
    /// </summary>
    public static GemBox.Document.HeaderFooterType ParseHeaderFooterType(bool isHeader, string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865407957) => isHeader ? GemBox.Document.HeaderFooterType.HeaderFirst : GemBox.Document.HeaderFooterType.FooterFirst,
            _ when value == ResourceStrings.GetString(-1865407962) => isHeader ? GemBox.Document.HeaderFooterType.HeaderEven : GemBox.Document.HeaderFooterType.FooterEven,
            _ => isHeader ? GemBox.Document.HeaderFooterType.HeaderDefault : GemBox.Document.HeaderFooterType.FooterDefault,
        };
    
    /// <summary>
    /// Header and footer members share one string per kind, so the header or footer distinction is
    /// dropped here and has to be supplied again as isHeader when parsing. Default members and any
    /// other value get a string the parser reads back through its fallback.
    /// </summary>
    public static string FormatHeaderFooterType(GemBox.Document.HeaderFooterType value) =>
        value switch
        {
            GemBox.Document.HeaderFooterType.HeaderFirst or GemBox.Document.HeaderFooterType.FooterFirst => ResourceStrings.GetString(-1865407957),
            GemBox.Document.HeaderFooterType.HeaderEven or GemBox.Document.HeaderFooterType.FooterEven => ResourceStrings.GetString(-1865407962),
            _ => ResourceStrings.GetString(-1865399657),
        };
    
    /// <summary>
    /// Left and Right accept two spellings each. Unlike most parsers here, unknown text throws
    /// NotSupportedException instead of returning a default. The Bar string is the one
    /// ParseSingleBorderType reads as InsideVertical.
    /// </summary>
    public static GemBox.Document.TabStopAlignment ParseTabStopAlignment(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865264005) => GemBox.Document.TabStopAlignment.Bar,
            _ when value == ResourceStrings.GetString(-1865404513) => GemBox.Document.TabStopAlignment.Center,
            _ when value == ResourceStrings.GetString(-1865404655) => GemBox.Document.TabStopAlignment.None,
            _ when value == ResourceStrings.GetString(-1865402565) => GemBox.Document.TabStopAlignment.Decimal,
            _ when value == ResourceStrings.GetString(-1865406415) || value == ResourceStrings.GetString(-1865156056) => GemBox.Document.TabStopAlignment.Left,
            _ when value == ResourceStrings.GetString(-1865404359) => GemBox.Document.TabStopAlignment.List,
            _ when value == ResourceStrings.GetString(-1865406365) || value == ResourceStrings.GetString(-1865398335) => GemBox.Document.TabStopAlignment.Right,
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015429), value),
        };
    
    /// <summary>
    /// Each alignment is written with one spelling the parser accepts, so every listed alignment
    /// round-trips; other values throw NotSupportedException.
    /// </summary>
    public static string FormatTabStopAlignment(GemBox.Document.TabStopAlignment value) =>
        value switch
        {
            GemBox.Document.TabStopAlignment.Bar => ResourceStrings.GetString(-1865264005),
            GemBox.Document.TabStopAlignment.Center => ResourceStrings.GetString(-1865404513),
            GemBox.Document.TabStopAlignment.None => ResourceStrings.GetString(-1865404655),
            GemBox.Document.TabStopAlignment.Decimal => ResourceStrings.GetString(-1865402565),
            GemBox.Document.TabStopAlignment.Left => ResourceStrings.GetString(-1865406415),
            GemBox.Document.TabStopAlignment.List => ResourceStrings.GetString(-1865404359),
            GemBox.Document.TabStopAlignment.Right => ResourceStrings.GetString(-1865406365),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015472), value.ToString()),
        };
    
    /// <summary>
    /// Dot and Underscore each have two accepted strings in separate arms, while Hyphen and None
    /// have one. Unknown text throws NotSupportedException. The None string is the shared one also
    /// read as UnderlineType.None.
    /// </summary>
    public static GemBox.Document.TabStopLeader ParseTabStopLeader(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865008293) => GemBox.Document.TabStopLeader.Dot,
            _ when value == ResourceStrings.GetString(-1865015479) => GemBox.Document.TabStopLeader.Underscore,
            _ when value == ResourceStrings.GetString(-1865263408) => GemBox.Document.TabStopLeader.Hyphen,
            _ when value == ResourceStrings.GetString(-1865015363) => GemBox.Document.TabStopLeader.Dot,
            _ when value == ResourceStrings.GetString(-1865193199) => GemBox.Document.TabStopLeader.None,
            _ when value == ResourceStrings.GetString(-1865264084) => GemBox.Document.TabStopLeader.Underscore,
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015379), value),
        };
    
    /// <summary>
    /// Dot is written with the string from its first arm in ParseTabStopLeader and Underscore with
    /// the string from its second; both are accepted on the way back. Other values throw
    /// NotSupportedException.
    /// </summary>
    public static string FormatTabStopLeader(GemBox.Document.TabStopLeader value) =>
        value switch
        {
            GemBox.Document.TabStopLeader.Dot => ResourceStrings.GetString(-1865008293),
            GemBox.Document.TabStopLeader.Hyphen => ResourceStrings.GetString(-1865263408),
            GemBox.Document.TabStopLeader.None => ResourceStrings.GetString(-1865193199),
            GemBox.Document.TabStopLeader.Underscore => ResourceStrings.GetString(-1865264084),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015306), value.ToString()),
        };
    
    /// <summary>
    /// Only the margin and indent keywords are accepted; any other text throws
    /// NotSupportedException. The margin string is the one the anchor parsers read as Margin.
    /// </summary>
    public static GemBox.Document.TabPositioningBase ParseTabPositioningBase(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865411092) => GemBox.Document.TabPositioningBase.Margin,
            _ when value == ResourceStrings.GetString(-1865015326) => GemBox.Document.TabPositioningBase.Indent,
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015339), value),
        };
    
    /// <summary>
    /// Writes the same two strings; the error for other values reuses the type-name resource the
    /// parser uses.
    /// </summary>
    public static string FormatTabPositioningBase(GemBox.Document.TabPositioningBase value) =>
        value switch
        {
            GemBox.Document.TabPositioningBase.Margin => ResourceStrings.GetString(-1865411092),
            GemBox.Document.TabPositioningBase.Indent => ResourceStrings.GetString(-1865015326),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015339), value.ToString()),
        };
    
    /// <summary>
    /// Maps twelve core document properties from their names and returns null for any other name.
    /// The strings compared here are a different set of resource entries from those
    /// FormatBuiltInDocumentProperty writes.
    /// </summary>
    public static GemBox.Document.BuiltInDocumentProperty? ParseBuiltInDocumentProperty(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865214050) => GemBox.Document.BuiltInDocumentProperty.Title,
            _ when value == ResourceStrings.GetString(-1865214036) => GemBox.Document.BuiltInDocumentProperty.Subject,
            _ when value == ResourceStrings.GetString(-1865214161) => GemBox.Document.BuiltInDocumentProperty.Author,
            _ when value == ResourceStrings.GetString(-1865214193) => GemBox.Document.BuiltInDocumentProperty.Keywords,
            _ when value == ResourceStrings.GetString(-1865214191) => GemBox.Document.BuiltInDocumentProperty.Comments,
            _ when value == ResourceStrings.GetString(-1865214111) => GemBox.Document.BuiltInDocumentProperty.LastSavedBy,
            _ when value == ResourceStrings.GetString(-1865215774) => GemBox.Document.BuiltInDocumentProperty.Category,
            _ when value == ResourceStrings.GetString(-1865215789) => GemBox.Document.BuiltInDocumentProperty.Status,
            _ when value == ResourceStrings.GetString(-1865214147) => GemBox.Document.BuiltInDocumentProperty.DateContentCreated,
            _ when value == ResourceStrings.GetString(-1865214134) => GemBox.Document.BuiltInDocumentProperty.DateLastSaved,
            _ when value == ResourceStrings.GetString(-1865214116) => GemBox.Document.BuiltInDocumentProperty.DateLastPrinted,
            _ when value == ResourceStrings.GetString(-1865214021) => GemBox.Document.BuiltInDocumentProperty.RevisionNumber,
            _ => null,
        };
    
    /// <summary>
    /// Writes the twelve core properties with their own resource strings and returns null for every
    /// other member, the four handled by FormatExtendedDocumentProperty included, so a null result
    /// can be used to try that method next.
    /// </summary>
    public static string? FormatBuiltInDocumentProperty(GemBox.Document.BuiltInDocumentProperty value) =>
        value switch
        {
            GemBox.Document.BuiltInDocumentProperty.Title => ResourceStrings.GetString(-1865015348),
            GemBox.Document.BuiltInDocumentProperty.Subject => ResourceStrings.GetString(-1865015747),
            GemBox.Document.BuiltInDocumentProperty.Author => ResourceStrings.GetString(-1864985148),
            GemBox.Document.BuiltInDocumentProperty.Keywords => ResourceStrings.GetString(-1865015764),
            GemBox.Document.BuiltInDocumentProperty.Comments => ResourceStrings.GetString(-1865015782),
            GemBox.Document.BuiltInDocumentProperty.LastSavedBy => ResourceStrings.GetString(-1865015691),
            GemBox.Document.BuiltInDocumentProperty.Category => ResourceStrings.GetString(-1865015699),
            GemBox.Document.BuiltInDocumentProperty.Status => ResourceStrings.GetString(-1865015717),
            GemBox.Document.BuiltInDocumentProperty.DateContentCreated => ResourceStrings.GetString(-1865015628),
            GemBox.Document.BuiltInDocumentProperty.DateLastSaved => ResourceStrings.GetString(-1865015634),
            GemBox.Document.BuiltInDocumentProperty.DateLastPrinted => ResourceStrings.GetString(-1865015673),
            GemBox.Document.BuiltInDocumentProperty.RevisionNumber => ResourceStrings.GetString(-1865015566),
            _ => null,
        };

    /// <summary>
    /// Covers Manager, Company, HyperlinkBase and Application; null for any other name.
    /// </summary>
    public static GemBox.Document.BuiltInDocumentProperty? ParseExtendedDocumentProperty(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865215674) => GemBox.Document.BuiltInDocumentProperty.Manager,
            _ when value == ResourceStrings.GetString(-1865215672) => GemBox.Document.BuiltInDocumentProperty.Company,
            _ when value == ResourceStrings.GetString(-1865015584) => GemBox.Document.BuiltInDocumentProperty.HyperlinkBase,
            _ when value == ResourceStrings.GetString(-1865215558) => GemBox.Document.BuiltInDocumentProperty.Application,
            _ => null,
        };
    
    /// <summary>
    /// Uses exactly the strings ParseExtendedDocumentProperty compares, so these four round-trip;
    /// null for the core properties and any other member.
    /// </summary>
    public static string? FormatExtendedDocumentProperty(GemBox.Document.BuiltInDocumentProperty value) =>
        value switch
        {
            GemBox.Document.BuiltInDocumentProperty.Manager => ResourceStrings.GetString(-1865215674),
            GemBox.Document.BuiltInDocumentProperty.Company => ResourceStrings.GetString(-1865215672),
            GemBox.Document.BuiltInDocumentProperty.HyperlinkBase => ResourceStrings.GetString(-1865015584),
            GemBox.Document.BuiltInDocumentProperty.Application => ResourceStrings.GetString(-1865215558),
            _ => null,
        };

    /// <summary>
    /// Five named views; any other text yields ViewType.None.
    /// </summary>
    public static GemBox.Document.ViewType ParseViewType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865348914) => GemBox.Document.ViewType.Print,
            _ when value == ResourceStrings.GetString(-1865397041) => GemBox.Document.ViewType.Outline,
            _ when value == ResourceStrings.GetString(-1865015588) => GemBox.Document.ViewType.MasterPages,
            _ when value == ResourceStrings.GetString(-1865015606) => GemBox.Document.ViewType.Web,
            _ when value == ResourceStrings.GetString(-1865341620) => GemBox.Document.ViewType.Normal,
            _ => GemBox.Document.ViewType.None,
        };
    
    /// <summary>
    /// None and unknown values return null rather than a string, despite the non-nullable return
    /// type.
    /// </summary>
    public static string FormatViewType(GemBox.Document.ViewType value) =>
        value switch
        {
            GemBox.Document.ViewType.Print => ResourceStrings.GetString(-1865348914),
            GemBox.Document.ViewType.Outline => ResourceStrings.GetString(-1865397041),
            GemBox.Document.ViewType.MasterPages => ResourceStrings.GetString(-1865015588),
            GemBox.Document.ViewType.Web => ResourceStrings.GetString(-1865015606),
            GemBox.Document.ViewType.Normal => ResourceStrings.GetString(-1865341620),
            _ => null,
        };
    
    /// <summary>
    /// Looks up the descriptor by name and runs its parser on value. An unknown name returns null
    /// rather than throwing, but a known name with unparsable text lets the parser's exception
    /// through, such as FormatException from int.Parse. The result is boxed: "42" under the int
    /// descriptor gives a boxed int 42.
    /// </summary>
    public static object? ParseValueByName(string name, string value) =>
        descriptorsByName.TryGetValue(name, out DocumentEnumMapper.ValueDescriptor descriptor) ? descriptor.GetParser()(value) : null;
    
    /// <summary>
    /// Splits a value of one of the five registered types into a type label and a text form. A null
    /// value throws NullReferenceException from GetType, and an unregistered type throws
    /// InvalidOperationException.
    /// </summary>
    public static void SerializeValue(object value, out string typeName, out string text)
    {
        // Exact runtime-type lookup: a boxed int finds the int descriptor, a boxed long or decimal
        // finds none.
        if (descriptorsByType.TryGetValue(value.GetType(), out DocumentEnumMapper.ValueDescriptor descriptor))
        {
            // The label comes from the descriptor's formatter, not its lookup name; for an int it
            // depends on the sign, so -5 and 5 get different labels.
            typeName = descriptor.GetFormatter()(value);
            // Text form from the serializer, for example "true" for a boolean or the first date
            // pattern in UTC for a DateTime.
            text = descriptor.GetSerializer()(value);
            return;
        }

        // Reached for any type without an exact entry in descriptorsByType.
        throw new InvalidOperationException();
    }
    
    /// <summary>
    /// Continuous, EvenPage and OddPage are named; any other text, null included, yields NewPage.
    /// </summary>
    public static GemBox.Document.SectionStart ParseSectionStart(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865017222) => GemBox.Document.SectionStart.Continuous,
            _ when value == ResourceStrings.GetString(-1865016016) => GemBox.Document.SectionStart.EvenPage,
            _ when value == ResourceStrings.GetString(-1865016031) => GemBox.Document.SectionStart.OddPage,
            _ => GemBox.Document.SectionStart.NewPage,
        };
    
    /// <summary>
    /// NewPage and unknown values return null, and ParseSectionStart maps null back to NewPage
    /// through its fallback.
    /// </summary>
    public static string? FormatSectionStart(GemBox.Document.SectionStart value) =>
        value switch
        {
            GemBox.Document.SectionStart.Continuous => ResourceStrings.GetString(-1865017222),
            GemBox.Document.SectionStart.EvenPage => ResourceStrings.GetString(-1865016016),
            GemBox.Document.SectionStart.OddPage => ResourceStrings.GetString(-1865016031),
            _ => null,
        };

    /// <summary>
    /// Three named modes; everything else yields Default.
    /// </summary>
    public static GemBox.Document.GridMode ParseGridMode(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865016045) => GemBox.Document.GridMode.Line,
            _ when value == ResourceStrings.GetString(-1865016057) => GemBox.Document.GridMode.LineAndCharacter,
            _ when value == ResourceStrings.GetString(-1865015949) => GemBox.Document.GridMode.SnapToCharacters,
            _ => GemBox.Document.GridMode.Default,
        };
    
    /// <summary>
    /// Default and unknown values are written with the string shared with the default header and
    /// footer kind and FontScript.Default, which ParseGridMode reads back as Default.
    /// </summary>
    public static string FormatGridMode(GemBox.Document.GridMode value) =>
        value switch
        {
            GemBox.Document.GridMode.Line => ResourceStrings.GetString(-1865016045),
            GemBox.Document.GridMode.LineAndCharacter => ResourceStrings.GetString(-1865016057),
            GemBox.Document.GridMode.SnapToCharacters => ResourceStrings.GetString(-1865015949),
            _ => ResourceStrings.GetString(-1865399657),
        };
    
    /// <summary>
    /// Five named kinds; any other text, including the string FormatFormTextType writes for
    /// RegularText, yields RegularText.
    /// </summary>
    public static GemBox.Document.FormTextType ParseFormTextType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865343960) => GemBox.Document.FormTextType.Number,
            _ when value == ResourceStrings.GetString(-1865400165) => GemBox.Document.FormTextType.Date,
            _ when value == ResourceStrings.GetString(-1865015967) => GemBox.Document.FormTextType.CurrentDate,
            _ when value == ResourceStrings.GetString(-1865015969) => GemBox.Document.FormTextType.CurrentTime,
            _ when value == ResourceStrings.GetString(-1865015987) => GemBox.Document.FormTextType.Calculation,
            _ => GemBox.Document.FormTextType.RegularText,
        };
    
    /// <summary>
    /// RegularText is written explicitly with its own string; unknown values throw
    /// NotSupportedException.
    /// </summary>
    public static string FormatFormTextType(GemBox.Document.FormTextType value) =>
        value switch
        {
            GemBox.Document.FormTextType.Number => ResourceStrings.GetString(-1865343960),
            GemBox.Document.FormTextType.Date => ResourceStrings.GetString(-1865400165),
            GemBox.Document.FormTextType.CurrentDate => ResourceStrings.GetString(-1865015967),
            GemBox.Document.FormTextType.CurrentTime => ResourceStrings.GetString(-1865015969),
            GemBox.Document.FormTextType.Calculation => ResourceStrings.GetString(-1865015987),
            GemBox.Document.FormTextType.RegularText => ResourceStrings.GetString(-1865015876),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015890), value.ToString()),
        };
    
    /// <summary>
    /// Four named restrictions; anything else is None.
    /// </summary>
    public static GemBox.Document.EditingRestrictionType ParseEditingRestrictionType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865390562) => GemBox.Document.EditingRestrictionType.Comments,
            _ when value == ResourceStrings.GetString(-1865410295) => GemBox.Document.EditingRestrictionType.FillingForms,
            _ when value == ResourceStrings.GetString(-1865410259) => GemBox.Document.EditingRestrictionType.NoChanges,
            _ when value == ResourceStrings.GetString(-1865410274) => GemBox.Document.EditingRestrictionType.TrackedChanges,
            _ => GemBox.Document.EditingRestrictionType.None,
        };
    
    /// <summary>
    /// None is written with the shared none string, which the parser reads back as None through its
    /// fallback; other values throw NotSupportedException.
    /// </summary>
    public static string FormatEditingRestrictionType(GemBox.Document.EditingRestrictionType value) =>
        value switch
        {
            GemBox.Document.EditingRestrictionType.Comments => ResourceStrings.GetString(-1865390562),
            GemBox.Document.EditingRestrictionType.FillingForms => ResourceStrings.GetString(-1865410295),
            GemBox.Document.EditingRestrictionType.NoChanges => ResourceStrings.GetString(-1865410259),
            GemBox.Document.EditingRestrictionType.TrackedChanges => ResourceStrings.GetString(-1865410274),
            GemBox.Document.EditingRestrictionType.None => ResourceStrings.GetString(-1865193199),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015911), value.ToString()),
        };
    
    /// <summary>
    /// Two restart modes are named; everything else, including the Continuous string
    /// FormatNoteNumbering writes, yields Continuous.
    /// </summary>
    public static GemBox.Document.NoteNumbering ParseNoteNumbering(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865015814) => GemBox.Document.NoteNumbering.RestartEachPage,
            _ when value == ResourceStrings.GetString(-1865015829) => GemBox.Document.NoteNumbering.RestartEachSection,
            _ => GemBox.Document.NoteNumbering.Continuous,
        };
    
    /// <summary>
    /// Continuous uses the same string the section-start and line-number mappings use for
    /// Continuous; other values throw NotSupportedException.
    /// </summary>
    public static string FormatNoteNumbering(GemBox.Document.NoteNumbering value) =>
        value switch
        {
            GemBox.Document.NoteNumbering.Continuous => ResourceStrings.GetString(-1865017222),
            GemBox.Document.NoteNumbering.RestartEachPage => ResourceStrings.GetString(-1865015814),
            GemBox.Document.NoteNumbering.RestartEachSection => ResourceStrings.GetString(-1865015829),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865015844), value.ToString()),
        };
    
    /// <summary>
    /// Three named locations; any other text yields BelowText.
    /// </summary>
    public static GemBox.Document.NoteLocation ParseNoteLocation(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865016265) => GemBox.Document.NoteLocation.EndOfDocument,
            _ when value == ResourceStrings.GetString(-1865016262) => GemBox.Document.NoteLocation.BottomOfPage,
            _ when value == ResourceStrings.GetString(-1865016279) => GemBox.Document.NoteLocation.EndOfSection,
            _ => GemBox.Document.NoteLocation.BelowText,
        };
    
    /// <summary>
    /// BelowText gets a string ParseNoteLocation does not list, which still reads back as BelowText
    /// through the fallback.
    /// </summary>
    public static string FormatNoteLocation(GemBox.Document.NoteLocation value) =>
        value switch
        {
            GemBox.Document.NoteLocation.BelowText => ResourceStrings.GetString(-1865407832),
            GemBox.Document.NoteLocation.EndOfDocument => ResourceStrings.GetString(-1865016265),
            GemBox.Document.NoteLocation.BottomOfPage => ResourceStrings.GetString(-1865016262),
            GemBox.Document.NoteLocation.EndOfSection => ResourceStrings.GetString(-1865016279),
            _ => throw CreateNotSupportedException(ResourceStrings.GetString(-1865016293), value.ToString()),
        };
    
    /// <summary>
    /// The shared none string maps to InFrontOfText, and any unrecognized text gives Square.
    /// </summary>
    public static GemBox.Document.TextWrappingStyle ParseTextWrappingStyle(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865193199) => GemBox.Document.TextWrappingStyle.InFrontOfText,
            _ when value == ResourceStrings.GetString(-1865016201) => GemBox.Document.TextWrappingStyle.TopAndBottom,
            _ when value == ResourceStrings.GetString(-1865410723) => GemBox.Document.TextWrappingStyle.Tight,
            _ when value == ResourceStrings.GetString(-1865411761) => GemBox.Document.TextWrappingStyle.Through,
            _ => GemBox.Document.TextWrappingStyle.Square,
        };
    
    /// <summary>
    /// Returns null for unknown text, so the caller can tell no match from the Default script,
    /// which has its own explicit string.
    /// </summary>
    public static FontScript? ParseFontScript(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865399731) => FontScript.EastAsia,
            _ when value == ResourceStrings.GetString(-1865397095) => FontScript.ComplexScript,
            _ when value == ResourceStrings.GetString(-1865399657) => FontScript.Default,
            _ => null,
        };
    
    /// <summary>
    /// Default and any other value share one string, which ParseFontScript maps explicitly to
    /// Default.
    /// </summary>
    public static string FormatFontScript(FontScript value) =>
        value switch
        {
            FontScript.EastAsia => ResourceStrings.GetString(-1865399731),
            FontScript.ComplexScript => ResourceStrings.GetString(-1865397095),
            _ => ResourceStrings.GetString(-1865399657),
        };
    
    /// <summary>
    /// Two named formats; anything else yields Date.
    /// </summary>
    public static GemBox.Document.CustomMarkups.DateStorageFormat ParseDateStorageFormat(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865258864) => GemBox.Document.CustomMarkups.DateStorageFormat.Text,
            _ when value == ResourceStrings.GetString(-1865016217) => GemBox.Document.CustomMarkups.DateStorageFormat.DateTime,
            _ => GemBox.Document.CustomMarkups.DateStorageFormat.Date,
        };
    
    /// <summary>
    /// Date is written with the string ParseFormTextType reads as Date; ParseDateStorageFormat does
    /// not list it but reads it back as Date through its fallback.
    /// </summary>
    public static string FormatDateStorageFormat(GemBox.Document.CustomMarkups.DateStorageFormat value) =>
        value switch
        {
            GemBox.Document.CustomMarkups.DateStorageFormat.Text => ResourceStrings.GetString(-1865258864),
            GemBox.Document.CustomMarkups.DateStorageFormat.DateTime => ResourceStrings.GetString(-1865016217),
            _ => ResourceStrings.GetString(-1865400165),
        };
    
    /// <summary>
    /// Thirteen calendars plus None are named; Gregorian is also the fallback, so unknown text
    /// never throws.
    /// </summary>
    public static GemBox.Document.CustomMarkups.CalendarType ParseCalendarType(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1864960443) => GemBox.Document.CustomMarkups.CalendarType.Gregorian,
            _ when value == ResourceStrings.GetString(-1864960431) => GemBox.Document.CustomMarkups.CalendarType.Hijri,
            _ when value == ResourceStrings.GetString(-1865016216) => GemBox.Document.CustomMarkups.CalendarType.GregorianEnglish,
            _ when value == ResourceStrings.GetString(-1865016250) => GemBox.Document.CustomMarkups.CalendarType.GregorianMiddleEastFrench,
            _ when value == ResourceStrings.GetString(-1865016130) => GemBox.Document.CustomMarkups.CalendarType.GregorianArabic,
            _ when value == ResourceStrings.GetString(-1865285757) => GemBox.Document.CustomMarkups.CalendarType.Hebrew,
            _ when value == ResourceStrings.GetString(-1865016192) => GemBox.Document.CustomMarkups.CalendarType.Taiwan,
            _ when value == ResourceStrings.GetString(-1865261930) => GemBox.Document.CustomMarkups.CalendarType.Thai,
            _ when value == ResourceStrings.GetString(-1865016152) => GemBox.Document.CustomMarkups.CalendarType.Japan,
            _ when value == ResourceStrings.GetString(-1865016164) => GemBox.Document.CustomMarkups.CalendarType.Korean,
            _ when value == ResourceStrings.GetString(-1865016077) => GemBox.Document.CustomMarkups.CalendarType.Saka,
            _ when value == ResourceStrings.GetString(-1865016072) => GemBox.Document.CustomMarkups.CalendarType.GregorianTransliteratedEnglish,
            _ when value == ResourceStrings.GetString(-1865016099) => GemBox.Document.CustomMarkups.CalendarType.GregorianTransliteratedFrench,
            _ when value == ResourceStrings.GetString(-1865193199) => GemBox.Document.CustomMarkups.CalendarType.None,
            _ => GemBox.Document.CustomMarkups.CalendarType.Gregorian,
        };
    
    /// <summary>
    /// Each member is written with the string ParseCalendarType compares for it, so every member
    /// round-trips; an unknown value is written as Gregorian.
    /// </summary>
    public static string FormatCalendarType(GemBox.Document.CustomMarkups.CalendarType value) =>
        value switch
        {
            GemBox.Document.CustomMarkups.CalendarType.Gregorian => ResourceStrings.GetString(-1864960443),
            GemBox.Document.CustomMarkups.CalendarType.GregorianEnglish => ResourceStrings.GetString(-1865016216),
            GemBox.Document.CustomMarkups.CalendarType.GregorianMiddleEastFrench => ResourceStrings.GetString(-1865016250),
            GemBox.Document.CustomMarkups.CalendarType.GregorianArabic => ResourceStrings.GetString(-1865016130),
            GemBox.Document.CustomMarkups.CalendarType.Hijri => ResourceStrings.GetString(-1864960431),
            GemBox.Document.CustomMarkups.CalendarType.Hebrew => ResourceStrings.GetString(-1865285757),
            GemBox.Document.CustomMarkups.CalendarType.Taiwan => ResourceStrings.GetString(-1865016192),
            GemBox.Document.CustomMarkups.CalendarType.Japan => ResourceStrings.GetString(-1865016152),
            GemBox.Document.CustomMarkups.CalendarType.Thai => ResourceStrings.GetString(-1865261930),
            GemBox.Document.CustomMarkups.CalendarType.Korean => ResourceStrings.GetString(-1865016164),
            GemBox.Document.CustomMarkups.CalendarType.Saka => ResourceStrings.GetString(-1865016077),
            GemBox.Document.CustomMarkups.CalendarType.GregorianTransliteratedEnglish => ResourceStrings.GetString(-1865016072),
            GemBox.Document.CustomMarkups.CalendarType.GregorianTransliteratedFrench => ResourceStrings.GetString(-1865016099),
            GemBox.Document.CustomMarkups.CalendarType.None => ResourceStrings.GetString(-1865193199),
            _ => ResourceStrings.GetString(-1864960443),
        };
    
    /// <summary>
    /// Only the four revision kinds have strings; any other value throws InvalidOperationException.
    /// </summary>
    public static string FormatRevisionType(GemBox.Document.Tracking.RevisionType value) =>
        value switch
        {
            GemBox.Document.Tracking.RevisionType.Delete => ResourceStrings.GetString(-1865398465),
            GemBox.Document.Tracking.RevisionType.Insert => ResourceStrings.GetString(-1865398491),
            GemBox.Document.Tracking.RevisionType.MoveFrom => ResourceStrings.GetString(-1864990555),
            GemBox.Document.Tracking.RevisionType.MoveTo => ResourceStrings.GetString(-1864990585),
            _ => throw new InvalidOperationException(),
        };
    
    /// <summary>
    /// Three named alignments; anything else is Top. The Justify string is one
    /// ParseHorizontalAlignment also reads as Justify.
    /// </summary>
    public static GemBox.Document.PageVerticalAlignment ParsePageVerticalAlignment(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865404513) => GemBox.Document.PageVerticalAlignment.Center,
            _ when value == ResourceStrings.GetString(-1865009451) => GemBox.Document.PageVerticalAlignment.Justify,
            _ when value == ResourceStrings.GetString(-1865404617) => GemBox.Document.PageVerticalAlignment.Bottom,
            _ => GemBox.Document.PageVerticalAlignment.Top,
        };
    
    /// <summary>
    /// Top and unknown values share the Top string, which ParsePageVerticalAlignment reads back as
    /// Top through its fallback.
    /// </summary>
    public static string FormatPageVerticalAlignment(GemBox.Document.PageVerticalAlignment value) =>
        value switch
        {
            GemBox.Document.PageVerticalAlignment.Center => ResourceStrings.GetString(-1865404513),
            GemBox.Document.PageVerticalAlignment.Justify => ResourceStrings.GetString(-1865009451),
            GemBox.Document.PageVerticalAlignment.Bottom => ResourceStrings.GetString(-1865404617),
            _ => ResourceStrings.GetString(-1865406271),
        };
    
    /// <summary>
    /// Picks one of four strings from two flags: second selects the outer pair and first the inner,
    /// so (true, true), (false, true), (true, false) and (false, false) each get a distinct
    /// resource string.
    /// </summary>
    public static string FormatTrackingFlags(bool first, bool second) =>
        second
            ? (first ? ResourceStrings.GetString(-1864990582) : ResourceStrings.GetString(-1864990495))
            : (first ? ResourceStrings.GetString(-1864990502) : ResourceStrings.GetString(-1864988877));
    
    /// <summary>
    /// Five named groups; anything else is None.
    /// </summary>
    public static GemBox.Document.EditingGroup ParseEditingGroup(string value) =>
        value switch
        {
            _ when value == ResourceStrings.GetString(-1865018573) => GemBox.Document.EditingGroup.Everyone,
            _ when value == ResourceStrings.GetString(-1865018588) => GemBox.Document.EditingGroup.Administrators,
            _ when value == ResourceStrings.GetString(-1865018593) => GemBox.Document.EditingGroup.Contributors,
            _ when value == ResourceStrings.GetString(-1865018612) => GemBox.Document.EditingGroup.Editors,
            _ when value == ResourceStrings.GetString(-1865018498) => GemBox.Document.EditingGroup.Current,
            _ => GemBox.Document.EditingGroup.None,
        };
    
    /// <summary>
    /// None and unknown values are written with the shared none string, read back as None through
    /// the parser's fallback.
    /// </summary>
    public static string FormatEditingGroup(GemBox.Document.EditingGroup value) =>
        value switch
        {
            GemBox.Document.EditingGroup.Everyone => ResourceStrings.GetString(-1865018573),
            GemBox.Document.EditingGroup.Administrators => ResourceStrings.GetString(-1865018588),
            GemBox.Document.EditingGroup.Contributors => ResourceStrings.GetString(-1865018593),
            GemBox.Document.EditingGroup.Editors => ResourceStrings.GetString(-1865018612),
            GemBox.Document.EditingGroup.Current => ResourceStrings.GetString(-1865018498),
            _ => ResourceStrings.GetString(-1865193199),
        };

    /// <summary>
    /// Turns a hex character code into a one-character string, raised by 61440 for one particular
    /// font. Empty or unparsable codes give an empty string rather than throwing.
    /// </summary>
    public static string ParseSymbolCharacter(string code, string fontName)
    {
        if (string.IsNullOrEmpty(code))
            return string.Empty;

        // AllowHexSpecifier on its own takes bare hex digits only, with no 0x prefix, sign or
        // surrounding whitespace, so "0x41" or " 41" fails here while "41" gives 65.
        if (!int.TryParse(code, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out int character))
            return string.Empty;

        // Set only for four-character codes for which StringExtensions.cvja returns true with 'F'
        // or with 'f'; such codes are left unshifted.
        bool alreadyInPrivateRange = code.Length == 4 && (StringExtensions.cvja(code, 'F') || StringExtensions.cvja(code, 'f'));
        // The font name is uppercased first, so its letter case does not matter, and a null font
        // name never matches. Example: code "41" with the matching font gives 65 + 61440 = 61505,
        // which is 0xF041.
        if (!alreadyInPrivateRange && fontName?.ToUpperInvariant() == ResourceStrings.GetString(-1865414201))
            character += 61440;

        // In an unchecked context the cast keeps only the low 16 bits, so a code above FFFF wraps
        // instead of producing a surrogate pair.
        return new string((char)character, 1);
    }
    
    /// <summary>
    /// Parses a percentage into a fraction, so "50" gives 0.5. Null or empty gives 0, but other
    /// unparsable text throws FormatException from double.Parse.
    /// </summary>
    public static double ParsePercentage(string value)
    {
        if (string.IsNullOrEmpty(value))
            return 0;

        // The last character is dropped only when StringExtensions.cviy(value, '%') holds; no
        // other trimming is done.
        if (StringExtensions.cviy(value, '%'))
            value = value.Substring(0, value.Length - 1);

        // Dividing by 100 turns a percent number into a fraction: 25 becomes 0.25.
        return double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) / 100;
    }
    
    /// <summary>
    /// Builds the NotSupportedException thrown by the Format and Parse methods; the message comes
    /// from MessageFormatter.FormatMessage20 with the type name and the offending value.
    /// </summary>
    public static System.NotSupportedException CreateNotSupportedException(string typeName, string value) =>
        new(MessageFormatter.FormatMessage20(typeName, value));
    
    /// <summary>
    /// Uses the full, namespace-qualified name of T as the type label.
    /// </summary>
    public static System.NotSupportedException CreateNotSupportedException<T>(string value) =>
        CreateNotSupportedException(typeof(T).FullName, value);
    
    /// <summary>
    /// Forwards value.ToString() to the string overload; a null reference-type value throws
    /// NullReferenceException before any message is built.
    /// </summary>
    public static System.NotSupportedException CreateNotSupportedException<T>(T value) =>
        CreateNotSupportedException<T>(value.ToString());

    /// <summary>
    /// Converts a length to twips: a bare number is taken in defaultUnit, a suffixed one in its own
    /// unit. Unparsable text throws ArgumentException.
    /// </summary>
    public static double ParseTwips(string value, GemBox.Document.LengthUnit defaultUnit) =>
        ConvertLength(value, defaultUnit, GemBox.Document.LengthUnit.Twip);

    /// <summary>
    /// Same as ParseTwips with points as the target unit.
    /// </summary>
    public static double ParsePoints(string value, GemBox.Document.LengthUnit defaultUnit) =>
        ConvertLength(value, defaultUnit, GemBox.Document.LengthUnit.Point);
    
    /// <summary>
    /// Throwing wrapper around TryConvertLength; the message is a resource prefix followed by the
    /// original text. A null value also throws ArgumentException here, because the Try method
    /// reports it as a failure.
    /// </summary>
    public static double ConvertLength(string value, GemBox.Document.LengthUnit sourceUnit, GemBox.Document.LengthUnit targetUnit) =>
        TryConvertLength(value, sourceUnit, targetUnit, out double result) ? result : throw new ArgumentException(ResourceStrings.GetString(-1865018528) + value);
    
    /// <summary>
    /// Non-throwing parse to points; on failure result is NaN and the return value is false.
    /// </summary>
    public static bool TryParseLength(string value, GemBox.Document.LengthUnit defaultUnit, out double result) =>
        TryConvertLength(value, defaultUnit, GemBox.Document.LengthUnit.Point, out result);
    
    /// <summary>
    /// Adapts the unit pair to the delegate overload: a bare number is converted from sourceUnit to
    /// targetUnit with LengthUnitConverter.Convert, while a suffixed number is converted from its
    /// suffix unit instead.
    /// </summary>
    public static bool TryConvertLength(string value, GemBox.Document.LengthUnit sourceUnit, GemBox.Document.LengthUnit targetUnit, out double result) =>
        TryConvertLength(value, length => GemBox.Document.LengthUnitConverter.Convert(length, sourceUnit, targetUnit), targetUnit, out result);
    
    /// <summary>
    /// Core length parser. It first tries to read the last two characters as a unit suffix and the
    /// rest as a number; if that fails it parses the whole text as a number and hands it to
    /// convertUnitless. targetUnit is used only on the suffix path; the plain-number path relies on
    /// convertUnitless alone.
    /// </summary>
    public static bool TryConvertLength(string value, System.Func<double, double> convertUnitless, GemBox.Document.LengthUnit targetUnit, out double result)
    {
        // Null cannot be parsed; NaN gives the out parameter a defined value, as the language
        // requires on every path.
        if (value == null)
        {
            result = double.NaN;
            return false;
        }

        double number;

        // Needs more than two characters so something precedes the suffix, and both tests must
        // pass, or control falls to the plain-number attempt. NumberStyles.Float allows a sign,
        // decimal point, exponent and leading or trailing whitespace, so a space between the
        // number and the suffix is accepted.
        if (value.Length > 2 && ParseUnitSuffix(value.Substring(value.Length - 2)) is GemBox.Document.LengthUnit unit &&
            double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
        {
            // Converted from the unit named by the suffix, ignoring the caller's default unit.
            result = GemBox.Document.LengthUnitConverter.Convert(number, unit, targetUnit);
            return true;
        }

        // Reached when no suffix is recognized or the part before it is not a number. A text with
        // an unknown two-letter suffix fails here too, since the whole string is then not a
        // number.
        if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
        {
            // convertUnitless supplies the default unit; through the overload above it is
            // LengthUnitConverter.Convert from sourceUnit to targetUnit.
            result = convertUnitless(number);
            return true;
        }

        // Neither form parsed, so the caller gets false with NaN.
        result = double.NaN;
        return false;
    }
    
    /// <summary>
    /// Null or empty text returns defaultValue without parsing, and unparsable text also returns
    /// defaultValue, so bad input never throws here; a parsed result is in points.
    /// </summary>
    public static double ParsePointsOrDefault(string value, GemBox.Document.LengthUnit defaultUnit, double defaultValue) =>
        string.IsNullOrEmpty(value) ? defaultValue : TryParseLength(value, defaultUnit, out double result) ? result : defaultValue;
    
    /// <summary>
    /// Uppercases the two-character suffix before comparing, so suffix case does not matter. Six
    /// units are recognized; anything else returns null, which makes the is-pattern in
    /// TryConvertLength fail.
    /// </summary>
    private static GemBox.Document.LengthUnit? ParseUnitSuffix(string suffix) =>
        suffix.ToUpperInvariant() switch
        {
            var upper when upper == ResourceStrings.GetString(-1865413114) => GemBox.Document.LengthUnit.Centimeter,
            var upper when upper == ResourceStrings.GetString(-1864960303) => GemBox.Document.LengthUnit.Millimeter,
            var upper when upper == ResourceStrings.GetString(-1865011099) => GemBox.Document.LengthUnit.Inch,
            var upper when upper == ResourceStrings.GetString(-1865011092) => GemBox.Document.LengthUnit.Point,
            var upper when upper == ResourceStrings.GetString(-1865011117) => GemBox.Document.LengthUnit.Pica,
            var upper when upper == ResourceStrings.GetString(-1865011110) => GemBox.Document.LengthUnit.Pixel,
            _ => null,
        };

    /// <summary>
    /// Holds how one value type is named, labelled, parsed and serialized. The setters are private
    /// and called only from the constructor, so the fields never change after construction.
    /// </summary>
    private sealed class ValueDescriptor
    {
        /// <summary>
        /// Key in descriptorsByName.
        /// </summary>
        private string name;
        /// <summary>
        /// Key in descriptorsByType, matched exactly against value.GetType().
        /// </summary>
        private System.Type valueType;
        /// <summary>
        /// Produces the type label SerializeValue writes; it may inspect the value, as the int
        /// entry does with its sign.
        /// </summary>
        private System.Func<object, string> formatter;
        /// <summary>
        /// Turns text back into a boxed value for ParseValueByName; any exception it throws reaches
        /// the caller.
        /// </summary>
        private System.Func<string, object> parser;
        /// <summary>
        /// Produces the text form SerializeValue writes next to the label.
        /// </summary>
        private System.Func<object, string> serializer;

        /// <summary>
        /// Stores the five parts through the private setters without null checks, so a null
        /// delegate would fail only when first invoked.
        /// </summary>
        public ValueDescriptor(string name, System.Type valueType, System.Func<object, string> formatter, System.Func<string, object> parser, System.Func<object, string> serializer)
        {
            SetName(name);
            SetValueType(valueType);
            SetFormatter(formatter);
            SetParser(parser);
            SetSerializer(serializer);
        }

        public string GetName() => name;

        private void SetName(string value) => name = value;

        public System.Type GetValueType() => valueType;

        private void SetValueType(System.Type value) => valueType = value;

        public System.Func<object, string> GetFormatter() => formatter;

        private void SetFormatter(System.Func<object, string> value) => formatter = value;

        public System.Func<string, object> GetParser() => parser;

        private void SetParser(System.Func<string, object> value) => parser = value;

        public System.Func<object, string> GetSerializer() => serializer;

        private void SetSerializer(System.Func<object, string> value) => serializer = value;
    }
}
