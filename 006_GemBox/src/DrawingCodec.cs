/*
 * Converts drawing and shape properties between their text attribute form and the document model's
 * values. Each Parse method maps a string to a length in points, a color, an enum member, a
 * fraction, an angle, a size or metadata. The matching Format method writes the string back using
 * the same resource keys. Lengths go through ParseLengthWithUnit and LengthUnitConverter.
 * Fractions accept a percent form and a 1/65536 fixed-point form. SplitDeclarations breaks a
 * semicolon list into lowercased name/value pairs, and FormatPathData serializes a CustomGeometry
 * path by path. All members are static, and the lookup table, regex and separator arrays are
 * static read-only fields.
 */
using System.Text;

/// <exclude/>
internal static class DrawingCodec
{
    /// <summary>
    /// Public object that callers can lock on; none of the methods below take this lock themselves.
    /// </summary>
    public static readonly object SyncRoot = new object();

    /// <summary>
    /// The pattern comes from a resource string. Compiled, culture-invariant matching is used;
    /// ExplicitCapture makes only named groups capture, and Singleline lets '.' cross line breaks
    /// inside metadata text.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex MetadataRegex = new System.Text.RegularExpressions.Regex(ResourceStrings.GetString(-1865011148), global::System.Text.RegularExpressions.RegexOptions.Compiled | global::System.Text.RegularExpressions.RegexOptions.CultureInvariant | global::System.Text.RegularExpressions.RegexOptions.ExplicitCapture | global::System.Text.RegularExpressions.RegexOptions.Singleline);

    /// <exclude/>
    public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> SplitDeclarations(string text, System.Text.StringBuilder remainder)
    {
        // Runs lazily as an iterator, so nothing is split and remainder is not filled until the
        // caller enumerates; a null text throws only at the first MoveNext. RemoveEmptyEntries
        // drops the pieces between doubled or trailing ';' but keeps whitespace-only pieces.
        // Example: "A: Red ;; x" yields ("a", "red") and appends " x;" to remainder.
        string[] declarations = text.Split(DeclarationSeparators, global::System.StringSplitOptions.RemoveEmptyEntries);

        for (int index = 0; index < declarations.Length; index++)
        {
            string declaration = declarations[index];

            // A count of 2 splits only at the first ':', so a value that itself contains ':' stays
            // whole in parts[1].
            string[] parts = declaration.Split(NameValueSeparators, 2);

            if (parts.Length == 2)
            {
                // Name and value are both trimmed and lowercased with the invariant culture, so
                // the caller never sees the original case of either.
                yield return new System.Collections.Generic.KeyValuePair<string, string>(parts[0].Trim().ToLowerInvariant(), parts[1].Trim().ToLowerInvariant());

                continue;
            }

            // A declaration without ':' goes to remainder untrimmed with its ';' restored, keeping
            // its order relative to other unparsed declarations.
            remainder.Append(declaration).Append(';');
        }
    }

    /// <exclude/>
    public static global::System.Text.StringBuilder AppendDeclaration(global::System.Text.StringBuilder builder, string name, string value)
    {
        // Formats under the invariant culture with a resource format string, passing name as
        // argument 0 and value as argument 1, and returns the same builder so calls can be
        // chained.
        return builder.AppendFormat(global::System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865011084), name, value);
    }

    /// <summary>
    /// Sixteen color names mapped to fixed RGB values; the OrdinalIgnoreCase comparer makes
    /// ParseColor's name lookup case-insensitive, unlike the ordinal == comparisons the enum
    /// parsers use.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, GemBox.Document.Color> NamedColors = new global::System.Collections.Generic.Dictionary<string, GemBox.Document.Color>(global::System.StringComparer.OrdinalIgnoreCase) {
            { ResourceStrings.GetString(-1865252783), new GemBox.Document.Color(0x000000) },
            { ResourceStrings.GetString(-1865254884), new GemBox.Document.Color(0xc0c0c0) },
            { ResourceStrings.GetString(-1865251482), new GemBox.Document.Color(0x808080) },
            { ResourceStrings.GetString(-1865253063), new GemBox.Document.Color(0xffffff) },
            { ResourceStrings.GetString(-1865254050), new GemBox.Document.Color(0x800000) },
            { ResourceStrings.GetString(-1865254511), new GemBox.Document.Color(0xff0000) },
            { ResourceStrings.GetString(-1865254478), new GemBox.Document.Color(0x800080) },
            { ResourceStrings.GetString(-1865251536), new GemBox.Document.Color(0xff00ff) },
            { ResourceStrings.GetString(-1865251477), new GemBox.Document.Color(0x008000) },
            { ResourceStrings.GetString(-1865254141), new GemBox.Document.Color(0x00ff00) },
            { ResourceStrings.GetString(-1865254249), new GemBox.Document.Color(0x808000) },
            { ResourceStrings.GetString(-1865253092), new GemBox.Document.Color(0xffff00) },
            { ResourceStrings.GetString(-1865254224), new GemBox.Document.Color(0x000080) },
            { ResourceStrings.GetString(-1865252688), new GemBox.Document.Color(0x0000ff) },
            { ResourceStrings.GetString(-1865254758), new GemBox.Document.Color(0x008080) },
            { ResourceStrings.GetString(-1865252846), new GemBox.Document.Color(0x00ffff) }
    };

    /// <exclude/>
    public static double ParseLengthPoints(string value, double defaultValue)
    {
        // Rounds the point value to two decimals; a bare number is read as pixels through the
        // two-argument ParseLengthWithUnit, and defaultValue comes back rounded too when parsing
        // fails.
        return global::System.Math.Round(ParseLengthWithUnit(value, defaultValue), 2);
    }

    /// <exclude/>
    public static double ParseLengthPoints(string value, GemBox.Document.LengthUnit defaultUnit, double defaultValue)
    {
        // Same rounding, with the caller choosing the unit applied to a bare number.
        return global::System.Math.Round(ParseLengthWithUnit(value, defaultUnit, defaultValue), 2);
    }

    /// <exclude/>
    public static string FormatLength(double points)
    {
        // Rounds to two decimals, formats with a resource format string under the invariant
        // culture and appends a resource unit suffix, so the output never depends on the current
        // culture's decimal separator.
        return global::System.Math.Round(points, 2).ToString(ResourceStrings.GetString(-1865224156), global::System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865412208);
    }

    /// <exclude/>
    public static string FormatLength(double points, bool inPixels)
    {
        // With inPixels false the point form above is returned; otherwise the value is converted
        // from points to pixels, rounded to two decimals and written with no format string and no
        // unit suffix.
        if (!inPixels)
        {
            return FormatLength(points);
        }

        return global::System.Math.Round(GemBox.Document.LengthUnitConverter.Convert(points, GemBox.Document.LengthUnit.Point, GemBox.Document.LengthUnit.Pixel), 2).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
    }

    private static double ParseLengthWithUnit(string value, double defaultValue)
    {
        // A bare number without a recognized suffix is taken as pixels.
        return ParseLengthWithUnit(value, GemBox.Document.LengthUnit.Pixel, defaultValue);
    }

    /// <exclude/>
    public static double ParseLengthWithUnit(string value, GemBox.Document.LengthUnit defaultUnit, double defaultValue)
    {
        double number;

        // Only text longer than two characters can carry a unit: the last two characters are tried
        // as a suffix and the rest as the number. value must not be null. Text of two characters
        // or fewer, an unknown suffix, or a prefix that is not a number all fall through to
        // parsing the whole string.
        if (value.Length > 2)
        {
            global::System.Nullable<GemBox.Document.LengthUnit> unit = ParseLengthUnit(value.Substring(value.Length - 2));

            if (unit != null && double.TryParse(value.Substring(0, value.Length - 2), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                // A number with a recognized unit is converted from that unit into points.
                return GemBox.Document.LengthUnitConverter.Convert(number, unit.Value, GemBox.Document.LengthUnit.Point);
            }
        }

        // NumberStyles.Float accepts surrounding whitespace, a sign, a decimal point and an
        // exponent but no thousands separators; a successful parse is taken in defaultUnit and
        // converted to points.
        if (double.TryParse(value, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out number))
        {
            return GemBox.Document.LengthUnitConverter.Convert(number, defaultUnit, GemBox.Document.LengthUnit.Point);
        }

        // defaultValue is returned as given, without the unit conversion both parsed branches
        // apply.
        return defaultValue;
    }

    /// <exclude/>
    public static global::System.Nullable<int> TryParseInteger(string value)
    {
        int result;

        // Returns null instead of throwing for null, non-numeric or out-of-range text; the Integer
        // style allows surrounding whitespace and a leading sign.
        if (!int.TryParse(value, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out result))
        {
            return default(global::System.Nullable<int>);
        }

        return result;
    }

    private static global::System.Nullable<GemBox.Document.LengthUnit> ParseLengthUnit(string suffix)
    {
        // The suffix is uppercased with the invariant culture before the ordinal comparisons, so
        // unit matching ignores case; an unknown suffix gives null, which sends
        // ParseLengthWithUnit to its plain-number path.
        string unit = suffix.ToUpperInvariant();

        if (unit == ResourceStrings.GetString(-1865413114)) return GemBox.Document.LengthUnit.Centimeter;
        if (unit == ResourceStrings.GetString(-1864960303)) return GemBox.Document.LengthUnit.Millimeter;
        if (unit == ResourceStrings.GetString(-1865011099)) return GemBox.Document.LengthUnit.Inch;
        if (unit == ResourceStrings.GetString(-1865011092)) return GemBox.Document.LengthUnit.Point;
        if (unit == ResourceStrings.GetString(-1865011117)) return GemBox.Document.LengthUnit.Pica;
        if (unit == ResourceStrings.GetString(-1865011110)) return GemBox.Document.LengthUnit.Pixel;

        return default(global::System.Nullable<GemBox.Document.LengthUnit>);
    }

    /// <exclude/>
    public static GemBox.Document.Drawing.ShapeType ParseShapeType(string name)
    {
        // A null name maps to Custom rather than throwing.
        if (name == null)
        {
            return GemBox.Document.Drawing.ShapeType.Custom;
        }

        // Dispatches first on length and then on one character at a fixed index (index 0 for most
        // lengths, 1 for length 10, 5 for length 13) to pick a single candidate, and only then
        // does a full case-sensitive ordinal comparison. A new name must sit under its own length
        // and the character at that branch's index, or it is never reached.
        switch (name.Length)
        {
            case 4:
                switch (name[0])
                {
                    case 'l': if (name == ResourceStrings.GetString(-1865406322)) return GemBox.Document.Drawing.ShapeType.Line; break;
                    case 'o': if (name == ResourceStrings.GetString(-1865412495)) return GemBox.Document.Drawing.ShapeType.Oval; break;
                    case 'r': if (name == ResourceStrings.GetString(-1865374129)) return GemBox.Document.Drawing.ShapeType.Rectangle; break;

                }
                break;

            case 9:
                switch (name[0])
                {
                    case 'd': if (name == ResourceStrings.GetString(-1865011135)) return GemBox.Document.Drawing.ShapeType.DownArrow; break;
                    case 'h': if (name == ResourceStrings.GetString(-1865011039)) return GemBox.Document.Drawing.ShapeType.PentagonArrow; break;
                    case 'l': if (name == ResourceStrings.GetString(-1865011023)) return GemBox.Document.Drawing.ShapeType.LeftArrow; break;
                    case 'r': if (name == ResourceStrings.GetString(-1865412506)) return GemBox.Document.Drawing.ShapeType.RoundedRectangle; break;
                    case 's': if (name == ResourceStrings.GetString(-1865011071)) return GemBox.Document.Drawing.ShapeType.SnipSingleCornerRectangle; break;
                    case 't': if (name == ResourceStrings.GetString(-1865011055)) return GemBox.Document.Drawing.ShapeType.Trapezoid; break;
                }
                break;

            case 10:
                switch (name[1])
                {
                    case 'i': if (name == ResourceStrings.GetString(-1865010959)) return GemBox.Document.Drawing.ShapeType.RightArrow; break;
                    case 't': if (name == ResourceStrings.GetString(-1865010976)) return GemBox.Document.Drawing.ShapeType.RightTriangle; break;
                }
                break;

            case 7:
                switch (name[0])
                {
                    case 'd': if (name == ResourceStrings.GetString(-1865410569)) return GemBox.Document.Drawing.ShapeType.Diamond; break;
                    case 'h': if (name == ResourceStrings.GetString(-1865011007)) return GemBox.Document.Drawing.ShapeType.Hexagon; break;
                    case 'o': if (name == ResourceStrings.GetString(-1865009357)) return GemBox.Document.Drawing.ShapeType.Octagon; break;
                    case 'u': if (name == ResourceStrings.GetString(-1865010977)) return GemBox.Document.Drawing.ShapeType.UpArrow; break;
                }
                break;

            case 16:
                switch (name[0])
                {
                    case 'f': if (name == ResourceStrings.GetString(-1865009305)) return GemBox.Document.Drawing.ShapeType.FlowchartProcess; break;
                    case 'w': if (name == ResourceStrings.GetString(-1865009394)) return GemBox.Document.Drawing.ShapeType.RectangularCallout; break;
                }
                break;

            case 13:
                // The three length-13 candidates are told apart by the character at index 5.
                switch (name[5])
                {
                    case 'D': if (name == ResourceStrings.GetString(-1865009166)) return GemBox.Document.Drawing.ShapeType.SnipDiagonalCornerRectangle; break;
                    case 'S': if (name == ResourceStrings.GetString(-1865009274)) return GemBox.Document.Drawing.ShapeType.SnipSameSideCornerRectangle; break;
                    case 'l': if (name == ResourceStrings.GetString(-1865009238)) return GemBox.Document.Drawing.ShapeType.Parallelogram; break;
                }
                break;

            case 8:
                switch (name[0])
                {
                    case 'p': if (name == ResourceStrings.GetString(-1865009170)) return GemBox.Document.Drawing.ShapeType.Pentagon; break;
                    case 't': if (name == ResourceStrings.GetString(-1865006239)) return GemBox.Document.Drawing.ShapeType.IsoscelesTriangle; break;
                }
                break;

            case 14:
                if (name == ResourceStrings.GetString(-1865009371)) return GemBox.Document.Drawing.ShapeType.LeftRightArrow;
                break;

            case 11:
                if (name == ResourceStrings.GetString(-1865009392)) return GemBox.Document.Drawing.ShapeType.UpDownArrow;
                break;

            case 21:
                if (name == ResourceStrings.GetString(-1865009328)) return GemBox.Document.Drawing.ShapeType.RoundedRectangularCallout;
                break;

            case 19:
                if (name == ResourceStrings.GetString(-1865009228)) return GemBox.Document.Drawing.ShapeType.OvalCallout;
                break;

            case 20:
                if (name == ResourceStrings.GetString(-1865009185)) return GemBox.Document.Drawing.ShapeType.FlowchartManualInput;
                break;

            case 17:
                if (name == ResourceStrings.GetString(-1865009612)) return GemBox.Document.Drawing.ShapeType.FlowchartDecision;
                break;

            case 18:
                if (name == ResourceStrings.GetString(-1865009620)) return GemBox.Document.Drawing.ShapeType.FlowchartConnector;
                break;
        }

        // Any name whose length has no branch, or that fails its full comparison, becomes Custom.
        return GemBox.Document.Drawing.ShapeType.Custom;
    }

    /// <exclude/>
    public static string FormatShapeType(GemBox.Document.Drawing.ShapeType shapeType)
    {
        // Uses the same resource keys as ParseShapeType, so each listed type round-trips through
        // the two methods.
        switch (shapeType)
        {
            case GemBox.Document.Drawing.ShapeType.Rectangle: return ResourceStrings.GetString(-1865374129);
            case GemBox.Document.Drawing.ShapeType.Line: return ResourceStrings.GetString(-1865406322);
            case GemBox.Document.Drawing.ShapeType.Oval: return ResourceStrings.GetString(-1865412495);
            case GemBox.Document.Drawing.ShapeType.RoundedRectangle: return ResourceStrings.GetString(-1865412506);
            case GemBox.Document.Drawing.ShapeType.RightArrow: return ResourceStrings.GetString(-1865010959);
            case GemBox.Document.Drawing.ShapeType.DownArrow: return ResourceStrings.GetString(-1865011135);
            case GemBox.Document.Drawing.ShapeType.LeftArrow: return ResourceStrings.GetString(-1865011023);
            case GemBox.Document.Drawing.ShapeType.UpArrow: return ResourceStrings.GetString(-1865010977);
            case GemBox.Document.Drawing.ShapeType.LeftRightArrow: return ResourceStrings.GetString(-1865009371);
            case GemBox.Document.Drawing.ShapeType.UpDownArrow: return ResourceStrings.GetString(-1865009392);
            case GemBox.Document.Drawing.ShapeType.RectangularCallout: return ResourceStrings.GetString(-1865009394);
            case GemBox.Document.Drawing.ShapeType.RoundedRectangularCallout: return ResourceStrings.GetString(-1865009328);
            case GemBox.Document.Drawing.ShapeType.OvalCallout: return ResourceStrings.GetString(-1865009228);
            case GemBox.Document.Drawing.ShapeType.PentagonArrow: return ResourceStrings.GetString(-1865011039);
            case GemBox.Document.Drawing.ShapeType.Trapezoid: return ResourceStrings.GetString(-1865011055);
            case GemBox.Document.Drawing.ShapeType.Parallelogram: return ResourceStrings.GetString(-1865009238);
            case GemBox.Document.Drawing.ShapeType.Diamond: return ResourceStrings.GetString(-1865410569);
            case GemBox.Document.Drawing.ShapeType.RightTriangle: return ResourceStrings.GetString(-1865010976);
            case GemBox.Document.Drawing.ShapeType.IsoscelesTriangle: return ResourceStrings.GetString(-1865006239);
            case GemBox.Document.Drawing.ShapeType.SnipSingleCornerRectangle: return ResourceStrings.GetString(-1865011071);
            case GemBox.Document.Drawing.ShapeType.SnipSameSideCornerRectangle: return ResourceStrings.GetString(-1865009274);
            case GemBox.Document.Drawing.ShapeType.SnipDiagonalCornerRectangle: return ResourceStrings.GetString(-1865009166);
            case GemBox.Document.Drawing.ShapeType.Pentagon: return ResourceStrings.GetString(-1865009170);
            case GemBox.Document.Drawing.ShapeType.Hexagon: return ResourceStrings.GetString(-1865011007);
            case GemBox.Document.Drawing.ShapeType.Octagon: return ResourceStrings.GetString(-1865009357);
            case GemBox.Document.Drawing.ShapeType.FlowchartManualInput: return ResourceStrings.GetString(-1865009185);
            case GemBox.Document.Drawing.ShapeType.FlowchartProcess: return ResourceStrings.GetString(-1865009305);
            case GemBox.Document.Drawing.ShapeType.FlowchartDecision: return ResourceStrings.GetString(-1865009612);
            case GemBox.Document.Drawing.ShapeType.FlowchartConnector: return ResourceStrings.GetString(-1865009620);

            // Custom and any other unlisted type write a fallback string that ParseShapeType
            // compares against none of its keys, so it reads back as Custom.
            default: return ResourceStrings.GetString(-1865409071);
        }
    }

    /// <exclude/>
    public static int ParseReferenceIndex(string reference, ShapeFormat format)
    {
        // Returns -1 for null, empty or unrecognized references and for a prefix whose tail is not
        // an integer.
        if (string.IsNullOrEmpty(reference))
        {
            return -1;
        }

        // Whitespace is trimmed and one optional leading '#' removed before the prefixes are
        // checked in order; the first prefix that matches decides.
        reference = reference.Trim();

        if (reference.StartsWith("#", global::System.StringComparison.Ordinal))
        {
            reference = reference.Substring(1);
        }

        if (reference.StartsWith(ResourceStrings.GetString(-1865413707), global::System.StringComparison.Ordinal))
        {
            // Drops eight characters, the prefix length this branch expects, and parses the rest
            // as an invariant integer; a leading sign is allowed, so "-1" in the text looks the
            // same as a failure.
            reference = reference.Substring(8);

            int index;

            if (!int.TryParse(reference, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out index))
            {
                return -1;
            }

            return index;
        }

        if (reference.StartsWith(ResourceStrings.GetString(-1865009661), global::System.StringComparison.Ordinal))
        {
            // The index comes from the supplied format rather than the text; a null id from
            // GetShapeTypeId becomes -1.
            return format.GetShapeTypeId() ?? -1;
        }

        if (reference.StartsWith(ResourceStrings.GetString(-1865009548), global::System.StringComparison.Ordinal))
        {
            // Drops ten characters for this prefix and parses the remainder the same way as the
            // first branch.
            reference = reference.Substring(10);

            int typeIndex;

            if (!int.TryParse(reference, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out typeIndex))
            {
                return -1;
            }

            return typeIndex;
        }

        return -1;
    }

    /// <exclude/>
    public static GemBox.Document.HorizontalPositionAnchor ParseHorizontalAnchor(string value, GemBox.Document.HorizontalPositionAnchor defaultValue)
    {
        // A null value, an unmatched length or a failed comparison returns defaultValue; otherwise
        // dispatch is by length and then first character, followed by an exact ordinal comparison.
        if (value != null)
        {
            switch (value.Length)
            {
                case 4:
                    switch (value[0])
                    {
                        case 'c': if (value == ResourceStrings.GetString(-1865398750)) return GemBox.Document.HorizontalPositionAnchor.Character; break;
                        case 'p': if (value == ResourceStrings.GetString(-1865398442)) return GemBox.Document.HorizontalPositionAnchor.Page; break;
                    }
                    break;

                case 17:
                    switch (value[0])
                    {
                        case 'i': if (value == ResourceStrings.GetString(-1865009484)) return GemBox.Document.HorizontalPositionAnchor.OutsideMargin; break;
                        case 'o': if (value == ResourceStrings.GetString(-1865009492)) return GemBox.Document.HorizontalPositionAnchor.InsideMargin; break;
                        case 'r': if (value == ResourceStrings.GetString(-1865009572)) return GemBox.Document.HorizontalPositionAnchor.RightMargin; break;
                    }
                    break;

                case 6:
                    if (value == ResourceStrings.GetString(-1865411092)) return GemBox.Document.HorizontalPositionAnchor.Margin;
                    break;

                case 16:
                    if (value == ResourceStrings.GetString(-1865009565)) return GemBox.Document.HorizontalPositionAnchor.LeftMargin;
                    break;
            }
        }

        return defaultValue;
    }

    /// <exclude/>
    public static GemBox.Document.HorizontalPositionAnchor ParseHorizontalAnchor(string value)
    {
        // Column is the fallback when the value is missing or unknown.
        return ParseHorizontalAnchor(value, GemBox.Document.HorizontalPositionAnchor.Column);
    }

    /// <exclude/>
    public static string FormatHorizontalAnchor(GemBox.Document.HorizontalPositionAnchor anchor)
    {
        // TopLeftCorner is written with the LeftMargin string, so it reads back as LeftMargin.
        // Column writes a string ParseHorizontalAnchor does not check, so it comes back only
        // through the one-argument overload's Column default. Any other enum value throws
        // NotSupportedException.
        switch (anchor)
        {
            case GemBox.Document.HorizontalPositionAnchor.Margin: return ResourceStrings.GetString(-1865411092);
            case GemBox.Document.HorizontalPositionAnchor.Page: return ResourceStrings.GetString(-1865398442);
            case GemBox.Document.HorizontalPositionAnchor.Character: return ResourceStrings.GetString(-1865398750);

            case GemBox.Document.HorizontalPositionAnchor.LeftMargin:
            case GemBox.Document.HorizontalPositionAnchor.TopLeftCorner: return ResourceStrings.GetString(-1865009565);

            case GemBox.Document.HorizontalPositionAnchor.RightMargin: return ResourceStrings.GetString(-1865009572);
            case GemBox.Document.HorizontalPositionAnchor.OutsideMargin: return ResourceStrings.GetString(-1865009484);
            case GemBox.Document.HorizontalPositionAnchor.InsideMargin: return ResourceStrings.GetString(-1865009492);
            case GemBox.Document.HorizontalPositionAnchor.Column: return ResourceStrings.GetString(-1865258864);

            default: throw CreateNotSupportedException<GemBox.Document.HorizontalPositionAnchor>(anchor);
        }
    }

    /// <exclude/>
    public static GemBox.Document.HorizontalPositionType ParseHorizontalPositionType(string value)
    {
        // Comparisons are ordinal and case-sensitive; null and any unmatched text give Absolute.
        if (value == ResourceStrings.GetString(-1865406415)) return GemBox.Document.HorizontalPositionType.Left;
        if (value == ResourceStrings.GetString(-1865404513)) return GemBox.Document.HorizontalPositionType.Center;
        if (value == ResourceStrings.GetString(-1865406365)) return GemBox.Document.HorizontalPositionType.Right;
        if (value == ResourceStrings.GetString(-1865409240)) return GemBox.Document.HorizontalPositionType.Inside;
        if (value == ResourceStrings.GetString(-1865409253)) return GemBox.Document.HorizontalPositionType.Outside;

        return GemBox.Document.HorizontalPositionType.Absolute;
    }

    /// <exclude/>
    public static string FormatHorizontalPositionType(GemBox.Document.HorizontalPositionType positionType)
    {
        // Absolute writes its own resource string, which the parser does not check but still maps
        // to Absolute through its fallback.
        switch (positionType)
        {
            case GemBox.Document.HorizontalPositionType.Left: return ResourceStrings.GetString(-1865406415);
            case GemBox.Document.HorizontalPositionType.Center: return ResourceStrings.GetString(-1865404513);
            case GemBox.Document.HorizontalPositionType.Right: return ResourceStrings.GetString(-1865406365);
            case GemBox.Document.HorizontalPositionType.Inside: return ResourceStrings.GetString(-1865409240);
            case GemBox.Document.HorizontalPositionType.Outside: return ResourceStrings.GetString(-1865409253);
            case GemBox.Document.HorizontalPositionType.Absolute: return ResourceStrings.GetString(-1865412567);

            default: throw CreateNotSupportedException<GemBox.Document.HorizontalPositionType>(positionType);
        }
    }

    /// <exclude/>
    public static GemBox.Document.VerticalPositionAnchor ParseVerticalAnchor(string value, GemBox.Document.VerticalPositionAnchor defaultValue)
    {
        // Same scheme as ParseHorizontalAnchor; the keys for Page, Margin and the two
        // inside/outside members are shared with it but map to the vertical enum members.
        if (value != null)
        {
            switch (value.Length)
            {
                case 4:
                    switch (value[0])
                    {
                        case 'l': if (value == ResourceStrings.GetString(-1865406322)) return GemBox.Document.VerticalPositionAnchor.Line; break;
                        case 'p': if (value == ResourceStrings.GetString(-1865398442)) return GemBox.Document.VerticalPositionAnchor.Page; break;
                    }
                    break;

                case 15:
                    if (value == ResourceStrings.GetString(-1865009532)) return GemBox.Document.VerticalPositionAnchor.TopMargin;
                    break;

                case 17:
                    switch (value[0])
                    {
                        case 'i': if (value == ResourceStrings.GetString(-1865009484)) return GemBox.Document.VerticalPositionAnchor.InsideMargin; break;
                        case 'o': if (value == ResourceStrings.GetString(-1865009492)) return GemBox.Document.VerticalPositionAnchor.OutsideMargin; break;
                    }
                    break;

                case 6:
                    if (value == ResourceStrings.GetString(-1865411092)) return GemBox.Document.VerticalPositionAnchor.Margin;
                    break;

                case 18:
                    if (value == ResourceStrings.GetString(-1865009410)) return GemBox.Document.VerticalPositionAnchor.BottomMargin;
                    break;
            }
        }

        return defaultValue;
    }

    /// <exclude/>
    public static GemBox.Document.VerticalPositionAnchor ParseVerticalAnchor(string value)
    {
        // Paragraph is the fallback for missing or unknown text.
        return ParseVerticalAnchor(value, GemBox.Document.VerticalPositionAnchor.Paragraph);
    }

    /// <exclude/>
    public static string FormatVerticalAnchor(GemBox.Document.VerticalPositionAnchor anchor)
    {
        // TopLeftCorner shares TopMargin's string and reads back as TopMargin. Paragraph writes
        // the same resource string as Column in FormatHorizontalAnchor; neither anchor parser
        // recognizes it, so each axis restores it from its own default.
        switch (anchor)
        {
            case GemBox.Document.VerticalPositionAnchor.Margin: return ResourceStrings.GetString(-1865411092);
            case GemBox.Document.VerticalPositionAnchor.Page: return ResourceStrings.GetString(-1865398442);
            case GemBox.Document.VerticalPositionAnchor.Line: return ResourceStrings.GetString(-1865406322);

            case GemBox.Document.VerticalPositionAnchor.TopMargin:
            case GemBox.Document.VerticalPositionAnchor.TopLeftCorner: return ResourceStrings.GetString(-1865009532);

            case GemBox.Document.VerticalPositionAnchor.BottomMargin: return ResourceStrings.GetString(-1865009410);
            case GemBox.Document.VerticalPositionAnchor.InsideMargin: return ResourceStrings.GetString(-1865009484);
            case GemBox.Document.VerticalPositionAnchor.OutsideMargin: return ResourceStrings.GetString(-1865009492);
            case GemBox.Document.VerticalPositionAnchor.Paragraph: return ResourceStrings.GetString(-1865258864);

            default: throw CreateNotSupportedException<GemBox.Document.VerticalPositionAnchor>(anchor);
        }
    }

    /// <exclude/>
    public static GemBox.Document.VerticalPositionType ParseVerticalPositionType(string value)
    {
        // Ordinal comparisons; the Center, Inside and Outside keys are the same as in
        // ParseHorizontalPositionType, and null or unmatched text gives Absolute.
        if (value == ResourceStrings.GetString(-1865406271)) return GemBox.Document.VerticalPositionType.Top;
        if (value == ResourceStrings.GetString(-1865404513)) return GemBox.Document.VerticalPositionType.Center;
        if (value == ResourceStrings.GetString(-1865404617)) return GemBox.Document.VerticalPositionType.Bottom;
        if (value == ResourceStrings.GetString(-1865409240)) return GemBox.Document.VerticalPositionType.Inside;
        if (value == ResourceStrings.GetString(-1865409253)) return GemBox.Document.VerticalPositionType.Outside;

        return GemBox.Document.VerticalPositionType.Absolute;
    }

    /// <exclude/>
    public static string FormatVerticalPositionType(GemBox.Document.VerticalPositionType positionType)
    {
        // Absolute writes a string the parser reaches only through its fallback.
        switch (positionType)
        {
            case GemBox.Document.VerticalPositionType.Top: return ResourceStrings.GetString(-1865406271);
            case GemBox.Document.VerticalPositionType.Center: return ResourceStrings.GetString(-1865404513);
            case GemBox.Document.VerticalPositionType.Bottom: return ResourceStrings.GetString(-1865404617);
            case GemBox.Document.VerticalPositionType.Inside: return ResourceStrings.GetString(-1865409240);
            case GemBox.Document.VerticalPositionType.Outside: return ResourceStrings.GetString(-1865409253);
            case GemBox.Document.VerticalPositionType.Absolute: return ResourceStrings.GetString(-1865412567);

            default: throw CreateNotSupportedException<GemBox.Document.VerticalPositionType>(positionType);
        }
    }

    /// <exclude/>
    public static GemBox.Document.TextWrappingStyle ParseTextWrappingStyle(string value, GemBox.Document.TextWrappingStyle defaultValue)
    {
        // Only four styles are recognized; everything else, including null, returns the caller's
        // defaultValue.
        if (value == ResourceStrings.GetString(-1865410691)) return GemBox.Document.TextWrappingStyle.Square;
        if (value == ResourceStrings.GetString(-1865411761)) return GemBox.Document.TextWrappingStyle.Through;
        if (value == ResourceStrings.GetString(-1865410723)) return GemBox.Document.TextWrappingStyle.Tight;
        if (value == ResourceStrings.GetString(-1865410720)) return GemBox.Document.TextWrappingStyle.TopAndBottom;

        return defaultValue;
    }

    /// <exclude/>
    public static string FormatTextWrappingStyle(GemBox.Document.TextWrappingStyle style)
    {
        switch (style)
        {
            case GemBox.Document.TextWrappingStyle.Square: return ResourceStrings.GetString(-1865410691);
            case GemBox.Document.TextWrappingStyle.Through: return ResourceStrings.GetString(-1865411761);
            case GemBox.Document.TextWrappingStyle.Tight: return ResourceStrings.GetString(-1865410723);
            case GemBox.Document.TextWrappingStyle.TopAndBottom: return ResourceStrings.GetString(-1865410720);

            // BehindText and InFrontOfText both write the string FormatColor uses for an empty
            // color; ParseTextWrappingStyle does not recognize it, so neither style can be
            // recovered from this value alone and parsing it returns the caller's defaultValue.
            case GemBox.Document.TextWrappingStyle.BehindText:
            case GemBox.Document.TextWrappingStyle.InFrontOfText: return ResourceStrings.GetString(-1865193199);

            default: throw CreateNotSupportedException<GemBox.Document.TextWrappingStyle>(style);
        }
    }

    /// <exclude/>
    public static GemBox.Document.WrapTextType ParseWrapTextType(string value)
    {
        // Unmatched text, including null, gives Both; the Left and Right keys are the ones
        // ParseHorizontalPositionType uses.
        if (value == ResourceStrings.GetString(-1864960387)) return GemBox.Document.WrapTextType.Largest;
        if (value == ResourceStrings.GetString(-1865406415)) return GemBox.Document.WrapTextType.Left;
        if (value == ResourceStrings.GetString(-1865406365)) return GemBox.Document.WrapTextType.Right;

        return GemBox.Document.WrapTextType.Both;
    }

    /// <exclude/>
    public static string FormatWrapTextType(GemBox.Document.WrapTextType wrapType)
    {
        // Both writes its own string, which the parser reaches through its fallback.
        switch (wrapType)
        {
            case GemBox.Document.WrapTextType.Largest: return ResourceStrings.GetString(-1864960387);
            case GemBox.Document.WrapTextType.Left: return ResourceStrings.GetString(-1865406415);
            case GemBox.Document.WrapTextType.Right: return ResourceStrings.GetString(-1865406365);
            case GemBox.Document.WrapTextType.Both: return ResourceStrings.GetString(-1865009451);

            default: throw CreateNotSupportedException<GemBox.Document.WrapTextType>(wrapType);
        }
    }

    /// <exclude/>
    public static GemBox.Document.VerticalAlignment ParseVerticalAlignment(string value)
    {
        // Two strings mean Center and four mean Bottom; anything else, including null, is Top.
        if (value == ResourceStrings.GetString(-1865411326) || value == ResourceStrings.GetString(-1865411228)) return GemBox.Document.VerticalAlignment.Center;
        if (value == ResourceStrings.GetString(-1865404617) || value == ResourceStrings.GetString(-1865411248) || value == ResourceStrings.GetString(-1865411143) || value == ResourceStrings.GetString(-1865411191)) return GemBox.Document.VerticalAlignment.Bottom;

        return GemBox.Document.VerticalAlignment.Top;
    }

    /// <exclude/>
    public static string FormatVerticalAlignment(GemBox.Document.VerticalAlignment alignment)
    {
        // Writes only the first Center string and the first Bottom string; Top and any other value
        // fall to the Top string.
        switch (alignment)
        {
            case GemBox.Document.VerticalAlignment.Center: return ResourceStrings.GetString(-1865411326);
            case GemBox.Document.VerticalAlignment.Bottom: return ResourceStrings.GetString(-1865404617);

            default: return ResourceStrings.GetString(-1865406271);
        }
    }

    /// <exclude/>
    public static GemBox.Document.Padding ParsePadding(string value)
    {
        // value must not be null. The resource string is first replaced with the same separator
        // string FormatPadding writes between sides, so both spellings split alike.
        value = value.Replace(ResourceStrings.GetString(-1865244128), ResourceStrings.GetString(-1865220891));
        // With a limit of four, any text after the third separator stays in the fourth part; an
        // empty part from two adjacent separators fails to parse and keeps that side's default.
        string[] parts = value.Split(ListSeparators, 4);

        // Defaults come from TextBoxFormat.DefaultPadding, one side at a time.
        GemBox.Document.Padding defaultPadding = GemBox.Document.Drawing.TextBoxFormat.DefaultPadding;

        if (parts != null && parts.Length > 0)
        {
            // Parts are read in left, top, right, bottom order through the pixel-default
            // ParseLengthWithUnit, so bare numbers are pixels converted to points, with no
            // rounding unlike ParseLengthPoints. Missing trailing parts keep their defaults, so a
            // two-part value sets Left and Top and keeps DefaultPadding's Right and Bottom.
            return new GemBox.Document.Padding(parts.Length > 0 ? ParseLengthWithUnit(parts[0], defaultPadding.Left) : defaultPadding.Left, parts.Length > 1 ? ParseLengthWithUnit(parts[1], defaultPadding.Top) : defaultPadding.Top, parts.Length > 2 ? ParseLengthWithUnit(parts[2], defaultPadding.Right) : defaultPadding.Right, parts.Length > 3 ? ParseLengthWithUnit(parts[3], defaultPadding.Bottom) : defaultPadding.Bottom);
        }

        return defaultPadding;
    }

    /// <exclude/>
    public static string FormatPadding(GemBox.Document.Padding padding)
    {
        // Writes the four sides in the same left, top, right, bottom order ParsePadding reads,
        // each through FormatLength with its unit suffix.
        return FormatLength(padding.Left) + ResourceStrings.GetString(-1865220891) + FormatLength(padding.Top) + ResourceStrings.GetString(-1865220891) + FormatLength(padding.Right) + ResourceStrings.GetString(-1865220891) + FormatLength(padding.Bottom);
    }

    /// <exclude/>
    public static GemBox.Document.Color ParseColor(string value, GemBox.Document.Color defaultValue)
    {
        // null or empty text returns defaultValue.
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        // A lone '#' is not treated as hex and falls through to the named lookups.
        if (value.Length > 1 && value[0] == '#')
        {
            value = value.Substring(1);

            if (value.Length == 3)
            {
                // Three digits are doubled one by one, so "#f0a" becomes "ff00aa".
                value = new string(value[0], 2) + new string(value[1], 2) + new string(value[2], 2);
            }

            // One, two, four or five digits return defaultValue; six or more are passed on
            // unchanged.
            if (value.Length < 6)
            {
                return defaultValue;
            }

            // Reading the hex digits themselves is left to DocumentEnumMapper.ParseColor.
            return DocumentEnumMapper.ParseColor(value, false);
        }

        // This is the token FormatColor writes for an empty color, so it reads back as
        // Color.Empty.
        if (value == ResourceStrings.GetString(-1865193199))
        {
            return GemBox.Document.Color.Empty;
        }

        GemBox.Document.Color color;

        // Only the first comma- or space-separated token is looked up, ignoring case, so words
        // after a color name are ignored; an unknown name returns defaultValue.
        if (NamedColors.TryGetValue(value.Split(ListSeparators)[0], out color))
        {
            return color;
        }

        return defaultValue;
    }

    /// <exclude/>
    public static string FormatColor(GemBox.Document.Color color)
    {
        // Empty colors write the token ParseColor maps back to Color.Empty; any other color is a
        // resource prefix followed by DocumentEnumMapper.FormatColor's text.
        if (color.IsEmpty)
        {
            return ResourceStrings.GetString(-1865193199);
        }

        return ResourceStrings.GetString(-1865220759) + DocumentEnumMapper.FormatColor(color, false);
    }

    /// <exclude/>
    public static double ParseFraction(string value, double defaultValue)
    {
        // Accepts three forms: a percentage, a number with an 'f' suffix counted in 1/65536 units,
        // and a plain number taken as the fraction itself. null, empty or unparsable text returns
        // defaultValue.
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        double number;

        if (value.EndsWith("%", global::System.StringComparison.Ordinal))
        {
            if (!double.TryParse(value.Substring(0, value.Length - 1), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                return defaultValue;
            }

            // Example: "50%" gives 50 / 100 = 0.5.
            return number / 100;
        }

        // The 'f' suffix is matched ignoring case.
        if (value.EndsWith("f", global::System.StringComparison.OrdinalIgnoreCase))
        {
            if (!double.TryParse(value.Substring(0, value.Length - 1), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                return defaultValue;
            }

            // Example: "32768f" gives 32768 / 65536 = 0.5.
            return number / 65536;
        }

        if (!double.TryParse(value, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out number))
        {
            return defaultValue;
        }

        return number;
    }

    /// <exclude/>
    public static string FormatFraction(double value)
    {
        // Values with at most two decimals are written plainly; others are scaled by 65536,
        // rounded to an integer and given a resource suffix. Example: 0.5 stays "0.5", while 0.333
        // rounds to 0.33, which differs, so it becomes 21823 plus the suffix (0.333 × 65536 =
        // 21823.488).
        double rounded = global::System.Math.Round(value, 2);

        if (rounded == value)
        {
            return rounded.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }

        return ((int)global::System.Math.Round(value * 65536)).ToString(global::System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865223057);
    }

    /// <exclude/>
    public static byte ParseByteFraction(string value, byte defaultValue)
    {
        // The byte default is turned into a fraction of 255 so ParseFraction can hand it back on
        // failure, and the result is scaled by 255 and truncated. Example: "50%" gives 0.5 × 255 =
        // 127.5, truncated to 127; with the default 255 a failed parse gives 1.0 × 255 = 255.
        return (byte)(ParseFraction(value, defaultValue / 255d) * 255);
    }

    /// <exclude/>
    public static byte ParseByteFraction(string value)
    {
        // Falls back to 255, the full-scale byte value.
        return ParseByteFraction(value, 255);
    }

    /// <exclude/>
    public static string FormatByteFraction(byte value)
    {
        // Writes the byte as a fraction of 255 through FormatFraction. Example: 128 gives 128 /
        // 255 ≈ 0.50196, which has more than two decimals, so it is written as 32897 plus the
        // suffix (0.50196 × 65536 ≈ 32896.5).
        return FormatFraction(value / 255d);
    }

    /// <exclude/>
    public static GemBox.Document.Drawing.DrawingMetadata ParseDrawingMetadata(string value)
    {
        // null or empty text returns null rather than an empty metadata object.
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        // The regex is tried first, and its named groups supply Title and Description; a group
        // that did not take part in the match yields an empty string, not null.
        global::System.Text.RegularExpressions.Match match = MetadataRegex.Match(value);

        if (match.Success)
        {
            return new GemBox.Document.Drawing.DrawingMetadata()
            {
                Title = match.Groups[ResourceStrings.GetString(-1865338545)].Value,
                Description = match.Groups[ResourceStrings.GetString(-1865308780)].Value
            };
        }

        // Text with this resource prefix but no regex match becomes a Title from the eighth
        // character on; the seven dropped characters are the prefix length this branch expects.
        if (value.StartsWith(ResourceStrings.GetString(-1865009446), global::System.StringComparison.Ordinal))
        {
            return new GemBox.Document.Drawing.DrawingMetadata() { Title = value.Substring(7) };
        }

        // Any other text is kept whole as the Description.
        return new GemBox.Document.Drawing.DrawingMetadata() { Description = value };
    }

    /// <exclude/>
    public static string FormatDrawingMetadata(GemBox.Document.Drawing.DrawingMetadata metadata)
    {
        // metadata must not be null. When both parts are empty the result is null rather than an
        // empty string.
        if (string.IsNullOrEmpty(metadata.Title) && string.IsNullOrEmpty(metadata.Description))
        {
            return null;
        }

        // Title alone is wrapped in a resource format string, Description alone is written as is,
        // and both together go through a second format string with Title as argument 0 and
        // Description as argument 1.
        if (string.IsNullOrEmpty(metadata.Description))
        {
            return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865009460), metadata.Title);
        }

        if (string.IsNullOrEmpty(metadata.Title))
        {
            return metadata.Description;
        }

        return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865009861), metadata.Title, metadata.Description);
    }

    /// <exclude/>
    public static double ParseRotation(string value)
    {
        // null or empty text gives 0.
        if (string.IsNullOrEmpty(value))
        {
            return 0;
        }

        bool isFixed = false;

        // A two-character resource suffix, matched ignoring case, marks the number as fixed-point
        // in 1/65536 degree; it is stripped before parsing.
        if (value.EndsWith(ResourceStrings.GetString(-1865411301), global::System.StringComparison.OrdinalIgnoreCase))
        {
            isFixed = true;

            value = value.Substring(0, value.Length - 2);
        }

        int number;

        // Only integers parse, so "45.5" yields 0; with the suffix, 2981888 becomes 2981888 /
        // 65536 = 45.5. The result goes through PolygonGeometry2.NormalizeAngle.
        if (int.TryParse(value, global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out number))
        {
            return PolygonGeometry2.NormalizeAngle(isFixed ? number / 65536d : number);
        }

        // Unparsable text gives 0, the same as no rotation.
        return 0;
    }

    /// <exclude/>
    public static string FormatRotation(double angle)
    {
        // A zero angle returns null, so callers get no value instead of "0".
        if (angle == 0)
        {
            return null;
        }

        // After NormalizeAngle, angles above 180 are shifted down by 360 and written as negative
        // values; an angle of 270 that survives normalization becomes -90.
        angle = PolygonGeometry2.NormalizeAngle(angle);

        if (angle > 180)
        {
            angle -= 360;
        }

        int number = (int)angle;
        string suffix = string.Empty;

        // A whole-degree angle is written as a plain integer; a fractional one is scaled by 65536,
        // truncated, and given the suffix ParseRotation strips. Example: 45.5 gives 45.5 × 65536 =
        // 2981888 plus the suffix.
        if (number != angle)
        {
            number = (int)(angle * 65536);

            suffix = ResourceStrings.GetString(-1865411301);
        }

        return number.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + suffix;
    }

    /// <exclude/>
    public static string FormatFlips(bool flipHorizontal, bool flipVertical)
    {
        // Each flip combination maps to its own resource token; no flip at all gives null.
        if (flipHorizontal && flipVertical)
        {
            return ResourceStrings.GetString(-1865009913);
        }

        if (flipHorizontal)
        {
            return ResourceStrings.GetString(-1865225479);
        }

        if (flipVertical)
        {
            return ResourceStrings.GetString(-1865225530);
        }

        return null;
    }

    /// <exclude/>
    public static Size2D ParseSize(string value, Size2D defaultSize)
    {
        // null returns defaultSize unchanged.
        if (value == null)
        {
            return defaultSize;
        }

        // Only commas separate and empty entries are removed, so ",5" yields one part and 5
        // becomes the width, not the height.
        string[] parts = value.Split(CommaSeparators, global::System.StringSplitOptions.RemoveEmptyEntries);

        // Each side goes through ParseLengthPoints, so bare numbers are pixels converted to points
        // and rounded to two decimals; a missing or unparsable side keeps the default's value.
        double width = parts != null && parts.Length > 0 ? ParseLengthPoints(parts[0], defaultSize.Width()) : defaultSize.Width();
        double height = parts != null && parts.Length > 1 ? ParseLengthPoints(parts[1], defaultSize.Height()) : defaultSize.Height();

        return new Size2D(width, height);
    }

    /// <exclude/>
    public static string FormatSize(Size2D size, bool inPixels)
    {
        // Writes width then height with the separator FormatPadding uses; with inPixels false each
        // carries FormatLength's unit suffix, with inPixels true neither does.
        return FormatLength(size.Width(), inPixels) + ResourceStrings.GetString(-1865220891) + FormatLength(size.Height(), inPixels);
    }

    /// <exclude/>
    public static bool IsInlineValue(string value)
    {
        // Three resource strings mark a value as not inline; anything else, including null, counts
        // as inline.
        if (value == ResourceStrings.GetString(-1865406322) || value == ResourceStrings.GetString(-1865009907) || value == ResourceStrings.GetString(-1865009794))
        {
            return false;
        }

        return true;
    }

    /// <exclude/>
    public static float ParseSpacing(string value)
    {
        // The parsed fraction is doubled and rounded to two decimals with midpoints away from
        // zero; missing or bad text gives 0. Example: "50%" gives 0.5 × 2 = 1.
        return (float)global::System.Math.Round(ParseFraction(value, 0) * 2, 2, global::System.MidpointRounding.AwayFromZero);
    }

    /// <exclude/>
    public static string FormatSpacing(float spacing)
    {
        // Halves the spacing before FormatFraction, the inverse of ParseSpacing's doubling; 1
        // becomes 0.5.
        return FormatFraction(spacing / 2f);
    }

    /// <exclude/>
    public static float ParseContrast(string value)
    {
        // A fraction below 1 maps to fraction − 1 and a fraction of 1 or more to 1 − 1/fraction,
        // keeping non-negative input in [-1, 1), then rounds to two decimals. Examples: 0.5 gives
        // -0.5, 1 gives 0, 2 gives 0.5, and missing text parses as 0 and gives -1.
        double fraction = ParseFraction(value, 0);

        return (float)global::System.Math.Round((fraction < 1 ? 0.5 * fraction : 1 - 0.5 / fraction) * 2 - 1, 2, global::System.MidpointRounding.AwayFromZero);
    }

    /// <exclude/>
    public static string FormatContrast(float contrast)
    {
        // Inverts ParseContrast: when contrast + 1 is below 1 it is the fraction directly,
        // otherwise the fraction is 1 / (2 − (contrast + 1)). Example: 0.5 gives 1 / (2 − 1.5) =
        // 2, and -0.5 gives 0.5.
        float shifted = contrast + 1;

        return FormatFraction(shifted < 1 ? shifted : 1 / (2 - shifted));
    }

    /// <exclude/>
    public static GemBox.Document.Drawing.PenJoinType ParsePenJoinType(string value)
    {
        // Unlike the other parsers there is no fallback: null or any unlisted text throws
        // NotSupportedException.
        if (value == ResourceStrings.GetString(-1865008321)) return GemBox.Document.Drawing.PenJoinType.Round;
        if (value == ResourceStrings.GetString(-1865008349)) return GemBox.Document.Drawing.PenJoinType.Bevel;
        if (value == ResourceStrings.GetString(-1864986302)) return GemBox.Document.Drawing.PenJoinType.Miter;

        throw new global::System.NotSupportedException();
    }

    /// <exclude/>
    public static string FormatPenJoinType(GemBox.Document.Drawing.PenJoinType joinType)
    {
        // Any other join type throws a plain NotSupportedException, not one built through
        // CreateNotSupportedException.
        switch (joinType)
        {
            case GemBox.Document.Drawing.PenJoinType.Round: return ResourceStrings.GetString(-1865008321);
            case GemBox.Document.Drawing.PenJoinType.Bevel: return ResourceStrings.GetString(-1865008349);
            case GemBox.Document.Drawing.PenJoinType.Miter: return ResourceStrings.GetString(-1864986302);

            default: throw new global::System.NotSupportedException();
        }
    }

    /// <exclude/>
    public static ArrowWidth ParseArrowSize(string value)
    {
        // Unmatched or null text gives Medium; the Medium key is the one ParseLineEndSize uses,
        // while the Small and Large keys differ between the two parsers.
        if (value == ResourceStrings.GetString(-1865410644)) return ArrowWidth.Small;
        if (value == ResourceStrings.GetString(-1865410636)) return ArrowWidth.Medium;
        if (value == ResourceStrings.GetString(-1865410672)) return ArrowWidth.Large;

        return ArrowWidth.Medium;
    }

    /// <exclude/>
    public static SizeCategory ParseLineEndSize(string value)
    {
        // Null or unmatched text falls back to Medium here as well.
        if (value == ResourceStrings.GetString(-1865410751)) return SizeCategory.Small;
        if (value == ResourceStrings.GetString(-1865410636)) return SizeCategory.Medium;
        if (value == ResourceStrings.GetString(-1865410649)) return SizeCategory.Large;

        return SizeCategory.Medium;
    }

    /// <exclude/>
    public static ArrowHead ParseLineEndType(string value)
    {
        // Unmatched or null text gives None; the Diamond and Oval keys are the same resource
        // strings ParseShapeType uses for those shapes.
        if (value == ResourceStrings.GetString(-1865410567)) return ArrowHead.Arrow;
        if (value == ResourceStrings.GetString(-1865410569)) return ArrowHead.Diamond;
        if (value == ResourceStrings.GetString(-1865412495)) return ArrowHead.Oval;
        if (value == ResourceStrings.GetString(-1865410683)) return ArrowHead.Stealth;
        if (value == ResourceStrings.GetString(-1865271907)) return ArrowHead.Triangle;

        return ArrowHead.None;
    }

    /// <exclude/>
    public static string FormatPathData(CustomGeometry geometry)
    {
        // Any exception thrown while walking the geometry is caught and the whole result becomes
        // null, so no partial path text is returned.
        try
        {
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();

            // Each path is written as its own run: optional no-fill and no-stroke tokens, then its
            // segments, then 'x'. After the last path an 'e' closes the output, so a geometry with
            // no paths yields just "e".
            foreach (GeometryPath path in geometry.GetPaths())
            {
                if (path.GetFillMode() == FillMode3.None)
                {
                    builder.Append(ResourceStrings.GetString(-1865009822));
                }

                if (!path.IsStroked())
                {
                    builder.Append(ResourceStrings.GetString(-1865321310));
                }

                // The current point restarts at (0, 0) for each path and is updated after every
                // segment; only the arc case reads it, to find its center, so an arc before any
                // figure is measured from (0, 0).
                long currentX = 0;
                long currentY = 0;

                using (GeometryPath.PathSegmentEnumerator segments = path.GetSegments())
                {
                    while (segments.MoveNext())
                    {
                        GeometryPath.PathSegment segment = segments.Current;

                        switch (segment.GetKind())
                        {
                            case GeometryPath.PathSegmentKind.Figure:
                                {
                                    SizePair point = segment.GetPoint(0);

                                    // Uses the interpolated Append overload with the invariant
                                    // culture; each coordinate is written in the SizePair
                                    // component's own string form, separated by the shared
                                    // separator string.
                                    builder.Append(global::System.Globalization.CultureInfo.InvariantCulture, $"{ResourceStrings.GetString(-1865225350)}{point.First()}{ResourceStrings.GetString(-1865220891)}{point.Second()}");

                                    currentX = point.First().GetValue();
                                    currentY = point.Second().GetValue();
                                }

                                break;

                            case GeometryPath.PathSegmentKind.Line:
                                {
                                    SizePair point = segment.GetPoint(0);

                                    builder.Append(global::System.Globalization.CultureInfo.InvariantCulture, $"{ResourceStrings.GetString(-1865225443)}{point.First()}{ResourceStrings.GetString(-1865220891)}{point.Second()}");

                                    currentX = point.First().GetValue();
                                    currentY = point.Second().GetValue();
                                }

                                break;

                            case GeometryPath.PathSegmentKind.Bezier:
                                {
                                    // A cubic segment carries two control points and an end point;
                                    // only the end point becomes the current point.
                                    SizePair control1 = segment.GetPoint(0),
                                       control2 = segment.GetPoint(1),
                                       end = segment.GetPoint(2);

                                    builder.Append(global::System.Globalization.CultureInfo.InvariantCulture, $"{ResourceStrings.GetString(-1865222696)}{control1.First()}{ResourceStrings.GetString(-1865220891)}{control1.Second()}{ResourceStrings.GetString(-1865220891)}{control2.First()}{ResourceStrings.GetString(-1865220891)}{control2.Second()}{ResourceStrings.GetString(-1865220891)}{end.First()}{ResourceStrings.GetString(-1865220891)}{end.Second()}");

                                    currentX = end.First().GetValue();
                                    currentY = end.Second().GetValue();
                                }

                                break;

                            case GeometryPath.PathSegmentKind.QuadraticBezier:
                                {
                                    // A quadratic segment carries one control point and an end
                                    // point, which becomes the current point.
                                    SizePair control = segment.GetPoint(0),
                                       end = segment.GetPoint(1);

                                    builder.Append(global::System.Globalization.CultureInfo.InvariantCulture, $"{ResourceStrings.GetString(-1865009815)}{control.First()}{ResourceStrings.GetString(-1865220891)}{control.Second()}{ResourceStrings.GetString(-1865220891)}{end.First()}{ResourceStrings.GetString(-1865220891)}{end.Second()}");

                                    currentX = end.First().GetValue();
                                    currentY = end.Second().GetValue();
                                }

                                break;

                            case GeometryPath.PathSegmentKind.Arc:
                                {
                                    // Point 0 holds the two radii and point 1 the start and sweep
                                    // angles.
                                    SizePair radii = segment.GetPoint(0),
                                       angles = segment.GetPoint(1);

                                    long radiusX = radii.First().GetValue(),
                                         radiusY = radii.Second().GetValue();
                                    // Angles are divided by 60000 to get degrees, and the start is
                                    // turned into radians for the center. vmlStart mirrors the
                                    // start to 360 − start and vmlSweep negates the sweep, both
                                    // scaled to 1/65536 degree, so the written arc runs in the
                                    // opposite angular direction.
                                    double startAngle = angles.First().GetValue() / 60000.0,
                                           sweepAngle = angles.Second().GetValue() / 60000.0;
                                    double startRadians = startAngle * System.Math.PI / 180.0;
                                    long vmlStart = (long)((360 - startAngle) * 65536),
                                         vmlSweep = (long)(-sweepAngle * 65536);

                                    // The center is the current point stepped back by the radii
                                    // along the start angle, with the cosine and sine terms
                                    // truncated to integers. Example: at (100, 0) with radii 100
                                    // and 100, start 0 and sweep 5400000 (90 degrees), the center
                                    // is (0, 0), vmlStart is 360 × 65536 = 23592960 and vmlSweep
                                    // is -90 × 65536 = -5898240.
                                    long centerX = currentX - (long)(radiusX * System.Math.Cos(startRadians)),
                                         centerY = currentY - (long)(radiusY * System.Math.Sin(startRadians));

                                    builder.Append(global::System.Globalization.CultureInfo.InvariantCulture, $"{ResourceStrings.GetString(-1865266820)}{centerX}{ResourceStrings.GetString(-1865220891)}{centerY}{ResourceStrings.GetString(-1865220891)}{radiusX}{ResourceStrings.GetString(-1865220891)}{radiusY}{ResourceStrings.GetString(-1865220891)}{vmlStart}{ResourceStrings.GetString(-1865220891)}{vmlSweep}");

                                    // The new current point is the arc's end on the same ellipse;
                                    // continuing the example, start + sweep = 90 degrees puts it
                                    // at (0, 100), since 100 × cos 90° truncates to 0.
                                    double endRadians = (startAngle + sweepAngle) * System.Math.PI / 180.0;

                                    currentX = centerX + (long)(radiusX * System.Math.Cos(endRadians));
                                    currentY = centerY + (long)(radiusY * System.Math.Sin(endRadians));
                                }

                                break;
                        }
                    }
                }

                // Every path is closed with 'x', even one with no segments.
                builder.Append('x');
            }

            // 'e' is written once, after all paths.
            builder.Append('e');

            return builder.ToString();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Separator sets: ';' between declarations, ':' between name and value, comma or space between
    /// list items for ParsePadding and ParseColor, and comma alone for ParseSize.
    /// </summary>
    private static readonly char[] DeclarationSeparators = new char[] { ';' };
    private static readonly char[] NameValueSeparators = new char[] { ':' };
    private static readonly char[] ListSeparators = new char[] { ',', ' ' };
    private static readonly char[] CommaSeparators = new char[] { ',' };

    private static global::System.NotSupportedException CreateNotSupportedException<T>(T value)
    {
        // Converts the value with the invariant culture; for an enum this is its member name, or
        // its number when it matches no member, and that text is passed on with the type's short
        // name.
        return CreateNotSupportedException<T>(global::System.Convert.ToString(value, global::System.Globalization.CultureInfo.InvariantCulture));
    }

    private static global::System.NotSupportedException CreateNotSupportedException<T>(string value)
    {
        return CreateNotSupportedException(typeof(T).Name, value);
    }

    private static global::System.NotSupportedException CreateNotSupportedException(string typeName, string value)
    {
        // Each NotSupportedException built here comes from
        // DocumentEnumMapper.CreateNotSupportedException, given the type name and the value's
        // text.
        return DocumentEnumMapper.CreateNotSupportedException(typeName, value);
    }
}
