/*
 * Converts style values held by a StyleNode into GemBox.Document formatting: lengths and font
 * sizes in points, colors, borders, alignment, list templates, page setup, pictures, groups and
 * form fields. Parsing runs through a few shared helpers. NumberParser splits a value into a
 * number and a unit, TryParseLengthUnit maps the absolute units for LengthUnitConverter, and
 * relative units are resolved against sizes found by walking the cuhf chain of nodes. Parsing that
 * does not depend on a node is memoized in static caches that return delegates, and each delegate
 * is then invoked with the current node. The public Apply methods scan a node's key/value pairs,
 * gather per-side border data, and write the results to the target format at the end.
 * AppendStyleProperty, and IsRightToLeft through it, write back into the node and its element, so
 * calling them changes what later reads of that node return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Tables;

internal static partial class StyleValueParser {
    /// <summary>
    /// Font-size resolvers keyed only by the raw value string. The factory receives just the
    /// string, while the delegate it returns receives the node. Parsing therefore happens once per
    /// key, and the node-relative part (inherited or root sizes) runs again on every Invoke.
    /// </summary>
    private static readonly MemoCache<string, Func<StyleNode, double?>> FontSizeResolvers = new MemoCache<string, Func<StyleNode, double?>>(50, 0, int.MaxValue, 1024, null, null, null);
    /// <summary>
    /// The key is (value, allowUnitless, percent base) because TryCreateLengthResolver captures
    /// both the flag and the base in the delegate it builds. TryParseLengthValue puts -1 in place
    /// of the base when cwao finds no '%' in the value, so bases that cannot affect the result do
    /// not create separate entries.
    /// </summary>
    private static readonly MemoCache<ValueTuple<string, bool, double>, Func<StyleNode, double?>> LengthResolvers = new MemoCache<ValueTuple<string, bool, double>, Func<StyleNode, double?>>(50, 0, int.MaxValue, 1024, null, null, null);
    /// <summary>
    /// Delegates built by CreateSizeResolver, keyed by the raw string. As in FontSizeResolvers, the
    /// node is only supplied when the delegate is invoked.
    /// </summary>
    private static readonly MemoCache<string, Func<StyleNode, double?>> SizeResolvers = new MemoCache<string, Func<StyleNode, double?>>(50, 0, int.MaxValue, 1024, null, null, null);
    /// <summary>
    /// Holds finished Color? values rather than delegates because ParseColor reads nothing from a
    /// node. A null entry records text that failed to parse, so later lookups of the same text also
    /// fail.
    /// </summary>
    private static readonly MemoCache<string, Color?> ParsedColors = new MemoCache<string, Color?>(50, 0, int.MaxValue, 1024, null, null, null);
    /// <summary>
    /// Characters trimmed from both ends of each comma-separated entry in TryGetFirstFontName:
    /// white space, line breaks and both quote characters.
    /// </summary>
    private static readonly char[] FontNameTrimChars = new char[]{'\r', '\n', '\t', ' ', '"', '\''};

    /// <summary>
    /// Resolves the node's own value under the 1684708491 key, the same key FindFontSizeNode
    /// searches for, through the cached font-size resolver. It returns false with length 0 when the
    /// delegate yields null. That happens for text that matches no branch, or when a relative
    /// unit's ancestor value itself cannot be resolved.
    /// </summary>
    internal static bool TryGetNodeLength(StyleNode node, out double length) {
        // The indexer value is both the cache key and the input to CreateFontSizeResolver. The
        // node is passed only to Invoke, so two nodes with the same text share one delegate but
        // can still get different results.
        double? value = FontSizeResolvers.bovj(node[StringTable.bmyr(1684708491)], CreateFontSizeResolver).Invoke(node);
        if (value.HasValue) {
            length = value.Value;
            return true;
        }
        length = 0d;
        return false;
    }

    /// <summary>
    /// Parses a length for this node through LengthResolvers. Example: amount 50 in the unit that
    /// TryCreateLengthResolver scales by amount / 100, with percentBase 400, resolves to 200, and
    /// the same text with base 300 gets its own entry. A NaN base leaves that unit unresolved, so
    /// the method returns false.
    /// </summary>
    internal static bool TryParseLengthValue(string value, StyleNode node, out double length, bool allowUnitless, double percentBase) {
        ValueTuple<string, bool, double> key = new ValueTuple<string, bool, double>(value, allowUnitless, StringHelper.cwao(value, '%') ? percentBase : -1d);
        // The lambda adapts the cache key back into TryCreateLengthResolver's separate arguments.
        // Item3 is the possibly substituted base, not the caller's original percentBase.
        double? result = LengthResolvers.bovj(key, (ValueTuple<string, bool, double> k, out Func<StyleNode, double?> resolver) => TryCreateLengthResolver(k.Item1, out resolver, k.Item2, k.Item3)).Invoke(node);
        // GetValueOrDefault gives 0 on failure. Callers that ignore the bool therefore receive 0,
        // which the page and table code treats as "not set".
        length = result.GetValueOrDefault();
        return result.HasValue;
    }

    /// <summary>
    /// Builds the node-taking delegate for a length string. A number with the percentage unit and a
    /// real base is captured as percentBase × amount / 100 and ignores the node. Any other number
    /// with a unit goes to CreateLengthResolver. A bare number is accepted only with allowUnitless,
    /// and is then passed with the 1684715296 key, which TryParseLengthUnit maps to pixels.
    /// Everything else gets a delegate that always yields null.
    /// </summary>
    internal static bool TryCreateLengthResolver(string value, out Func<StyleNode, double?> resolver, bool allowUnitless, double percentBase) {
        double amount;
        string unit;
        if (NumberParser.aphb(value, out amount, out unit)) {
            // The base is checked with IsNaN because callers pass double.NaN to mean "no
            // percentage base". -1 is not NaN, so a percentage reaching this point with the
            // substituted base would scale -1.
            if (unit == StringTable.bmyr(1684650758) && !double.IsNaN(percentBase)) {
                resolver = node => percentBase * (amount / 100d);
                return false;
            }
            resolver = CreateLengthResolver(amount, unit);
            return true;
        }
        // aphb handles a number with a unit and apha a bare number. With allowUnitless, "100"
        // becomes 100 pixels converted to points once, inside CreateLengthResolver.
        if (allowUnitless && NumberParser.apha(value, out amount)) {
            resolver = CreateLengthResolver(amount, StringTable.bmyr(1684715296));
            return true;
        }
        // The null-returning delegate is what makes TryParseLengthValue report false for this
        // text.
        resolver = node => null;
        return true;
    }

    /// <summary>
    /// Looks the text up in ParsedColors, parsing it with ParseColor the first time; the node plays
    /// no part. On failure the out value is set to Color.Empty. Loops that call this without
    /// checking the result therefore replace an earlier color with Color.Empty.
    /// </summary>
    internal static bool TryParseColor(string value, StyleNode node, out Color color) {
        Color? parsed = ParsedColors.bovj(value, ParseColor);
        // Color.Empty is the agreed "no color" value: ApplyBorder rejects it through ciun, and
        // ApplyCharacterFormat skips an Empty background.
        color = parsed.HasValue ? parsed.GetValueOrDefault() : Color.Empty;
        return parsed.HasValue;
    }

    /// <summary>
    /// Resolves width-like values through CreateSizeResolver. On failure size becomes 0 through
    /// GetValueOrDefault, and the border code reads a width of 0 as "no visible border".
    /// </summary>
    internal static bool TryParseSize(string value, StyleNode node, out double size) {
        double? result = SizeResolvers.bovj(value, CreateSizeResolver).Invoke(node);
        size = result.GetValueOrDefault();
        return result.HasValue;
    }

    /// <summary>
    /// NumberStyles.Integer allows leading and trailing white space and a sign, so " 10" parses.
    /// Values outside 0–255 and values with a fraction fail.
    /// </summary>
    private static bool TryParseByte(string value, out byte result) {
        return byte.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// Reads a bare number as pixels and converts it to points. ApplyTableFormat uses this for the
    /// padding attribute before building a uniform Padding.
    /// </summary>
    private static bool TryParsePixels(string value, out double points) {
        if (!NumberParser.apha(value, out points)) {
            return false;
        }
        // The conversion uses LengthUnitConverter, so the pixel-to-point ratio is whatever that
        // class defines.
        points = LengthUnitConverter.Convert(points, LengthUnit.Pixel, LengthUnit.Point);
        return true;
    }

    /// <summary>
    /// Searches from the node itself, whereas TryGetParentFontSize starts one step up the cuhf
    /// chain. Used together in CreateFontSizeResolver, the two skip the node that declares the
    /// relative size and resolve it against the next declaration above.
    /// </summary>
    private static StyleNode FindFontSizeNode(StyleNode node) {
        return FindNodeWithProperty(node, StringTable.bmyr(1684708491));
    }

    /// <summary>
    /// Maps a numeric size attribute onto seven fixed point sizes. A leading '+' or '-' makes the
    /// number relative to 3: "+2" gives 5 and so 18, "-1" gives 2 and so 9.75, and a plain "4"
    /// gives 13.5. Values of 7 or more give 36, and values below 2 give 7.5.
    /// </summary>
    private static bool TryParseHtmlFontSize(string value, out double size) {
        if (!NumberParser.apha(value, out size)) {
            return false;
        }
        // The sign is read from the original text because the parsed number loses a '+'. A leading
        // "+0" still counts as relative and becomes 3.
        char sign = value.TrimStart()[0];
        if (sign == '+' || sign == '-') {
            size = 3d + size;
        }
        // Each bound is exclusive above: 2.9 falls in the 9.75 band and 3 in the 12 band.
        if (size < 2d) {
            size = 7.5;
        } else if (size < 3d) {
            size = 9.75;
        } else if (size < 4d) {
            size = 12d;
        } else if (size < 5d) {
            size = 13.5;
        } else if (size < 6d) {
            size = 18d;
        } else if (size < 7d) {
            size = 24d;
        } else if (size >= 7d) {
            size = 36d;
        } else {
            size = 12d;
        }
        return true;
    }

    /// <summary>
    /// Turns a font-size string into a delegate. Eight keyword keys map to fixed sizes from 6.75 to
    /// 36 points. A zero amount gives 0 whatever its unit, and absolute units are converted once
    /// and captured. Three units stay node-dependent: one multiplies the inherited size, one
    /// multiplies the root size, and one scales the inherited size by amount / 100. Input that
    /// matches nothing yields a null-returning delegate.
    /// </summary>
    private static Func<StyleNode, double?> CreateFontSizeResolver(string value) {
        if (value == StringTable.bmyr(1684706389)) {
            return node => 6.75;
        }
        if (value == StringTable.bmyr(1684706431)) {
            return node => 7.5;
        }
        if (value == StringTable.bmyr(1684706311)) {
            return node => 9.75;
        }
        if (value == StringTable.bmyr(1684754737)) {
            return node => 12d;
        }
        if (value == StringTable.bmyr(1684707248)) {
            return node => 13.5;
        }
        if (value == StringTable.bmyr(1684707240)) {
            return node => 18d;
        }
        if (value == StringTable.bmyr(1684707206)) {
            return node => 24d;
        }
        if (value == StringTable.bmyr(1684693983)) {
            return node => 36d;
        }
        double amount;
        string unit;
        if (NumberParser.aphb(value, out amount, out unit)) {
            // Zero is handled before the unit is inspected, so a zero amount gives 0 even with a
            // unit that TryParseLengthUnit rejects.
            if (amount == 0d) {
                return node => 0d;
            }
            LengthUnit lengthUnit;
            // Absolute units come before the relative ones. The points value is computed outside
            // the lambda, so each invocation only returns the captured number.
            if (TryParseLengthUnit(unit, out lengthUnit)) {
                double points = LengthUnitConverter.Convert(amount, lengthUnit, LengthUnit.Point);
                return node => points;
            }
            // Example: amount 1.5 with an inherited size of 12 gives 18. The search starts at the
            // node that declares the size, so its own relative value is never multiplied by
            // itself.
            if (unit == StringTable.bmyr(1684715461)) {
                return node => {
                    double parentSize;
                    // A null from FindFontSizeNode is passed on; TryGetParentFontSize then finds
                    // no ancestor and supplies 12.
                    if (!TryGetParentFontSize(FindFontSizeNode(node), out parentSize)) {
                        return null;
                    }
                    return parentSize * amount;
                };
            }
            if (unit == StringTable.bmyr(1684693967)) {
                // Root-relative sizes skip the inherited chain entirely and use GetRootFontSize
                // through GetRootRelativeSize.
                return node => GetRootRelativeSize(node, amount);
            }
            // Example: amount 150 with an inherited size of 10 gives 10 × 1.5 = 15.
            if (unit == StringTable.bmyr(1684650758)) {
                return node => {
                    double parentSize;
                    if (!TryGetParentFontSize(FindFontSizeNode(node), out parentSize)) {
                        return null;
                    }
                    return parentSize * (amount / 100d);
                };
            }
        }
        // Keywords and units not listed above end here, and TryGetNodeLength then reports false.
        return node => null;
    }

    /// <summary>
    /// Multiplies the root font size by amount, whether or not the node itself answers cuhr for
    /// the font-size property.
    /// </summary>
    private static double GetRootRelativeSize(StyleNode node, double amount) {
        double rootSize = GetRootFontSize(node);
        if (node.cuhr(StringTable.bmyr(1684708491))) {
            return rootSize * amount;
        }
        return rootSize * amount;
    }

    /// <summary>
    /// Walks up from the first node above the given one, and resolves the first ancestor for which
    /// cuhr reports the size key. That ancestor's value may itself be relative, which recurses
    /// further up the chain. With no such ancestor, including a null start node, it reports success
    /// with 12 points, so relative sizes always have a base.
    /// </summary>
    private static bool TryGetParentFontSize(StyleNode node, out double size) {
        for (StyleNode current = node?.cuhf(); current != null; current = current.cuhf()) {
            if (current.cuhr(StringTable.bmyr(1684708491))) {
                return TryGetNodeLength(current, out size);
            }
        }
        // The fallback returns true, so callers cannot tell the default 12 apart from a declared
        // 12.
        size = 12d;
        return true;
    }

    /// <summary>
    /// Follows wov upward from the node's element until the next step is null or a RootNode, then
    /// resolves the size in that element's cqxm style. It returns 12 when there is no element or
    /// style, or when the value cannot be resolved.
    /// </summary>
    private static double GetRootFontSize(StyleNode node) {
        ElementNode element = node.cuhe();
        // The loop stops on the element just below the RootNode. wov results that are not
        // ElementNode become null through the as-cast, which ends the loop with element null.
        while (element?.wov() != null && !(element.wov() is RootNode)) {
            element = element.wov() as ElementNode;
        }
        StyleNode rootStyle = element?.cqxm();
        if (rootStyle == null) {
            return 12d;
        }
        double amount;
        string unit;
        // A root-relative value on the root itself would resolve through GetRootRelativeSize back
        // into this method. It is therefore multiplied by 12 directly instead: 1.25 gives 15.
        if (NumberParser.aphb(rootStyle[StringTable.bmyr(1684708491)], out amount, out unit) && unit == StringTable.bmyr(1684693967)) {
            return 12d * amount;
        }
        double size;
        // Any other root value, including one relative to an inherited size, goes through the
        // normal cached resolver with the root style as the node.
        if (!TryGetNodeLength(rootStyle, out size)) {
            return 12d;
        }
        return size;
    }

    /// <summary>
    /// Six absolute unit keys map to LengthUnit values. Anything else returns false, including the
    /// relative and percentage units, so each caller can try its own relative branches next.
    /// </summary>
    private static bool TryParseLengthUnit(string value, out LengthUnit unit) {
        if (value == StringTable.bmyr(1684756245)) {
            unit = LengthUnit.Point;
            return true;
        }
        if (value == StringTable.bmyr(1684715296)) {
            unit = LengthUnit.Pixel;
            return true;
        }
        if (value == StringTable.bmyr(1684715286)) {
            unit = LengthUnit.Inch;
            return true;
        }
        if (value == StringTable.bmyr(1684752713)) {
            unit = LengthUnit.Centimeter;
            return true;
        }
        if (value == StringTable.bmyr(1684715314)) {
            unit = LengthUnit.Millimeter;
            return true;
        }
        if (value == StringTable.bmyr(1684715268)) {
            unit = LengthUnit.Pica;
            return true;
        }
        // Point is only a placeholder here: every caller checks the bool before using unit.
        unit = LengthUnit.Point;
        return false;
    }

    /// <summary>
    /// Resolves width-like values. Three keyword keys map to 0.5, 1 and 2 points; the 1684754737
    /// key, which means 12 in CreateFontSizeResolver, means 1 here. Absolute units convert to
    /// points. One relative unit multiplies the node's own resolved size rather than an inherited
    /// one, and the root unit uses GetRootRelativeSize. There is no percentage branch, so
    /// percentages yield null. Example: 0.1 with the node's size 12 gives 1.2.
    /// </summary>
    private static Func<StyleNode, double?> CreateSizeResolver(string value) {
        if (value == StringTable.bmyr(1684693813)) {
            return node => 0.5;
        }
        if (value == StringTable.bmyr(1684754737)) {
            return node => 1d;
        }
        if (value == StringTable.bmyr(1684760921)) {
            return node => 2d;
        }
        double amount;
        string unit;
        if (NumberParser.aphb(value, out amount, out unit)) {
            if (amount == 0d) {
                return node => 0d;
            }
            LengthUnit lengthUnit;
            if (TryParseLengthUnit(unit, out lengthUnit)) {
                double points = LengthUnitConverter.Convert(amount, lengthUnit, LengthUnit.Point);
                return node => points;
            }
            // Uses TryGetNodeLength on the node itself, unlike the font-size resolver, so a width
            // follows the node's own computed size.
            if (unit == StringTable.bmyr(1684715461)) {
                return node => {
                    double fontSize;
                    if (!TryGetNodeLength(node, out fontSize)) {
                        return null;
                    }
                    return fontSize * amount;
                };
            }
            if (unit == StringTable.bmyr(1684693967)) {
                return node => GetRootRelativeSize(node, amount);
            }
        }
        return node => null;
    }

    /// <summary>
    /// Returns null for unknown text so callers can tell "not given" from an explicit None.
    /// ApplyBorder leaves a side untouched for null but may clear it for None. Five different keys
    /// all give Single.
    /// </summary>
    private static BorderStyle? ParseBorderStyle(string value) {
        if (value == StringTable.bmyr(1684761438) || value == StringTable.bmyr(1684693792) || value == StringTable.bmyr(1684761354) || value == StringTable.bmyr(1684693804) || value == StringTable.bmyr(1684761369)) {
            return BorderStyle.Single;
        }
        if (value == StringTable.bmyr(1684760722)) {
            return BorderStyle.Dashed;
        }
        if (value == StringTable.bmyr(1684760901)) {
            return BorderStyle.Double;
        }
        if (value == StringTable.bmyr(1684760737)) {
            return BorderStyle.Dotted;
        }
        if (value == StringTable.bmyr(1684549524)) {
            return BorderStyle.None;
        }
        return null;
    }

    /// <summary>
    /// Compares after ToLowerInvariant, so keys match without regard to case. Two keys give Center.
    /// The last two keys depend on direction: under right-to-left one gives Right and the other
    /// Left, and the other way round otherwise. Unknown text returns Left with false.
    /// </summary>
    private static bool TryParseAlignment(string value, StyleNode node, out HorizontalAlignment alignment) {
        string lower = value.ToLowerInvariant();
        if (lower == StringTable.bmyr(1684762292)) {
            alignment = HorizontalAlignment.Left;
            return true;
        }
        if (lower == StringTable.bmyr(1684762342)) {
            alignment = HorizontalAlignment.Right;
            return true;
        }
        if (lower == StringTable.bmyr(1684760858) || lower == StringTable.bmyr(1684755335)) {
            alignment = HorizontalAlignment.Center;
            return true;
        }
        if (lower == StringTable.bmyr(1684693785)) {
            alignment = HorizontalAlignment.Justify;
            return true;
        }
        // Only these direction-dependent branches call IsRightToLeft, so only they can append a
        // property to the element's style text.
        if (lower == StringTable.bmyr(1684585645)) {
            alignment = IsRightToLeft(node) ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            return true;
        }
        if (lower == StringTable.bmyr(1684734276)) {
            alignment = IsRightToLeft(node) ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            return true;
        }
        alignment = HorizontalAlignment.Left;
        return false;
    }

    /// <summary>
    /// For a number with a unit: zero or an absolute unit gives AtLeast in points. The percentage
    /// unit divides by 100 and gives Multiple, so 150 becomes 1.5. The two font-relative units keep
    /// the raw number as a Multiple, so 1.2 stays 1.2. A bare number is also a Multiple. Failure
    /// reports Exactly with false.
    /// </summary>
    private static bool TryParseLineSpacing(string value, out double spacing, out LineSpacingRule rule) {
        string unit;
        if (NumberParser.aphb(value, out spacing, out unit)) {
            // A zero line value still succeeds, giving 0 at AtLeast.
            if (spacing == 0d) {
                rule = LineSpacingRule.AtLeast;
                return true;
            }
            LengthUnit lengthUnit;
            if (TryParseLengthUnit(unit, out lengthUnit)) {
                spacing = LengthUnitConverter.Convert(spacing, lengthUnit, LengthUnit.Point);
                rule = LineSpacingRule.AtLeast;
                return true;
            }
            if (unit == StringTable.bmyr(1684650758)) {
                spacing = spacing / 100d;
                rule = LineSpacingRule.Multiple;
                return true;
            }
            // No font size is looked up for these units; the number itself becomes the multiple.
            if (unit == StringTable.bmyr(1684715461) || unit == StringTable.bmyr(1684693967)) {
                rule = LineSpacingRule.Multiple;
                return true;
            }
        } else if (NumberParser.apha(value, out spacing)) {
            rule = LineSpacingRule.Multiple;
            return true;
        }
        rule = LineSpacingRule.Exactly;
        return false;
    }

    /// <summary>
    /// Tests run in order: zero, the two relative units, then absolute units. The first relative
    /// unit multiplies the node's own resolved size, so 2 with a size of 12 gives 24. In font sizes
    /// the same unit multiplies the inherited size instead.
    /// </summary>
    private static Func<StyleNode, double?> CreateLengthResolver(double amount, string unit) {
        if (amount == 0d) {
            return node => 0d;
        }
        if (unit == StringTable.bmyr(1684715461)) {
            return node => {
                double fontSize;
                if (!TryGetNodeLength(node, out fontSize)) {
                    return null;
                }
                return fontSize * amount;
            };
        }
        if (unit == StringTable.bmyr(1684693967)) {
            return node => GetRootRelativeSize(node, amount);
        }
        LengthUnit lengthUnit;
        if (TryParseLengthUnit(unit, out lengthUnit)) {
            // Captured as a constant, so the delegate ignores the node for absolute units.
            double points = LengthUnitConverter.Convert(amount, lengthUnit, LengthUnit.Point);
            return node => points;
        }
        return node => null;
    }

    /// <summary>
    /// Takes the first non-blank entry: "  , 'A B' , C" yields A B. An empty string, or one with
    /// only separators and trim characters, returns false with null.
    /// </summary>
    private static bool TryGetFirstFontName(string value, out string fontName) {
        foreach (string part in value.Split(',')) {
            string trimmed = part.Trim(FontNameTrimChars);
            if (trimmed.Length > 0) {
                fontName = trimmed;
                return true;
            }
        }
        fontName = null;
        return false;
    }

    /// <summary>
    /// One keyword key gives 0. Zero, absolute units, the node-relative unit and the root unit give
    /// points. A false return leaves spacing holding the raw parsed number, so callers must check
    /// the result.
    /// </summary>
    private static bool TryParseLetterSpacing(string value, StyleNode node, out double spacing) {
        if (value == StringTable.bmyr(1684693990)) {
            spacing = 0d;
            return true;
        }
        string unit;
        if (NumberParser.aphb(value, out spacing, out unit)) {
            if (spacing == 0d) {
                return true;
            }
            LengthUnit lengthUnit;
            if (TryParseLengthUnit(unit, out lengthUnit)) {
                spacing = LengthUnitConverter.Convert(spacing, lengthUnit, LengthUnit.Point);
                return true;
            }
            double fontSize;
            // If the node's size cannot be resolved, the && fails and the test falls through to
            // the root unit. That does not match this unit, so the method returns false.
            if (unit == StringTable.bmyr(1684715461) && TryGetNodeLength(node, out fontSize)) {
                spacing = fontSize * spacing;
                return true;
            }
            if (unit == StringTable.bmyr(1684693967)) {
                spacing = GetRootRelativeSize(node, spacing);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Handles units like TryParseLetterSpacing, plus a percentage unit. The percentage scales the
    /// number that TryParseLineSpacing yields for the node's value under the 1684693771 key.
    /// Example: a line value of 20 points and an amount of 50 give 10.
    /// </summary>
    private static bool TryParseVerticalPosition(string value, StyleNode node, out double position) {
        string unit;
        if (NumberParser.aphb(value, out position, out unit)) {
            if (position == 0d) {
                return true;
            }
            LengthUnit lengthUnit;
            if (TryParseLengthUnit(unit, out lengthUnit)) {
                position = LengthUnitConverter.Convert(position, lengthUnit, LengthUnit.Point);
                return true;
            }
            double fontSize;
            if (unit == StringTable.bmyr(1684715461) && TryGetNodeLength(node, out fontSize)) {
                position = fontSize * position;
                return true;
            }
            if (unit == StringTable.bmyr(1684693967)) {
                position = GetRootRelativeSize(node, position);
                return true;
            }
            double lineSpacing;
            LineSpacingRule rule;
            // If the line value does not parse, the percentage cannot be resolved and the method
            // returns false.
            if (unit == StringTable.bmyr(1684650758) && TryParseLineSpacing(node[StringTable.bmyr(1684693771)], out lineSpacing, out rule)) {
                position = lineSpacing * (position / 100d);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Five keys map to underline types. Unknown text returns None with false, and both callers
    /// then leave the underline unchanged.
    /// </summary>
    private static bool TryParseUnderlineType(string value, out UnderlineType underline) {
        if (value == StringTable.bmyr(1684761438)) {
            underline = UnderlineType.Single;
            return true;
        }
        if (value == StringTable.bmyr(1684760901)) {
            underline = UnderlineType.Double;
            return true;
        }
        if (value == StringTable.bmyr(1684760737)) {
            underline = UnderlineType.Dotted;
            return true;
        }
        if (value == StringTable.bmyr(1684760722)) {
            underline = UnderlineType.Dashed;
            return true;
        }
        if (value == StringTable.bmyr(1684693881)) {
            underline = UnderlineType.Wave;
            return true;
        }
        underline = UnderlineType.None;
        return false;
    }

    /// <summary>
    /// Reads the list type through cuhu with two keys. One key picks the bullet by depth unless
    /// cuhw reports the same pair: level 0 gives Bullet, level 1 BulletCircle, and deeper levels
    /// BulletSquare. The literals "1", "a", "i", "A" and "I" sit beside table keys for the numbered
    /// styles. Unknown types report Bullet with false, and CreateListStyle then also uses Bullet.
    /// </summary>
    private static bool TryGetListTemplateType(StyleNode node, int level, out ListTemplateType template) {
        string type = node.cuhu(StringTable.bmyr(1684557837), StringTable.bmyr(1684693860));
        if (type == StringTable.bmyr(1684695425)) {
            template = ListTemplateType.BulletCircle;
            return true;
        }
        if (type == StringTable.bmyr(1684754936)) {
            template = ListTemplateType.BulletSquare;
            return true;
        }
        if (type == StringTable.bmyr(1684695450)) {
            // When cuhw holds for the pair, the plain bullet is kept at every level.
            if (node.cuhw(StringTable.bmyr(1684557837), StringTable.bmyr(1684693860))) {
                template = ListTemplateType.Bullet;
            } else if (level == 0) {
                template = ListTemplateType.Bullet;
            } else if (level == 1) {
                template = ListTemplateType.BulletCircle;
            } else {
                template = ListTemplateType.BulletSquare;
            }
            return true;
        }
        if (type == StringTable.bmyr(1684549524)) {
            template = ListTemplateType.None;
            return true;
        }
        // Case matters in these tests: "a" selects lower letters and "A" upper letters, and
        // likewise for "i" and "I".
        if (type == "1" || type == StringTable.bmyr(1684763070) || type == StringTable.bmyr(1684695538)) {
            template = ListTemplateType.NumberWithDot;
            return true;
        }
        if (type == "a" || type == StringTable.bmyr(1684695478) || type == StringTable.bmyr(1684693854)) {
            template = ListTemplateType.LowerLetterWithDot;
            return true;
        }
        if (type == "i" || type == StringTable.bmyr(1684696658)) {
            template = ListTemplateType.LowerRomanNumberWithDot;
            return true;
        }
        if (type == "A" || type == StringTable.bmyr(1684696640) || type == StringTable.bmyr(1684693836)) {
            template = ListTemplateType.UpperLetterWithDot;
            return true;
        }
        if (type == "I" || type == StringTable.bmyr(1684696700)) {
            template = ListTemplateType.UpperRomanNumberWithDot;
            return true;
        }
        template = ListTemplateType.Bullet;
        return false;
    }

    /// <summary>
    /// apgt splits the value; one or two parts are accepted, and only the first is used for all
    /// spacing. Zero, absolute units, the two relative units and bare numbers (read as pixels)
    /// succeed. Anything else, including three or more parts, returns 0 and false.
    /// </summary>
    private static bool TryParseCellSpacing(string value, StyleNode node, out double spacing) {
        string[] parts = NumberParser.apgt(value ?? string.Empty);
        if (parts.Length >= 1 && parts.Length <= 2) {
            string unit;
            if (NumberParser.aphb(parts[0], out spacing, out unit)) {
                if (spacing == 0d) {
                    return true;
                }
                LengthUnit lengthUnit;
                if (TryParseLengthUnit(unit, out lengthUnit)) {
                    spacing = LengthUnitConverter.Convert(spacing, lengthUnit, LengthUnit.Point);
                    return true;
                }
                double fontSize;
                if (unit == StringTable.bmyr(1684715461) && TryGetNodeLength(node, out fontSize)) {
                    spacing = fontSize * spacing;
                    return true;
                }
                if (unit == StringTable.bmyr(1684693967)) {
                    spacing = GetRootRelativeSize(node, spacing);
                    return true;
                }
            } else if (NumberParser.apha(parts[0], out spacing)) {
                // A unitless first part is read as pixels, matching TryParseTableWidth and
                // TryParsePixels.
                spacing = LengthUnitConverter.Convert(spacing, LengthUnit.Pixel, LengthUnit.Point);
                return true;
            }
        }
        spacing = 0d;
        return false;
    }

    /// <summary>
    /// A percentage keeps TableWidthUnit.Percentage with the raw number, so 50 stays 50.
    /// ApplyTableFormat can then still resolve it against the available width. Every other success
    /// is converted to points, and a bare number is read as pixels.
    /// </summary>
    internal static bool TryParseTableWidth(string value, StyleNode node, out TableWidth width) {
        double amount;
        string unit;
        if (NumberParser.aphb(value, out amount, out unit)) {
            // Zero is returned as zero points whatever the unit, so a zero percentage becomes a
            // point width.
            if (amount == 0d) {
                width = new TableWidth(0d, TableWidthUnit.Point);
                return true;
            }
            LengthUnit lengthUnit;
            if (TryParseLengthUnit(unit, out lengthUnit)) {
                width = new TableWidth(LengthUnitConverter.Convert(amount, lengthUnit, LengthUnit.Point), TableWidthUnit.Point);
                return true;
            }
            double fontSize;
            if (unit == StringTable.bmyr(1684715461) && TryGetNodeLength(node, out fontSize)) {
                width = new TableWidth(fontSize * amount, TableWidthUnit.Point);
                return true;
            }
            if (unit == StringTable.bmyr(1684693967)) {
                width = new TableWidth(GetRootRelativeSize(node, amount), TableWidthUnit.Point);
                return true;
            }
            // The percentage branch comes after the point units, because TryParseLengthUnit
            // rejects this unit anyway.
            if (unit == StringTable.bmyr(1684650758)) {
                width = new TableWidth(amount, TableWidthUnit.Percentage);
                return true;
            }
        } else if (NumberParser.apha(value, out amount)) {
            width = new TableWidth(LengthUnitConverter.Convert(amount, LengthUnit.Pixel, LengthUnit.Point), TableWidthUnit.Point);
            return true;
        }
        width = default(TableWidth);
        return false;
    }

    /// <summary>
    /// An inclusive search: the node itself counts when cuhr reports the property. It returns null
    /// when no node up the chain has it.
    /// </summary>
    private static StyleNode FindNodeWithProperty(StyleNode node, string property) {
        for (StyleNode current = node; current != null; current = current.cuhf()) {
            if (current.cuhr(property)) {
                return current;
            }
        }
        return null;
    }

    /// <summary>
    /// An exclusive search that starts one step up. The first match is parsed with
    /// TryParsePropertyLength in its own node's context, which may recurse again for a nested
    /// percentage.
    /// </summary>
    private static bool TryGetAncestorLength(StyleNode node, string property, out double length) {
        for (StyleNode current = node?.cuhf(); current != null; current = current.cuhf()) {
            if (current.cuhr(property)) {
                return TryParsePropertyLength(current[property], current, property, out length);
            }
        }
        length = 0d;
        return false;
    }

    /// <summary>
    /// Handles units like the other length parsers, plus a percentage unit resolved against the
    /// nearest node above the property's owner that also has the property. Example: 50 with an
    /// ancestor value of 300 points gives 150. With no such ancestor the method returns false.
    /// </summary>
    private static bool TryParsePropertyLength(string value, StyleNode node, string property, out double length) {
        string unit;
        if (NumberParser.aphb(value, out length, out unit)) {
            if (length == 0d) {
                return true;
            }
            LengthUnit lengthUnit;
            if (TryParseLengthUnit(unit, out lengthUnit)) {
                length = LengthUnitConverter.Convert(length, lengthUnit, LengthUnit.Point);
                return true;
            }
            double fontSize;
            if (unit == StringTable.bmyr(1684715461) && TryGetNodeLength(node, out fontSize)) {
                length = fontSize * length;
                return true;
            }
            if (unit == StringTable.bmyr(1684693967)) {
                length = GetRootRelativeSize(node, length);
                return true;
            }
            double ancestorLength;
            // FindNodeWithProperty finds the owner (possibly node itself), and
            // TryGetAncestorLength then starts above it. A percentage is therefore never resolved
            // against itself.
            if (unit == StringTable.bmyr(1684650758) && TryGetAncestorLength(FindNodeWithProperty(node, property), property, out ancestorLength)) {
                length = ancestorLength * (length / 100d);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Two keys select the rotated directions; any other value, null included, gives LeftToRight.
    /// </summary>
    private static TableCellTextDirection ParseTextDirection(string value) {
        if (value == StringTable.bmyr(1684647865)) {
            return TableCellTextDirection.BottomToTop;
        }
        if (value == StringTable.bmyr(1684693666)) {
            return TableCellTextDirection.TopToBottom;
        }
        return TableCellTextDirection.LeftToRight;
    }

    /// <summary>
    /// Four keys map to Bottom and three to Top. The 1684755335 key, which TryParseAlignment also
    /// treats as Center, gives Center. Unknown input returns Top with false.
    /// </summary>
    private static bool TryParseVerticalAlignment(string value, out VerticalAlignment alignment) {
        if (value == StringTable.bmyr(1684761010) || value == StringTable.bmyr(1684708504) || value == StringTable.bmyr(1684693641) || value == StringTable.bmyr(1684693659)) {
            alignment = VerticalAlignment.Bottom;
            return true;
        }
        if (value == StringTable.bmyr(1684693672) || value == StringTable.bmyr(1684762180) || value == StringTable.bmyr(1684693751)) {
            alignment = VerticalAlignment.Top;
            return true;
        }
        if (value == StringTable.bmyr(1684755335)) {
            alignment = VerticalAlignment.Center;
            return true;
        }
        alignment = VerticalAlignment.Top;
        return false;
    }

    /// <summary>
    /// Two keys map to the orientations. Unknown input returns Portrait with false, and
    /// ApplySectionSettings then leaves the orientation unchanged.
    /// </summary>
    private static bool TryParseOrientation(string value, out Orientation orientation) {
        if (value == StringTable.bmyr(1684693731)) {
            orientation = Orientation.Portrait;
            return true;
        }
        if (value == StringTable.bmyr(1684693714)) {
            orientation = Orientation.Landscape;
            return true;
        }
        orientation = Orientation.Portrait;
        return false;
    }

    /// <summary>
    /// Seven keys set a PaperType. Three others set width and height directly, converted to points:
    /// 257 × 364 mm, 182 × 257 mm and 11 × 17 inches. Unknown keys change nothing and return false,
    /// so ApplySectionSettings still honors explicit widths and heights.
    /// </summary>
    private static bool TrySetPaperSize(string value, PageSetup pageSetup) {
        if (value == StringTable.bmyr(1684693698)) {
            pageSetup.PaperType = PaperType.A3;
            return true;
        }
        if (value == StringTable.bmyr(1684693707)) {
            pageSetup.PaperType = PaperType.A4;
            return true;
        }
        if (value == StringTable.bmyr(1684693561)) {
            pageSetup.PaperType = PaperType.A5;
            return true;
        }
        if (value == StringTable.bmyr(1684693552)) {
            pageSetup.PaperType = PaperType.B4;
            return true;
        }
        if (value == StringTable.bmyr(1684693542)) {
            pageSetup.PaperType = PaperType.B5;
            return true;
        }
        if (value == StringTable.bmyr(1684693551)) {
            pageSetup.PaperType = PaperType.Letter;
            return true;
        }
        if (value == StringTable.bmyr(1684693603)) {
            pageSetup.PaperType = PaperType.Legal;
            return true;
        }
        if (value == StringTable.bmyr(1684693528)) {
            pageSetup.PageWidth = LengthUnitConverter.Convert(257d, LengthUnit.Millimeter, LengthUnit.Point);
            pageSetup.PageHeight = LengthUnitConverter.Convert(364d, LengthUnit.Millimeter, LengthUnit.Point);
            return true;
        }
        if (value == StringTable.bmyr(1684693509)) {
            pageSetup.PageWidth = LengthUnitConverter.Convert(182d, LengthUnit.Millimeter, LengthUnit.Point);
            pageSetup.PageHeight = LengthUnitConverter.Convert(257d, LengthUnit.Millimeter, LengthUnit.Point);
            return true;
        }
        if (value == StringTable.bmyr(1684693622)) {
            pageSetup.PageWidth = LengthUnitConverter.Convert(11d, LengthUnit.Inch, LengthUnit.Point);
            pageSetup.PageHeight = LengthUnitConverter.Convert(17d, LengthUnit.Inch, LengthUnit.Point);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Two keyword keys count as bold, as does any number above 550: 600 is bold, while 500 and 550
    /// are not.
    /// </summary>
    private static bool IsBoldWeight(string value) {
        double weight;
        return value == StringTable.bmyr(1684756421) || value == StringTable.bmyr(1684693615) || NumberParser.apha(value, out weight) && weight > 550d;
    }

    /// <summary>
    /// First calls AppendStyleProperty, which copies a matching element attribute into the node and
    /// the element's style text. The result then reflects that attribute too, and the style text is
    /// changed as a side effect.
    /// </summary>
    private static bool IsRightToLeft(StyleNode node) {
        AppendStyleProperty(StringTable.bmyr(1684715225), StringTable.bmyr(1684709323), node);
        return node[StringTable.bmyr(1684709323)] == StringTable.bmyr(1684736573);
    }

    /// <summary>
    /// Applies each side with its own style, color, width and space. Inside borders are applied
    /// only when insideWidth is positive, ckym holds for both inside types, and ltz accepts the
    /// four side colors. Inside borders take bottomColor. They become None when every side style is
    /// None, and Single otherwise, so a null side counts as not None.
    /// </summary>
    private static void ApplyBorders(MultipleBorders borders, BorderStyle? bottomStyle, BorderStyle? topStyle, BorderStyle? leftStyle, BorderStyle? rightStyle, Color bottomColor, Color topColor, Color leftColor, Color rightColor, double bottomWidth, double topWidth, double leftWidth, double rightWidth, double insideWidth, int bottomSpace, int topSpace, int leftSpace, int rightSpace) {
        ApplyBorder(borders, MultipleBorderTypes.Bottom, bottomStyle, bottomColor, bottomWidth, bottomSpace);
        ApplyBorder(borders, MultipleBorderTypes.Top, topStyle, topColor, topWidth, topSpace);
        ApplyBorder(borders, MultipleBorderTypes.Left, leftStyle, leftColor, leftWidth, leftSpace);
        ApplyBorder(borders, MultipleBorderTypes.Right, rightStyle, rightColor, rightWidth, rightSpace);
        if (insideWidth > 0d && borders.ckym(SingleBorderType.InsideHorizontal) && borders.ckym(SingleBorderType.InsideVertical) && CollectionHelper.ltz<Color>(new Color[]{bottomColor, topColor, leftColor, rightColor})) {
            // Nullable comparison: a null side is not equal to None, so one undeclared side makes
            // the inside borders Single.
            if (bottomStyle == BorderStyle.None && topStyle == BorderStyle.None && leftStyle == BorderStyle.None && rightStyle == BorderStyle.None) {
                ApplyBorder(borders, MultipleBorderTypes.Inside, BorderStyle.None, bottomColor, insideWidth, 0);
                return;
            }
            ApplyBorder(borders, MultipleBorderTypes.Inside, BorderStyle.Single, bottomColor, insideWidth, 0);
        }
    }

    /// <summary>
    /// A null style leaves the side untouched. A visible style needs a positive width and a color
    /// whose ciun() is above 0. Otherwise the sides are reset to None, but only if one of them
    /// currently has a style, so borders that are already empty are not rewritten.
    /// </summary>
    private static void ApplyBorder(MultipleBorders borders, MultipleBorderTypes types, BorderStyle? style, Color color, double width, int space) {
        if (!style.HasValue) {
            return;
        }
        if (style.Value != BorderStyle.None && width > 0d && color.ciun() > 0) {
            borders.ckyh(types, new SingleBorder(style.Value, color, width, space));
            return;
        }
        // ToSingleBorderTypes expands combined types such as Inside into the individual sides
        // checked here.
        if (MultipleBorders.ToSingleBorderTypes(types).Any(type => borders[type].Style != BorderStyle.None)) {
            borders.SetBorders(types, BorderStyle.None, Color.Empty, 0d);
        }
    }

    /// <summary>
    /// Adjusts only a border that exists, has a style other than None and has a nonzero width.
    /// Example: an existing space of 4 with space 2 gives 6 when addToExisting is set, and 2
    /// otherwise. The return value tells the caller whether anything changed.
    /// </summary>
    private static bool TrySetBorderSpace(MultipleBorders borders, SingleBorderType type, int space, bool addToExisting) {
        SingleBorder? border = borders.ckyj(type);
        if (!border.HasValue || border.Value.Style == BorderStyle.None || border.Value.Width == 0d) {
            return false;
        }
        borders.ckyk(type, new SingleBorder(border.Value.Style, border.Value.Color, border.Value.Width, addToExisting ? border.Value.Space + space : space));
        return true;
    }

    /// <summary>
    /// Walks the cuhf chain until a node's tag matches one of six heading keys, giving
    /// Heading1–Heading6 and levels 0–5. With no match it returns without touching the paragraph.
    /// The first time a level is seen (its appliedHeadings bit is clear), the heading style's
    /// character format is filled from a temporary element, and the bit is set so later headings at
    /// that level skip this. A null appliedHeadings skips that step but still assigns the style.
    /// </summary>
    private static void ApplyHeadingStyle(Paragraph paragraph, StyleNode node, BitArray appliedHeadings) {
        int level = -1;
        ParagraphStyle style = null;
        while (style == null) {
            string tag = node.cuhe().cqwp();
            if (tag == StringTable.bmyr(1684693932)) {
                style = (ParagraphStyle)paragraph.Document.Styles.GetOrAdd(StyleTemplateType.Heading1);
                level = 0;
            } else if (tag == StringTable.bmyr(1684693909)) {
                style = (ParagraphStyle)paragraph.Document.Styles.GetOrAdd(StyleTemplateType.Heading2);
                level = 1;
            } else if (tag == StringTable.bmyr(1684693890)) {
                style = (ParagraphStyle)paragraph.Document.Styles.GetOrAdd(StyleTemplateType.Heading3);
                level = 2;
            } else if (tag == StringTable.bmyr(1684693899)) {
                style = (ParagraphStyle)paragraph.Document.Styles.GetOrAdd(StyleTemplateType.Heading4);
                level = 3;
            } else if (tag == StringTable.bmyr(1684694000)) {
                style = (ParagraphStyle)paragraph.Document.Styles.GetOrAdd(StyleTemplateType.Heading5);
                level = 4;
            } else if (tag == StringTable.bmyr(1684694009)) {
                style = (ParagraphStyle)paragraph.Document.Styles.GetOrAdd(StyleTemplateType.Heading6);
                level = 5;
            } else if ((node = node.cuhf()) == null) {
                return;
            }
        }
        if (appliedHeadings != null && !appliedHeadings[level]) {
            // The temporary element carries only the tag and no children. It is attached to the
            // cqwt list of cqwr().ctvo() just long enough for cqxm to produce its style, then
            // removed so the tree ends as it began.
            ElementNode element = new ElementNode(node.cuhe().cqwp(), Array.Empty<Node>());
            node.cuhe().cqwr().ctvo().cqwt().Add(element);
            ApplyFontFormat(style.CharacterFormat, element.cqxm(), true, true);
            node.cuhe().cqwr().ctvo().cqwt().Remove(element);
            appliedHeadings[level] = true;
        }
        paragraph.ParagraphFormat.Style = style;
    }

    /// <summary>
    /// Parses color text and returns null on failure. aphc must find a first token, and text
    /// starting with the 1684750745 key is rejected before any branch. A '#' prefix takes hex
    /// digits, and three digits are doubled to six: "#a1c" becomes "aa11cc". A prefix ending in ')'
    /// takes byte lists, and other text is looked up by name.
    /// </summary>
    private static Color? ParseColor(string value) {
        int index = 0;
        string firstToken;
        if (NumberParser.aphc(value, ref index, out firstToken) && !value.StartsWith(StringTable.bmyr(1684750745), StringComparison.OrdinalIgnoreCase)) {
            if (value[0] == '#') {
                value = value.Substring(1);
                if (value.Length == 3) {
                    value = new string(new char[]{value[0], value[0], value[1], value[1], value[2], value[2]});
                }
                int rgb;
                // Hex is parsed into a single int for Color(int). Text that is not hex, or that
                // still has other characters after the '#' is removed, fails and falls through to
                // null.
                if (int.TryParse(value, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgb)) {
                    return new Color(rgb);
                }
            } else if (value.StartsWith(StringTable.bmyr(1684693592), StringComparison.OrdinalIgnoreCase) && StringHelper.cwaq(value, ')')) {
                string[] parts = value.Substring(4, value.Length - 5).Split(',');
                byte red, green, blue;
                if (parts.Length == 3 && TryParseByte(parts[0], out red) && TryParseByte(parts[1], out green) && TryParseByte(parts[2], out blue)) {
                    return new Color(red, green, blue);
                }
            } else if (value.StartsWith(StringTable.bmyr(1684751614), StringComparison.OrdinalIgnoreCase) && StringHelper.cwaq(value, ')')) {
                // The same shape for the 1684751614 key, with five leading characters removed and
                // a fourth part read as alpha.
                string[] parts = value.Substring(5, value.Length - 6).Split(',');
                byte red, green, blue;
                double alpha;
                if (parts.Length == 4 && TryParseByte(parts[0], out red) && TryParseByte(parts[1], out green) && TryParseByte(parts[2], out blue) && NumberParser.apha(parts[3], out alpha)) {
                    // Alpha is clamped to the 0–1 range, so 1.7 becomes 1 and -0.2 becomes 0.
                    if (alpha < 0d) {
                        alpha = 0d;
                    } else if (alpha > 1d) {
                        alpha = 1d;
                    }
                    // Alpha becomes a byte by scaling and rounding half up: 0.5 gives 127.5 + 0.5
                    // = 128 after truncation.
                    return new Color((byte)(alpha * 255d + 0.5), new Color(red, green, blue));
                }
            } else {
                int named;
                // Named lookup in ColorNameTable.agbc uses the whole text. Only if that fails is
                // the first token compared without case against the 1684711902 key, which gives
                // black with alpha 0.
                if (ColorNameTable.agbc.TryGetValue(value, out named)) {
                    return new Color(named);
                }
                if (firstToken.Equals(StringTable.bmyr(1684711902), StringComparison.OrdinalIgnoreCase)) {
                    return new Color((byte)0, Color.Black);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Space before is suppressed only when cuht reports the property for the node and the
    /// paragraph is first in the cnwj list of a table cell. In every other case it applies,
    /// including a paragraph with no parent.
    /// </summary>
    private static bool ShouldApplySpaceBefore(Paragraph paragraph, StyleNode node, string property) {
        return !node.cuht(property) || paragraph.Parent == null || paragraph.Parent.ElementType != ElementType.TableCell || ElementHelpers.cnwj(paragraph).IndexOf(paragraph) > 0;
    }

    /// <summary>
    /// For a paragraph in a table cell whose property cuht reports, this queues an action on
    /// context.afwg(). When the action runs, if the paragraph is then last in its cnwj list,
    /// SpaceAfter is set back to spaceAfter, the value before this property was added. The position
    /// check happens when the action runs, not when it is queued.
    /// </summary>
    private static void DeferSpaceAfter(Paragraph paragraph, StyleNode node, string property, StyleContext context, double spaceAfter) {
        if (node.cuht(property) && paragraph.Parent != null && paragraph.Parent.ElementType == ElementType.TableCell) {
            context.afwg().Add(() => {
                if (ElementHelpers.cnwj(paragraph).IndexOf(paragraph) == ElementHelpers.cnwj(paragraph).Count - 1) {
                    paragraph.ParagraphFormat.SpaceAfter = spaceAfter;
                }
            });
        }
    }

    /// <summary>
    /// A null node gives false, which ends both loops at the end of ApplyParagraphFormat.
    /// </summary>
    private static bool HasCharacterStyle(StyleNode node) {
        return node != null && node.cuhe().cqwp() != StringTable.bmyr(1684764633) && ColorNameTable.agbn(node.cuhe().cqwp());
    }

    /// <summary>
    /// Yields the formats reachable from an inline: one for a run or a special character, and each
    /// nested format of a hyperlink's display inlines, recursively. Other inline types yield
    /// nothing and are skipped by every caller.
    /// </summary>
    private static IEnumerable<CharacterFormat> GetCharacterFormats(Inline inline) {
        switch (inline.ElementType) {
        case ElementType.Run:
            yield return ((Run)inline).CharacterFormat;
            break;
        case ElementType.SpecialCharacter:
            yield return ((SpecialCharacter)inline).CharacterFormat;
            break;
        case ElementType.Hyperlink:
            foreach (Inline child in ((Hyperlink)inline).DisplayInlines) {
                foreach (CharacterFormat format in GetCharacterFormats(child)) {
                    yield return format;
                }
            }
            break;
        }
    }

    /// <summary>
    /// Looks for any key that starts with the 1684693575 prefix and ends with one of three
    /// suffixes, all compared without case. A null node gives false. ApplyTableCellFormat uses it
    /// to decide whether to clear a cell's borders.
    /// </summary>
    private static bool HasBorderProperties(StyleNode node) {
        if (node != null) {
            foreach (KeyValuePair<string, string> property in node) {
                if (property.Key.StartsWith(StringTable.bmyr(1684693575), StringComparison.OrdinalIgnoreCase)) {
                    if (property.Key.EndsWith(StringTable.bmyr(1684692401), StringComparison.OrdinalIgnoreCase) || property.Key.EndsWith(StringTable.bmyr(1684692386), StringComparison.OrdinalIgnoreCase) || property.Key.EndsWith(StringTable.bmyr(1684692399), StringComparison.OrdinalIgnoreCase)) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// If the element has the attribute, copies its value into the node through cuhm. It also
    /// appends the property name, the 1684649174 key, the value and the 1684649013 key to the
    /// element's style text, adding the 1684649013 key first when the existing text does not end in
    /// ';'. A second call finds the name in the style text and returns, so repeat calls add
    /// nothing.
    /// </summary>
    public static void AppendStyleProperty(string attributeName, string propertyName, StyleNode node) {
        if (node.cuhe().cqxg(attributeName)) {
            string style = node.cuhe().cqxa();
            if (!string.IsNullOrEmpty(style) && style.Contains(propertyName + StringTable.bmyr(1684649174))) {
                return;
            }
            if (!string.IsNullOrEmpty(style) && style[style.Length - 1] != ';') {
                style += StringTable.bmyr(1684649013);
            }
            string value = node.cuhe().cqxh(attributeName);
            style = style + propertyName + StringTable.bmyr(1684649174) + value + StringTable.bmyr(1684649013);
            // The node is updated as well as the style text, so reads from the same node see the
            // value without the style being re-parsed.
            node.cuhm(propertyName, value, ChangeMode.None);
            node.cuhe().cqxj(StringTable.bmyr(1684758470), style);
        }
    }

    /// <summary>
    /// Four keys, compared exactly and with case.
    /// </summary>
    public static bool IsSpacingKeyword(string value) {
        return value == StringTable.bmyr(1684692376) || value == StringTable.bmyr(1684692357) || value == StringTable.bmyr(1684692471) || value == StringTable.bmyr(1684692451);
    }

    /// <summary>
    /// Builds a ListStyle from the node's template for this level and derives a level format from
    /// ckri[0]. The 1684650930 key in its bsrc text is replaced with the level number plus one, so
    /// level 2 gives "3", and the result is stored at ckri[level]. Every level is then configured
    /// with level 0's NumberStyle.
    /// </summary>
    public static ListStyle CreateNumberedListStyle(StyleNode node, Func<string, Picture> getPicture, int level) {
        ListStyle listStyle = CreateListStyle(node, level);
        NumberStyle numberStyle = listStyle.ListLevelFormats[0].NumberStyle;
        ListFormatLevel levelFormat = listStyle.ckri[0].__n77bfbeb8ef949dc1adabe7cb();
        // The invariant culture keeps the number in ASCII digits whatever the current culture.
        levelFormat.bsrd(levelFormat.bsrc().Replace(StringTable.bmyr(1684650930), (level + 1).ToString(CultureInfo.InvariantCulture)));
        listStyle.ckri[level] = levelFormat;
        foreach (ListLevelFormat format in listStyle.ListLevelFormats) {
            ConfigureListLevel(node, format, numberStyle, getPicture);
        }
        return listStyle;
    }

    private static ListStyle CreateListStyle(StyleNode node, int level) {
        ListTemplateType template;
        if (!TryGetListTemplateType(node, level, out template)) {
            return new ListStyle(ListTemplateType.Bullet);
        }
        return new ListStyle(template);
    }

    /// <summary>
    /// Roman numbering gets right alignment with text position 9; other styles get left alignment
    /// with 18. Only the Bullet style asks getPicture for a picture, using the node's value under
    /// the 1684692462 key. A null picture leaves BulletPicture as it was.
    /// </summary>
    private static void ConfigureListLevel(StyleNode node, ListLevelFormat format, NumberStyle numberStyle, Func<string, Picture> getPicture) {
        bool isRoman = numberStyle == NumberStyle.UpperRoman || numberStyle == NumberStyle.LowerRoman;
        HorizontalAlignment alignment = isRoman ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        int textPosition = isRoman ? 9 : 18;
        Picture bulletPicture = numberStyle == NumberStyle.Bullet ? getPicture.Invoke(node[StringTable.bmyr(1684692462)]) : null;
        format.NumberStyle = numberStyle;
        format.Alignment = alignment;
        format.TextPosition = textPosition;
        if (bulletPicture != null) {
            format.BulletPicture = bulletPicture;
        }
    }

    /// <summary>
    /// Re-derives the number style for one level from the node's template, using
    /// TryGetListTemplateType's level rule, and configures only that level of an existing
    /// ListStyle.
    /// </summary>
    public static void ConfigureListLevelAt(StyleNode node, ListStyle listStyle, Func<string, Picture> getPicture, int level) {
        NumberStyle numberStyle = CreateListStyle(node, level).ListLevelFormats[0].NumberStyle;
        ConfigureListLevel(node, listStyle.ListLevelFormats[level], numberStyle, getPicture);
    }

    /// <summary>
    /// True only when the node names a known template and it equals what ckpm() reports for that
    /// level. Unknown types never match.
    /// </summary>
    public static bool IsListTemplateMatch(StyleNode node, int level, ListStyle listStyle) {
        ListTemplateType template;
        return TryGetListTemplateType(node, level, out template) && template == listStyle.ListLevelFormats[level].ckpm();
    }

    /// <summary>
    /// Applies font settings first, then scans the pairs for vertical position, text decoration and
    /// a border. It then looks up a background, applies the flags that follow the inherited rule,
    /// and finally the border. Each flag is written only when applyInherited holds, and under one
    /// guard: write when cuht reports false, or when force or cuhs holds and the value differs.
    /// </summary>
    public static void ApplyCharacterFormat(CharacterFormat format, StyleNode node, bool applyInherited, bool force) {
        BorderStyle? borderStyle = null;
        Color borderColor = Color.Empty;
        double borderWidth = 0d;
        ApplyFontFormat(format, node, applyInherited, force);
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684692417)) {
                double position;
                // Two keyword values give subscript and superscript. Any other value is tried as a
                // length through TryParseVerticalPosition.
                if (property.Value == StringTable.bmyr(1684693641)) {
                    format.Subscript = true;
                } else if (property.Value == StringTable.bmyr(1684693751)) {
                    format.Superscript = true;
                } else if (TryParseVerticalPosition(property.Value, node, out position)) {
                    format.Position = position;
                }
            } else if (name == StringTable.bmyr(1684692282)) {
                // One decoration value sets strikethrough, made double when the 1684692297 value
                // equals the key that ParseBorderStyle maps to Double. Underline needs the other
                // value together with a parseable type and color; if either fails, nothing is set.
                if (property.Value == StringTable.bmyr(1684692314)) {
                    if (node[StringTable.bmyr(1684692297)] == StringTable.bmyr(1684760901)) {
                        format.DoubleStrikethrough = true;
                    } else {
                        format.Strikethrough = true;
                    }
                } else {
                    UnderlineType underline;
                    Color underlineColor;
                    if (property.Value == StringTable.bmyr(1684692133) && TryParseUnderlineType(node[StringTable.bmyr(1684692297)], out underline) && TryParseColor(node[StringTable.bmyr(1684692117)], node, out underlineColor)) {
                        format.UnderlineStyle = underline;
                        format.UnderlineColor = underlineColor;
                    }
                }
            } else if (name == StringTable.bmyr(1684692241)) {
                borderStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692232)) {
                // Border width, style and color are only gathered here and applied after the loop,
                // so their order in the node does not matter.
                TryParseSize(property.Value, node, out borderWidth);
            } else if (name == StringTable.bmyr(1684692323)) {
                TryParseColor(property.Value, node, out borderColor);
            }
        }
        StyleNode current = node;
        // The background search climbs the cuhf chain while a node's 1684708679 value starts with
        // the 1684757384 key, the same test ApplyParagraphFormat uses for isInline. It stops at
        // the first node with a parseable, non-empty color. circ decides whether that color
        // becomes a highlight or a background.
        bool isInline = current[StringTable.bmyr(1684708679)].StartsWith(StringTable.bmyr(1684757384), StringComparison.OrdinalIgnoreCase);
        while (isInline) {
            Color background;
            if (TryParseColor(current[StringTable.bmyr(1684692209)], current, out background) && background != Color.Empty) {
                if (CharacterFormat.circ(background)) {
                    format.HighlightColor = background;
                    break;
                }
                format.BackgroundColor = background;
                break;
            }
            // The test is re-run for the next node up, so the first node that fails it ends the
            // search without its color being used.
            current = current.cuhf();
            isInline = current[StringTable.bmyr(1684708679)].StartsWith(StringTable.bmyr(1684757384), StringComparison.OrdinalIgnoreCase);
        }
        if (applyInherited) {
            bool value = node[StringTable.bmyr(1684708544)] == StringTable.bmyr(1684692200);
            // The guard reads: write when cuht reports false for the property, or when force or
            // cuhs holds and the format differs. The same pattern repeats for each flag below.
            if (!node.cuht(StringTable.bmyr(1684708544)) || ((force || node.cuhs(StringTable.bmyr(1684708544))) && format.AllCaps != value)) {
                format.AllCaps = value;
            }
            value = node[StringTable.bmyr(1684751724)] == StringTable.bmyr(1684692184);
            if (!node.cuht(StringTable.bmyr(1684751724)) || ((force || node.cuhs(StringTable.bmyr(1684751724))) && format.SmallCaps != value)) {
                format.SmallCaps = value;
            }
            value = node[StringTable.bmyr(1684756469)] == StringTable.bmyr(1684756458);
            if (!node.cuht(StringTable.bmyr(1684756469)) || ((force || node.cuhs(StringTable.bmyr(1684756469))) && format.Italic != value)) {
                format.Italic = value;
            }
            value = IsBoldWeight(node[StringTable.bmyr(1684756439)]);
            if (!node.cuht(StringTable.bmyr(1684756439)) || ((force || node.cuhs(StringTable.bmyr(1684756439))) && format.Bold != value)) {
                format.Bold = value;
            }
            // Hidden is true unless the 1684754480 value equals the 1684708693 key. It is also
            // true when the 1684708679 value equals the key that ParseBorderStyle maps to None.
            value = node[StringTable.bmyr(1684754480)] != StringTable.bmyr(1684708693) || node[StringTable.bmyr(1684708679)] == StringTable.bmyr(1684549524);
            if (!node.cuht(StringTable.bmyr(1684754480)) || ((force || node.cuhs(StringTable.bmyr(1684754480))) && format.Hidden != value)) {
                format.Hidden = value;
            }
            double spacing;
            // Letter spacing is applied only when cuht reports false, with no force override,
            // unlike the flags above.
            if (!node.cuht(StringTable.bmyr(1684709288)) && TryParseLetterSpacing(node[StringTable.bmyr(1684709288)], node, out spacing)) {
                format.Spacing = spacing;
            }
            // Right-to-left is only ever turned on here, never cleared.
            if (IsRightToLeft(node) && !format.RightToLeft) {
                format.RightToLeft = true;
            }
        }
        // The border is attached only when the inline test passes, a style parsed and the width is
        // positive. The color may still be Color.Empty.
        if (node[StringTable.bmyr(1684708679)].StartsWith(StringTable.bmyr(1684757384), StringComparison.OrdinalIgnoreCase) && borderStyle.HasValue && borderWidth > 0d) {
            format.Border = new SingleBorder(borderStyle.Value, borderColor, borderWidth);
        }
    }

    /// <summary>
    /// Resets spacing when includeInherited holds or the tag matches one key, then applies the
    /// heading style and borders. It next adds spacing and indentation from the node's properties,
    /// then sets alignment, line spacing, negated indentation, keep-lines and direction. Finally it
    /// formats the paragraph mark from the character-style nodes, outermost first.
    /// </summary>
    public static void ApplyParagraphFormat(Paragraph paragraph, StyleNode node, BitArray appliedHeadings, bool includeInherited, StyleContext context) {
        double length = 0d;
        ParagraphFormat format = paragraph.ParagraphFormat;
        bool isInline = node[StringTable.bmyr(1684708679)].StartsWith(StringTable.bmyr(1684757384), StringComparison.OrdinalIgnoreCase);
        // A reset to 0 means the additions below start from zero rather than from values left by
        // an earlier call.
        if (includeInherited || node.cuhe().cqwp() == StringTable.bmyr(1684764633)) {
            format.SpaceBefore = 0d;
            format.SpaceAfter = 0d;
        }
        // Captured after the reset, so a later zero value can tell whether earlier spacing
        // existed, and the deferred action can restore it.
        double spaceBefore = format.SpaceBefore;
        double spaceAfter = format.SpaceAfter;
        ApplyHeadingStyle(paragraph, node, appliedHeadings);
        // Two tags clear borders outright. Other block nodes go through csab, while inline nodes
        // leave borders alone.
        if (node.cuhe().cqwp() == StringTable.bmyr(1684693441) || node.cuhe().cqwp() == StringTable.bmyr(1684714812)) {
            format.Borders.ClearBorders();
        } else if (!isInline) {
            csab(new List<Block>(){paragraph}, node, true, !includeInherited);
        }
        foreach (KeyValuePair<string, string> property in node) {
            // Without includeInherited, properties that cuht reports are skipped, so only the
            // node's own values are added. This matters because spacing and indentation here
            // accumulate with +=.
            if (!includeInherited && node.cuht(property.Key)) {
                continue;
            }
            string name = property.Key;
            if (name == StringTable.bmyr(1684692209)) {
                Color background;
                if (!isInline && TryParseColor(property.Value, node, out background)) {
                    format.BackgroundColor = background;
                }
            } else if (name == StringTable.bmyr(1684754777)) {
                if (property.Value == StringTable.bmyr(1684559064)) {
                    format.SpaceBeforeAuto = true;
                } else if (TryParseLengthValue(property.Value, node, out length, false, double.NaN) && ShouldApplySpaceBefore(paragraph, node, property.Key)) {
                    if (length > 0d) {
                        format.SpaceBefore += length;
                    } else if (spaceBefore > 0d) {
                        format.SpaceBefore = 0d;
                    }
                }
            } else if (name == StringTable.bmyr(1684692169)) {
                if (property.Value == StringTable.bmyr(1684559064)) {
                    format.SpaceAfterAuto = true;
                } else if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    if (length > 0d) {
                        format.SpaceAfter += length;
                    } else if (spaceAfter > 0d) {
                        format.SpaceAfter = 0d;
                    }
                    // Queued only after a successful parse, with the value captured before this
                    // node's additions.
                    DeferSpaceAfter(paragraph, node, property.Key, context, spaceAfter);
                }
            } else if (name == StringTable.bmyr(1684692029)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    format.RightIndentation += length;
                }
            } else if (name == StringTable.bmyr(1684754795)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    // clht is given clhs() plus the length, the same read-add-write pattern
                    // ApplyBlockFormats uses.
                    format.clht(format.clhs() + length);
                }
            } else if (name == StringTable.bmyr(1684691975)) {
                int outlineLevel;
                // Only 1 to 9 are accepted, cast directly to OutlineLevel.
                if (NumberParser.apha(property.Value, out outlineLevel) && outlineLevel >= 1 && outlineLevel <= 9) {
                    format.OutlineLevel = (OutlineLevel)outlineLevel;
                }
            } else if (name == StringTable.bmyr(1684693235) || name == StringTable.bmyr(1684693147)) {
                if (property.Value == StringTable.bmyr(1684693281) || property.Value == StringTable.bmyr(1684734419)) {
                    format.PageBreakBefore = true;
                }
            } else if (name == StringTable.bmyr(1684693454) || name == StringTable.bmyr(1684693266)) {
                // Two values set KeepWithNext; the 1684559064 key clears it.
                if (property.Value == StringTable.bmyr(1684692055) || property.Value == StringTable.bmyr(1684692035)) {
                    format.KeepWithNext = true;
                } else if (property.Value == StringTable.bmyr(1684559064)) {
                    format.KeepWithNext = false;
                }
            } else if (name == StringTable.bmyr(1684691984) || name == StringTable.bmyr(1684692095)) {
                if (property.Value == StringTable.bmyr(1684692055) || property.Value == StringTable.bmyr(1684692035)) {
                    format.KeepLinesTogether = true;
                }
            }
        }
        HorizontalAlignment alignment;
        // Alignment is read through cuhu over an attribute key and a style key, and only when cuhs
        // reports that pair.
        if (node.cuhs(StringTable.bmyr(1684695851), StringTable.bmyr(1684693192)) && TryParseAlignment(node.cuhu(StringTable.bmyr(1684695851), StringTable.bmyr(1684693192)), node, out alignment)) {
            format.Alignment = alignment;
        }
        double lineSpacing;
        LineSpacingRule lineSpacingRule;
        // Line spacing is taken only when cuhs reports it; both the rule and the value come from
        // TryParseLineSpacing.
        if (node.cuhs(StringTable.bmyr(1684693771)) && TryParseLineSpacing(node[StringTable.bmyr(1684693771)], out lineSpacing, out lineSpacingRule)) {
            format.LineSpacing = lineSpacing;
            format.LineSpacingRule = lineSpacingRule;
        }
        if (node.cuhs(StringTable.bmyr(1684692912)) && TryParseLengthValue(node[StringTable.bmyr(1684692912)], node, out length, false, double.NaN)) {
            // clhv receives the negated length: 18 points becomes -18.
            format.clhv(-length);
        }
        // Keep-lines is also set when the bbof text for the 1684696817 key contains the 1684692902
        // key, matched as an ordinal substring.
        if (TextHelper.bbof(StringTable.bmyr(1684696817), node).IndexOf(StringTable.bmyr(1684692902), StringComparison.Ordinal) >= 0) {
            format.KeepLinesTogether = true;
        }
        // Turns right-to-left on from the node, or, for the 1684696005 tag, from the node above.
        // When clho().calx() has a value, Left and Right alignment swap; Center and Justify stay
        // as they are.
        if (!format.RightToLeft && (IsRightToLeft(node) || node.cuhe().cqwp() == StringTable.bmyr(1684696005) && IsRightToLeft(node.cuhf()))) {
            format.RightToLeft = true;
            if (format.clho().calx().HasValue) {
                if (format.Alignment == HorizontalAlignment.Left) {
                    format.Alignment = HorizontalAlignment.Right;
                } else if (format.Alignment == HorizontalAlignment.Right) {
                    format.Alignment = HorizontalAlignment.Left;
                }
            }
        }
        // Climbs to the nearest node that HasCharacterStyle accepts, and returns if there is none.
        // The loop below then collects the unbroken run of such nodes going up.
        while (!HasCharacterStyle(node)) {
            if (node == null) {
                return;
            }
            node = node.cuhf();
        }
        List<StyleNode> styleNodes = new List<StyleNode>();
        for (; HasCharacterStyle(node); node = node.cuhf()) {
            styleNodes.Add(node);
        }
        // Reversed so outer nodes apply first and inner ones overwrite them. Only the last,
        // innermost node applies the inherited flags, and includeInherited is passed as force.
        styleNodes.Reverse();
        for (int index = 0; index < styleNodes.Count; index++) {
            ApplyCharacterFormat(paragraph.CharacterFormatForParagraphMark, styleNodes[index], index == styleNodes.Count - 1, includeInherited);
        }
    }

    /// <summary>
    /// Builds table settings in this order: an attribute border width that starts every side as
    /// gray Single, background, preferred width with clamping, alignment from the attribute or the
    /// style, padding from an attribute in pixels, per-property borders and margins, cell spacing,
    /// direction, and finally borders and floating position. alignedByAttribute records that the
    /// element attribute set the alignment; the margin rules check it before overriding.
    /// </summary>
    public static void ApplyTableFormat(TableFormat format, StyleNode node, Element element, PageSetup pageSetup) {
        BorderStyle? bottomStyle = null;
        BorderStyle? topStyle = null;
        BorderStyle? leftStyle = null;
        BorderStyle? rightStyle = null;
        Color background = Color.Empty;
        Color bottomColor = Color.Empty;
        Color topColor = Color.Empty;
        Color leftColor = Color.Empty;
        Color rightColor = Color.Empty;
        double length = 0d;
        double bottomWidth = 0d;
        double topWidth = 0d;
        double leftWidth = 0d;
        double rightWidth = 0d;
        double borderWidth = 0d;
        // A positive attribute width calls cmcv and starts every side as Single gray at that
        // width. Style properties below can still replace each side.
        if ((borderWidth = node.cuhe().cqxi(StringTable.bmyr(1684692977), 0d)) > 0d) {
            format.cmcv();
            topWidth = borderWidth;
            rightWidth = borderWidth;
            bottomWidth = borderWidth;
            leftWidth = borderWidth;
            topStyle = BorderStyle.Single;
            rightStyle = BorderStyle.Single;
            bottomStyle = BorderStyle.Single;
            leftStyle = BorderStyle.Single;
            topColor = Color.Gray;
            rightColor = Color.Gray;
            bottomColor = Color.Gray;
            leftColor = Color.Gray;
        }
        // Background is read through cuhu with an attribute key and a style key.
        if (TryParseColor(node.cuhu(StringTable.bmyr(1684692962), StringTable.bmyr(1684692209)), node, out background)) {
            format.BackgroundColor = background;
        }
        TableWidth preferredWidth;
        if (TryParseTableWidth(node.cuhu(StringTable.bmyr(1684615072), StringTable.bmyr(1684615072)), node, out preferredWidth)) {
            // Non-point widths are resolved to points against the available width for the bounds
            // check only. If the check passes, the original preferredWidth, still a percentage, is
            // kept.
            double availableWidth = GetAvailableWidth(element, pageSetup);
            double width = preferredWidth.Value;
            double resolvedWidth;
            if (preferredWidth.Unit != TableWidthUnit.Point && TryParseLengthValue(node.cuhu(StringTable.bmyr(1684615072), StringTable.bmyr(1684615072)), node, out resolvedWidth, true, availableWidth)) {
                width = resolvedWidth;
            }
            double maxWidth, minWidth;
            // Missing bounds become ±double.MaxValue, so they never constrain. Both bounds allow
            // unitless values and resolve percentages against the available width.
            if (!TryParseLengthValue(node.cuhr(StringTable.bmyr(1684692972)) ? node[StringTable.bmyr(1684692972)] : string.Empty, node, out maxWidth, true, availableWidth)) {
                maxWidth = double.MaxValue;
            }
            if (!TryParseLengthValue(node.cuhr(StringTable.bmyr(1684692956)) ? node[StringTable.bmyr(1684692956)] : string.Empty, node, out minWidth, true, availableWidth)) {
                minWidth = double.MinValue;
            }
            // Example: available width 400, width 300 and max 250 with no min set (minWidth is
            // double.MinValue). 300 is above the max, so the width becomes max(min(minWidth, 400),
            // min(250, 300)) = 250 points.
            format.PreferredWidth = width >= minWidth && width <= maxWidth && width <= availableWidth ? preferredWidth : new TableWidth(Math.Max(Math.Min(minWidth, availableWidth), Math.Min(maxWidth, width)), TableWidthUnit.Point);
        }
        bool alignedByAttribute = false;
        HorizontalAlignment alignment;
        // Justify is rejected for tables. The attribute takes precedence, and the style value is
        // tried only when the attribute gives nothing usable.
        if (TryParseAlignment(node.cuhe().cqxi(StringTable.bmyr(1684695851), string.Empty), node, out alignment) && alignment != HorizontalAlignment.Justify) {
            format.Alignment = alignment;
            alignedByAttribute = true;
        } else if (TryParseAlignment(node[StringTable.bmyr(1684693192)], node, out alignment) && alignment != HorizontalAlignment.Justify) {
            format.Alignment = alignment;
        }
        // cqxi returns null for a missing attribute. apha then fails, TryParsePixels returns false
        // and padding is left unchanged.
        if (TryParsePixels(node.cuhe().cqxi(StringTable.bmyr(1684692940), (string)null), out length)) {
            format.DefaultCellPadding = new Padding(length);
        }
        // Border values are only collected here; they are applied after the loop.
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684692323)) {
                TryParseColor(property.Value, node, out topColor);
            } else if (name == StringTable.bmyr(1684692770)) {
                TryParseColor(property.Value, node, out rightColor);
            } else if (name == StringTable.bmyr(1684692841)) {
                TryParseColor(property.Value, node, out bottomColor);
            } else if (name == StringTable.bmyr(1684692635)) {
                TryParseColor(property.Value, node, out leftColor);
            } else if (name == StringTable.bmyr(1684692241)) {
                topStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692763)) {
                rightStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692807)) {
                bottomStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692723)) {
                leftStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692232)) {
                TryParseSize(property.Value, node, out topWidth);
            } else if (name == StringTable.bmyr(1684692848)) {
                TryParseSize(property.Value, node, out rightWidth);
            } else if (name == StringTable.bmyr(1684692669)) {
                TryParseSize(property.Value, node, out bottomWidth);
            } else if (name == StringTable.bmyr(1684692715)) {
                TryParseSize(property.Value, node, out leftWidth);
            } else if (name == StringTable.bmyr(1684692675)) {
                // A style alignment met during the scan replaces the earlier one, and a margin
                // handled later in the same scan can replace it again.
                if (TryParseAlignment(property.Value, node, out alignment)) {
                    format.Alignment = alignment;
                }
            } else if (name == StringTable.bmyr(1684754795)) {
                if (!alignedByAttribute && property.Value == StringTable.bmyr(1684559064)) {
                    // An auto left margin centers the table when the right margin is also auto,
                    // and right-aligns it otherwise. The right margin is read directly, so the
                    // pair works in either order.
                    format.Alignment = node[StringTable.bmyr(1684692029)] == StringTable.bmyr(1684559064) ? HorizontalAlignment.Center : HorizontalAlignment.Right;
                } else if ((!alignedByAttribute || format.Alignment == HorizontalAlignment.Center) && TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    format.Alignment = HorizontalAlignment.Left;
                    format.IndentFromLeft = length;
                }
            } else if (name == StringTable.bmyr(1684692029)) {
                if (!alignedByAttribute && property.Value == StringTable.bmyr(1684559064)) {
                    format.Alignment = node[StringTable.bmyr(1684754795)] == StringTable.bmyr(1684559064) ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                }
            } else if (name == StringTable.bmyr(1684692687)) {
                // One value turns off auto-resize. An Auto width of 0 then becomes 100 percent so
                // the table still has a width.
                if (property.Value == StringTable.bmyr(1684734705)) {
                    format.AutomaticallyResizeToFitContents = false;
                    if (format.PreferredWidth.Unit == TableWidthUnit.Auto && format.PreferredWidth.Value == 0d) {
                        format.PreferredWidth = new TableWidth(100d, TableWidthUnit.Percentage);
                    }
                }
            }
        }
        // Cell spacing is skipped when the 1684692514 value equals the 1684692500 key. Otherwise
        // it is read through cuhu with two keys.
        if (node[StringTable.bmyr(1684692514)] != StringTable.bmyr(1684692500) && TryParseCellSpacing(node.cuhu(StringTable.bmyr(1684692487), StringTable.bmyr(1684692597)), node, out length)) {
            format.DefaultCellSpacing = length;
        }
        if (IsRightToLeft(node) && !format.RightToLeft) {
            format.RightToLeft = true;
        }
        // Any declared side, including the ones started from the attribute, runs ApplyBorders with
        // the attribute width as insideWidth. All borders are cleared only when neither the
        // attribute nor any style property declared a side.
        if (topStyle.HasValue || rightStyle.HasValue || bottomStyle.HasValue || leftStyle.HasValue) {
            ApplyBorders(format.Borders, bottomStyle, topStyle, leftStyle, rightStyle, bottomColor, topColor, leftColor, rightColor, bottomWidth, topWidth, leftWidth, rightWidth, borderWidth, 0, 0, 0, 0);
        } else {
            format.Borders.ckyh(MultipleBorderTypes.All, SingleBorder.None);
        }
        // Left or right alignment from the attribute or from the 1684692675 property also floats
        // the table against the margin. Center and Justify leave positioning alone.
        if (alignedByAttribute || node.cuhs(StringTable.bmyr(1684692675))) {
            if (format.Alignment == HorizontalAlignment.Left) {
                format.Positioning.HorizontalPosition = new HorizontalPosition(HorizontalPositionType.Left, HorizontalPositionAnchor.Margin);
                format.Positioning.VerticalPosition = new VerticalPosition(VerticalPositionType.Absolute, VerticalPositionAnchor.Paragraph);
                return;
            }
            if (format.Alignment == HorizontalAlignment.Right) {
                format.Positioning.HorizontalPosition = new HorizontalPosition(HorizontalPositionType.Right, HorizontalPositionAnchor.Margin);
                format.Positioning.VerticalPosition = new VerticalPosition(VerticalPositionType.Absolute, VerticalPositionAnchor.Paragraph);
            }
        }
    }

    /// <summary>
    /// Copies two element attributes into the style first, so the loop below sees them as
    /// properties.
    /// </summary>
    public static void ApplyTableRowFormat(TableRowFormat format, StyleNode node) {
        AppendStyleProperty(StringTable.bmyr(1684695851), StringTable.bmyr(1684693192), node);
        AppendStyleProperty(StringTable.bmyr(1684692590), StringTable.bmyr(1684692417), node);
        bool hiddenByDisplay = false;
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684708679)) {
                if (property.Value == StringTable.bmyr(1684549524)) {
                    format.Hidden = true;
                    hiddenByDisplay = true;
                }
            } else if (name == StringTable.bmyr(1684615084)) {
                double height;
                if (TryParseLengthValue(property.Value, node, out height, false, double.NaN)) {
                    // Row height is a minimum (AtLeast), so content can still make the row taller.
                    format.Height = new TableRowHeight(height, TableRowHeightRule.AtLeast);
                }
            } else if (name == StringTable.bmyr(1684692095) || name == StringTable.bmyr(1684691984)) {
                if (property.Value == StringTable.bmyr(1684692055) || property.Value == StringTable.bmyr(1684692035)) {
                    format.AllowBreakAcrossPages = false;
                }
            }
        }
        // A row hidden by its own display value stays hidden. Otherwise it is hidden when either
        // of the next two nodes up has the None display value, and failing that by the 1684754480
        // value, which is written when cuht reports false or the value differs.
        if (!hiddenByDisplay) {
            if (node.cuhf()[StringTable.bmyr(1684708679)] == StringTable.bmyr(1684549524) || node.cuhf().cuhf()[StringTable.bmyr(1684708679)] == StringTable.bmyr(1684549524)) {
                format.Hidden = true;
                return;
            }
            bool hidden = node[StringTable.bmyr(1684754480)] != StringTable.bmyr(1684708693);
            if (!node.cuht(StringTable.bmyr(1684754480)) || format.Hidden != hidden) {
                format.Hidden = hidden;
            }
        }
    }

    /// <summary>
    /// Spreads row border properties over the cells. Top and bottom go to every cell, left only to
    /// the first cell and right only to the last, while inner sides get None. A side that already
    /// has a style is kept, so cell borders win. Example: with three cells, the middle one gains
    /// only top and bottom.
    /// </summary>
    public static void ApplyTableRowBorders(TableRow row, StyleNode node) {
        BorderStyle? bottomStyle = null;
        BorderStyle? topStyle = null;
        BorderStyle? leftStyle = null;
        BorderStyle? rightStyle = null;
        Color bottomColor = Color.Empty;
        Color topColor = Color.Empty;
        Color leftColor = Color.Empty;
        Color rightColor = Color.Empty;
        double bottomWidth = 0d;
        double topWidth = 0d;
        double leftWidth = 0d;
        double rightWidth = 0d;
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684692323)) {
                TryParseColor(property.Value, node, out topColor);
            } else if (name == StringTable.bmyr(1684692770)) {
                TryParseColor(property.Value, node, out rightColor);
            } else if (name == StringTable.bmyr(1684692841)) {
                TryParseColor(property.Value, node, out bottomColor);
            } else if (name == StringTable.bmyr(1684692635)) {
                TryParseColor(property.Value, node, out leftColor);
            } else if (name == StringTable.bmyr(1684692241)) {
                topStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692763)) {
                rightStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692807)) {
                bottomStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692723)) {
                leftStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692232)) {
                TryParseSize(property.Value, node, out topWidth);
            } else if (name == StringTable.bmyr(1684692848)) {
                TryParseSize(property.Value, node, out rightWidth);
            } else if (name == StringTable.bmyr(1684692669)) {
                TryParseSize(property.Value, node, out bottomWidth);
            } else if (name == StringTable.bmyr(1684692715)) {
                TryParseSize(property.Value, node, out leftWidth);
            }
        }
        if (topStyle.HasValue || rightStyle.HasValue || bottomStyle.HasValue || leftStyle.HasValue) {
            for (int index = 0; index < row.Cells.Count; index++) {
                // Passing None for an inner side is harmless, because ApplyBorder only clears
                // sides that have a style, and this side is touched only when it has none.
                BorderStyle? cellLeftStyle = index == 0 ? leftStyle : BorderStyle.None;
                BorderStyle? cellRightStyle = index == row.Cells.Count - 1 ? rightStyle : BorderStyle.None;
                MultipleBorders borders = row.Cells[index].CellFormat.Borders;
                if (borders[SingleBorderType.Bottom].Style == BorderStyle.None) {
                    ApplyBorder(borders, MultipleBorderTypes.Bottom, bottomStyle, bottomColor, bottomWidth, 0);
                }
                if (borders[SingleBorderType.Top].Style == BorderStyle.None) {
                    ApplyBorder(borders, MultipleBorderTypes.Top, topStyle, topColor, topWidth, 0);
                }
                if (borders[SingleBorderType.Left].Style == BorderStyle.None) {
                    ApplyBorder(borders, MultipleBorderTypes.Left, cellLeftStyle, leftColor, leftWidth, 0);
                }
                if (borders[SingleBorderType.Right].Style == BorderStyle.None) {
                    ApplyBorder(borders, MultipleBorderTypes.Right, cellRightStyle, rightColor, rightWidth, 0);
                }
            }
        }
    }

    /// <summary>
    /// Background is applied from the table, then from two nodes up, then one node up, then the
    /// cell node, each replacing the previous, so the nearest declaration wins. A height larger
    /// than the last row's current height raises that row as AtLeast. Per-property borders, padding
    /// and text direction follow. Padding is set only when some side is nonzero.
    /// </summary>
    public static void ApplyTableCellFormat(Table table, TableCellFormat format, StyleNode node) {
        BorderStyle? bottomStyle = null;
        BorderStyle? topStyle = null;
        BorderStyle? leftStyle = null;
        BorderStyle? rightStyle = null;
        Color background = Color.Empty;
        Color bottomColor = Color.Empty;
        Color topColor = Color.Empty;
        Color leftColor = Color.Empty;
        Color rightColor = Color.Empty;
        double length = 0d;
        double bottomWidth = 0d;
        double topWidth = 0d;
        double leftWidth = 0d;
        double rightWidth = 0d;
        double paddingTop = 0d;
        double paddingRight = 0d;
        double paddingBottom = 0d;
        double paddingLeft = 0d;
        if (!table.TableFormat.BackgroundColor.IsEmpty) {
            format.BackgroundColor = table.TableFormat.BackgroundColor;
        }
        if (TryParseColor(node.cuhf().cuhf().cuhu(StringTable.bmyr(1684692962), StringTable.bmyr(1684692209)), node, out background)) {
            format.BackgroundColor = background;
        }
        if (TryParseColor(node.cuhf().cuhu(StringTable.bmyr(1684692962), StringTable.bmyr(1684692209)), node, out background)) {
            format.BackgroundColor = background;
        }
        if (TryParseLengthValue(node.cuhu(StringTable.bmyr(1684615084), StringTable.bmyr(1684615084)), node, out length, true, double.NaN)) {
            // Uses the table's last row, so this must be called while that row is the one
            // receiving the cell.
            TableRowFormat rowFormat = table.Rows[table.Rows.Count - 1].RowFormat;
            if (length > rowFormat.Height.Value) {
                rowFormat.Height = new TableRowHeight(length, TableRowHeightRule.AtLeast);
            }
        }
        if (TryParseColor(node.cuhu(StringTable.bmyr(1684692962), StringTable.bmyr(1684692209)), node, out background)) {
            format.BackgroundColor = background;
        }
        TableWidth preferredWidth;
        if (TryParseTableWidth(node.cuhu(StringTable.bmyr(1684615072), StringTable.bmyr(1684615072)), node, out preferredWidth)) {
            format.PreferredWidth = preferredWidth;
        }
        VerticalAlignment verticalAlignment;
        // Vertical alignment is read through cuhu with two keys, the same pair that
        // AppendStyleProperty copies just below.
        if (TryParseVerticalAlignment(node.cuhu(StringTable.bmyr(1684692590), StringTable.bmyr(1684692417)), out verticalAlignment)) {
            format.VerticalAlignment = verticalAlignment;
        }
        // The attributes are copied into the style after the reads above and before the loop, so
        // the loop sees them as properties.
        AppendStyleProperty(StringTable.bmyr(1684695851), StringTable.bmyr(1684693192), node);
        AppendStyleProperty(StringTable.bmyr(1684692590), StringTable.bmyr(1684692417), node);
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684692323)) {
                TryParseColor(property.Value, node, out topColor);
            } else if (name == StringTable.bmyr(1684692770)) {
                TryParseColor(property.Value, node, out rightColor);
            } else if (name == StringTable.bmyr(1684692841)) {
                TryParseColor(property.Value, node, out bottomColor);
            } else if (name == StringTable.bmyr(1684692635)) {
                TryParseColor(property.Value, node, out leftColor);
            } else if (name == StringTable.bmyr(1684692241)) {
                topStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692763)) {
                rightStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692807)) {
                bottomStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692723)) {
                leftStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692232)) {
                TryParseSize(property.Value, node, out topWidth);
            } else if (name == StringTable.bmyr(1684692848)) {
                TryParseSize(property.Value, node, out rightWidth);
            } else if (name == StringTable.bmyr(1684692669)) {
                TryParseSize(property.Value, node, out bottomWidth);
            } else if (name == StringTable.bmyr(1684692715)) {
                TryParseSize(property.Value, node, out leftWidth);
            } else if (name == StringTable.bmyr(1684692571)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    paddingTop = length;
                }
            } else if (name == StringTable.bmyr(1684692553)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    paddingRight = length;
                }
            } else if (name == StringTable.bmyr(1684691389)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    paddingBottom = length;
                }
            } else if (name == StringTable.bmyr(1684691350)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    paddingLeft = length;
                }
            } else if (name == StringTable.bmyr(1684696704)) {
                format.TextDirection = ParseTextDirection(property.Value);
            } else if (name == StringTable.bmyr(1684709011)) {
                // Either of two values of the 1684709011 property forces TopToBottom. It overrides
                // the 1684696704 property when it comes later in the scan.
                if (property.Value == StringTable.bmyr(1684691333) || property.Value == StringTable.bmyr(1684691451)) {
                    format.TextDirection = TableCellTextDirection.TopToBottom;
                }
            }
        }
        if (topStyle.HasValue || rightStyle.HasValue || bottomStyle.HasValue || leftStyle.HasValue) {
            ApplyBorders(format.Borders, bottomStyle, topStyle, leftStyle, rightStyle, bottomColor, topColor, leftColor, rightColor, bottomWidth, topWidth, leftWidth, rightWidth, 0d, 0, 0, 0, 0);
        } else if (!HasBorderProperties(node.cuhf().cuhf().cuhf())) {
            format.Borders.ckyh(MultipleBorderTypes.All, SingleBorder.None);
        }
        // Padding.None means all sides are zero, so an undeclared padding leaves the existing
        // value.
        Padding padding = new Padding(paddingLeft, paddingTop, paddingRight, paddingBottom);
        if (padding != Padding.None) {
            format.Padding = padding;
        }
    }

    /// <summary>
    /// Size comes from an element attribute in pixels minus 2 (10 becomes 8 pixels before
    /// conversion to points), or else from the 1684615084 style value. Only a positive result is
    /// applied, via cltw. A background fills both the shape and its outline. The first parseable
    /// side color and the first parseable side width are used, and later sides are ignored.
    /// </summary>
    public static void ApplyShapeFormat(GemBox.Document.Drawing.Shape shape, StyleNode node) {
        double length;
        if (node.cuhe().cqxg(StringTable.bmyr(1684579765))) {
            length = LengthUnitConverter.Convert(node.cuhe().cqxi(StringTable.bmyr(1684579765), 0d) - 2d, LengthUnit.Pixel, LengthUnit.Point);
        } else {
            // On failure TryParseLengthValue leaves length at 0, which the positive check below
            // then skips.
            TryParseLengthValue(node[StringTable.bmyr(1684615084)], node, out length, false, double.NaN);
        }
        if (length > 0d) {
            shape.Layout.Size = shape.Layout.Size.cltw(length);
        }
        bool hasOutlineColor = false;
        bool hasOutlineWidth = false;
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            Color color;
            if (name == StringTable.bmyr(1684692209)) {
                // Color.Empty is rejected, so an unparseable or empty background changes nothing.
                if (TryParseColor(property.Value, node, out color) && color != Color.Empty) {
                    shape.cjuy(new GemBox.Document.Drawing.SolidColorBrush(){Color = color});
                    shape.Outline.Fill = new GemBox.Document.Drawing.SolidColorBrush(){Color = color};
                }
            } else if (name == StringTable.bmyr(1684692323) || name == StringTable.bmyr(1684692770) || name == StringTable.bmyr(1684692841) || name == StringTable.bmyr(1684692635)) {
                if (!hasOutlineColor && TryParseColor(property.Value, node, out color)) {
                    hasOutlineColor = true;
                    shape.Outline.Fill = new GemBox.Document.Drawing.SolidColorBrush(){Color = color};
                }
            } else if (name == StringTable.bmyr(1684692232) || name == StringTable.bmyr(1684692848) || name == StringTable.bmyr(1684692669) || name == StringTable.bmyr(1684692715)) {
                if (!hasOutlineWidth && TryParseSize(property.Value, node, out length)) {
                    hasOutlineWidth = true;
                    shape.Outline.Width = length;
                }
            }
        }
    }

    /// <summary>
    /// Reads the width against the available width, so percentages work, and the height with no
    /// percent base. A zero dimension gives an empty size, and two positive ones give an explicit
    /// size. Otherwise the natural size from pqf is used, with any given dimension applied through
    /// cltx or clty. NaN from a failed parse is neither zero nor positive, so it takes the
    /// natural-size path.
    /// </summary>
    public static Picture CreatePicture(Content content, DocumentModel document, StyleNode node, Element element, PageSetup pageSetup) {
        double availableWidth = GetAvailableWidth(element, pageSetup);
        double width, height;
        if (!TryParseLengthValue(node.cuhu(StringTable.bmyr(1684615072), StringTable.bmyr(1684615072)), node, out width, true, availableWidth)) {
            width = double.NaN;
        }
        if (!TryParseLengthValue(node.cuhu(StringTable.bmyr(1684615084), StringTable.bmyr(1684615084)), node, out height, true, double.NaN)) {
            height = double.NaN;
        }
        GemBox.Document.Drawing.PictureBrush brush = new GemBox.Document.Drawing.PictureBrush(new GemBox.Document.Drawing.PictureContent(content));
        Picture picture;
        if (width == 0d || height == 0d) {
            picture = new Picture(document, brush, default(Size));
        } else if (width > 0d && height > 0d) {
            picture = new Picture(document, brush, new Size(width, height));
        } else {
            picture = new Picture(document, brush, PictureHelper.pqf(brush.PictureContent.Content));
            if (width > 0d) {
                picture.Layout.Size = picture.Layout.Size.cltx(width);
            }
            if (height > 0d) {
                picture.Layout.Size = picture.Layout.Size.clty(height);
            }
        }
        // Size limits are skipped when cltu is true for the layout size.
        if (!picture.Layout.Size.cltu()) {
            ApplySizeLimits(picture.Layout, node, element, pageSetup);
        }
        HorizontalAlignment alignment;
        if (TryParseAlignment(node.cuhu(StringTable.bmyr(1684695851), StringTable.bmyr(1684692675)), node, out alignment)) {
            if (alignment == HorizontalAlignment.Left) {
                // Layout.Floating creates a new layout, so the transform is saved and restored to
                // keep any rotation set earlier.
                GemBox.Document.Drawing.Transform transform = picture.Layout.Transform;
                picture.Layout = Layout.Floating(new HorizontalPosition(HorizontalPositionType.Left, HorizontalPositionAnchor.Margin), new VerticalPosition(VerticalPositionType.Absolute, VerticalPositionAnchor.Paragraph), picture.Layout.Size);
                picture.Layout.Transform = transform;
            } else if (alignment == HorizontalAlignment.Right) {
                GemBox.Document.Drawing.Transform transform = picture.Layout.Transform;
                picture.Layout = Layout.Floating(new HorizontalPosition(HorizontalPositionType.Right, HorizontalPositionAnchor.Margin), new VerticalPosition(VerticalPositionType.Absolute, VerticalPositionAnchor.Paragraph), picture.Layout.Size);
                picture.Layout.Transform = transform;
            }
        }
        crzp(picture, node);
        // cqxi returns null when the attribute is missing, so the description is cleared rather
        // than left as it was.
        picture.Metadata.Description = node.cuhe().cqxi(StringTable.bmyr(1684757003), (string)null);
        ApplyPictureBorder(picture, node);
        return picture;
    }

    /// <summary>
    /// Null or empty values give default(T). Others go through Convert.ChangeType with the
    /// invariant culture, which throws for text it cannot convert, such as "abc" for int.
    /// </summary>
    private static T GetValue<T>(StyleNode node, string property) {
        string value = node[property];
        if (string.IsNullOrEmpty(value)) {
            return default(T);
        }
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The same conversion, with the caller's default used for null or empty values.
    /// </summary>
    private static T GetValue<T>(StyleNode node, string property, T defaultValue) {
        string value = node[property];
        if (string.IsNullOrEmpty(value)) {
            return defaultValue;
        }
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Starts from the element and walks its parents. Paragraph left and right indents are summed,
    /// and cell or table percentage widths multiply a scale. The first cell or table with a point
    /// width sets the container width and ends the walk; without one, the page width minus the left
    /// and right margins is used. Example: a 612-point page with 72-point margins, a 50 percent
    /// table and 20 points of indent give 468 × 0.5 - 20 = 214.
    /// </summary>
    private static double GetAvailableWidth(Element element, PageSetup pageSetup) {
        double containerWidth = 0d;
        double indentation = 0d;
        double scale = 1d;
        if (element != null) {
            foreach (Element current in new Element[]{element}.Concat(element.GetParentElements())) {
                Paragraph paragraph = current as Paragraph;
                if (paragraph != null) {
                    indentation += paragraph.ParagraphFormat.LeftIndentation;
                    indentation += paragraph.ParagraphFormat.RightIndentation;
                    continue;
                }
                TableCell cell = current as TableCell;
                if (cell != null) {
                    TableWidth cellWidth = cell.CellFormat.PreferredWidth;
                    // A point width ends the walk after any percentages already collected below
                    // it: a 50 percent cell in a 400-point table gives 200.
                    if (cellWidth.Unit == TableWidthUnit.Point) {
                        containerWidth = cellWidth.Value;
                        break;
                    }
                    if (cellWidth.Unit == TableWidthUnit.Percentage) {
                        scale *= cellWidth.Value / 100d;
                    }
                    continue;
                }
                Table table = current as Table;
                if (table != null) {
                    TableWidth tableWidth = table.TableFormat.PreferredWidth;
                    if (tableWidth.Unit == TableWidthUnit.Point) {
                        containerWidth = tableWidth.Value;
                        break;
                    }
                    if (tableWidth.Unit == TableWidthUnit.Percentage) {
                        scale *= tableWidth.Value / 100d;
                    }
                }
            }
        }
        if (containerWidth == 0d) {
            containerWidth = pageSetup.PageWidth - pageSetup.PageMargins.Left - pageSetup.PageMargins.Right;
        }
        double availableWidth = containerWidth * scale - indentation;
        // A non-positive result becomes NaN. Percentage lengths then fail in
        // TryCreateLengthResolver instead of resolving to a negative size.
        if (availableWidth <= 0d) {
            availableWidth = double.NaN;
        }
        return availableWidth;
    }

    /// <summary>
    /// The border starts as style None with width 1, and a background fills the picture. Only a
    /// style other than None with a positive width sets the outline. A missing color falls back to
    /// the node's 1684736723 value, and if that also fails the outline gets Color.Empty.
    /// </summary>
    private static void ApplyPictureBorder(Picture picture, StyleNode node) {
        BorderStyle style = BorderStyle.None;
        double width = 1d;
        Color color = Color.Empty;
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684692209)) {
                Color fill;
                if (TryParseColor(property.Value, node, out fill)) {
                    picture.Fill.SetSolid(fill);
                }
            } else if (name == StringTable.bmyr(1684692241)) {
                // GetValueOrDefault turns an unknown style into the enum's default value.
                style = ParseBorderStyle(property.Value).GetValueOrDefault();
            } else if (name == StringTable.bmyr(1684692232)) {
                // A width that fails to parse becomes 0 and so hides the border.
                TryParseSize(property.Value, node, out width);
            } else if (name == StringTable.bmyr(1684692323)) {
                TryParseColor(property.Value, node, out color);
            }
        }
        if (style != BorderStyle.None && width > 0d) {
            picture.Outline.Width = width;
            if (color.IsEmpty) {
                TryParseColor(node[StringTable.bmyr(1684736723)], node, out color);
            }
            picture.Outline.Fill.SetSolid(color);
        }
    }

    /// <summary>
    /// Bounds that fail to parse become double.MaxValue for maxima and double.MinValue for minima.
    /// Width bounds resolve percentages against the available width; height bounds have no percent
    /// base.
    /// </summary>
    private static void ApplySizeLimits(Layout layout, StyleNode node, Element element, PageSetup pageSetup) {
        double availableWidth = GetAvailableWidth(element, pageSetup);
        double maxWidth, maxHeight, minWidth, minHeight;
        if (!TryParseLengthValue(node.cuhr(StringTable.bmyr(1684692972)) ? node[StringTable.bmyr(1684692972)] : string.Empty, node, out maxWidth, true, availableWidth)) {
            maxWidth = double.MaxValue;
        }
        if (!TryParseLengthValue(node.cuhr(StringTable.bmyr(1684690950)) ? node[StringTable.bmyr(1684690950)] : string.Empty, node, out maxHeight, true, double.NaN)) {
            maxHeight = double.MaxValue;
        }
        if (!TryParseLengthValue(node.cuhr(StringTable.bmyr(1684692956)) ? node[StringTable.bmyr(1684692956)] : string.Empty, node, out minWidth, true, availableWidth)) {
            minWidth = double.MinValue;
        }
        if (!TryParseLengthValue(node.cuhr(StringTable.bmyr(1684691063)) ? node[StringTable.bmyr(1684691063)] : string.Empty, node, out minHeight, true, double.NaN)) {
            minHeight = double.MinValue;
        }
        // A rotation of 90 or 270 satisfies Rotation % 180 == 90. Width bounds then clamp the
        // stored height and height bounds the stored width. -90 gives -90 under C# %, so a
        // negative angle is treated as unrotated.
        if (layout.Transform.Rotation % 180d == 90d) {
            layout.Size = layout.Size.clty(Math.Max(minWidth, Math.Min(maxWidth, layout.Size.Height)));
            layout.Size = layout.Size.cltx(Math.Max(minHeight, Math.Min(maxHeight, layout.Size.Width)));
            layout.Size = layout.Size.cltw(Math.Min(maxWidth, layout.Size.Height));
            layout.Size = layout.Size.cltw(Math.Max(minWidth, layout.Size.Height));
            return;
        }
        // Example: width 500 with max 300 and no min gives max(MinValue, min(300, 500)) = 300.
        // cltv is then called with the width capped at the max and raised to the min.
        layout.Size = layout.Size.cltx(Math.Max(minWidth, Math.Min(maxWidth, layout.Size.Width)));
        layout.Size = layout.Size.clty(Math.Max(minHeight, Math.Min(maxHeight, layout.Size.Height)));
        layout.Size = layout.Size.cltv(Math.Min(maxWidth, layout.Size.Width));
        layout.Size = layout.Size.cltv(Math.Max(minWidth, layout.Size.Width));
    }

    /// <summary>
    /// Collects page border properties and four space values, then always runs ApplyBorders. If any
    /// side ends with a style other than None and a positive width, each positive space replaces
    /// that side's space, truncated to int (7.8 becomes 7), and true is returned; otherwise false.
    /// </summary>
    private static bool ApplyPageBorders(Section section, StyleNode node) {
        BorderStyle? bottomStyle = null;
        BorderStyle? topStyle = null;
        BorderStyle? leftStyle = null;
        BorderStyle? rightStyle = null;
        Color bottomColor = Color.Empty;
        Color topColor = Color.Empty;
        Color leftColor = Color.Empty;
        Color rightColor = Color.Empty;
        double bottomWidth = 0d;
        double topWidth = 0d;
        double leftWidth = 0d;
        double rightWidth = 0d;
        double bottomSpace = 0d;
        double topSpace = 0d;
        double leftSpace = 0d;
        double rightSpace = 0d;
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684692323)) {
                TryParseColor(property.Value, node, out topColor);
            } else if (name == StringTable.bmyr(1684692770)) {
                TryParseColor(property.Value, node, out rightColor);
            } else if (name == StringTable.bmyr(1684692841)) {
                TryParseColor(property.Value, node, out bottomColor);
            } else if (name == StringTable.bmyr(1684692635)) {
                TryParseColor(property.Value, node, out leftColor);
            } else if (name == StringTable.bmyr(1684692241)) {
                topStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692763)) {
                rightStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692807)) {
                bottomStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692723)) {
                leftStyle = ParseBorderStyle(property.Value);
            } else if (name == StringTable.bmyr(1684692232)) {
                TryParseSize(property.Value, node, out topWidth);
            } else if (name == StringTable.bmyr(1684692848)) {
                TryParseSize(property.Value, node, out rightWidth);
            } else if (name == StringTable.bmyr(1684692669)) {
                TryParseSize(property.Value, node, out bottomWidth);
            } else if (name == StringTable.bmyr(1684692715)) {
                TryParseSize(property.Value, node, out leftWidth);
            } else if (name == StringTable.bmyr(1684692571)) {
                TryParseLengthValue(property.Value, node, out topSpace, false, double.NaN);
            } else if (name == StringTable.bmyr(1684691389)) {
                TryParseLengthValue(property.Value, node, out bottomSpace, false, double.NaN);
            } else if (name == StringTable.bmyr(1684692553)) {
                TryParseLengthValue(property.Value, node, out rightSpace, false, double.NaN);
            } else if (name == StringTable.bmyr(1684691350)) {
                TryParseLengthValue(property.Value, node, out leftSpace, false, double.NaN);
            }
        }
        ApplyBorders(section.PageSetup.PageBorders, bottomStyle, topStyle, leftStyle, rightStyle, bottomColor, topColor, leftColor, rightColor, bottomWidth, topWidth, leftWidth, rightWidth, 0d, 0, 0, 0, 0);
        // GetValueOrDefault(None) makes undeclared sides count as invisible for this test.
        if (topStyle.GetValueOrDefault(BorderStyle.None) != BorderStyle.None && topWidth > 0d || rightStyle.GetValueOrDefault(BorderStyle.None) != BorderStyle.None && rightWidth > 0d || bottomStyle.GetValueOrDefault(BorderStyle.None) != BorderStyle.None && bottomWidth > 0d || leftStyle.GetValueOrDefault(BorderStyle.None) != BorderStyle.None && leftWidth > 0d) {
            if (bottomSpace > 0d) {
                TrySetBorderSpace(section.PageSetup.PageBorders, SingleBorderType.Bottom, (int)bottomSpace, false);
            }
            if (topSpace > 0d) {
                TrySetBorderSpace(section.PageSetup.PageBorders, SingleBorderType.Top, (int)topSpace, false);
            }
            if (leftSpace > 0d) {
                TrySetBorderSpace(section.PageSetup.PageBorders, SingleBorderType.Left, (int)leftSpace, false);
            }
            if (rightSpace > 0d) {
                TrySetBorderSpace(section.PageSetup.PageBorders, SingleBorderType.Right, (int)rightSpace, false);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// When the element's cqwr().ctvj().crae() list has a last entry that passes the test, that
    /// entry's children are copied into a new StyleNode, and page properties are read from it.
    /// Otherwise they are read from the node. Page color comes from the page node, or else from the
    /// 1684692962/1684692209 pair of the original node, and the 1684711902 key is ignored. Page
    /// borders come from the page node and fall back to the original node when it finds none.
    /// </summary>
    public static void ApplySectionSettings(Section section, StyleNode node) {
        BodyHolder body = (BodyHolder)Enumerable.LastOrDefault<ElementEntry>(node.cuhe().cqwr().ctvj().crae(), entry => (int)entry.__nb5263ae0fb3fd5dfd314e9bf() == 0 && entry.auei().ToString() == StringTable.bmyr(1684693971));
        StyleNode pageNode = node;
        if (body != null) {
            // The new node is built from ctvk() and then filled by StyleCopier.craq from each
            // child of the entry, so its properties come only from that entry.
            pageNode = new StyleNode(node.cuhe().cqwr().ctvk());
            foreach (ChildEntry child in body.atfj()) {
                StyleCopier.craq(child, pageNode, false);
            }
        }
        double length = 0d;
        string pageColor = null;
        bool paperSizeSet = false;
        foreach (KeyValuePair<string, string> property in pageNode) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684691044)) {
                Orientation orientation;
                if (TryParseOrientation(property.Value, out orientation)) {
                    section.PageSetup.Orientation = orientation;
                }
            } else if (name == StringTable.bmyr(1684691039)) {
                // paperSizeSet stops width and height that come after a recognized paper size from
                // overriding it.
                if (!paperSizeSet && TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageWidth = length;
                }
            } else if (name == StringTable.bmyr(1684691020)) {
                if (!paperSizeSet && TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageHeight = length;
                }
            } else if (name == StringTable.bmyr(1684691874)) {
                if (TrySetPaperSize(property.Value, section.PageSetup)) {
                    paperSizeSet = true;
                }
            } else if (name == StringTable.bmyr(1684754777)) {
                if (TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageMargins.Top = length;
                }
            } else if (name == StringTable.bmyr(1684692029)) {
                if (TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageMargins.Right = length;
                }
            } else if (name == StringTable.bmyr(1684692169)) {
                if (TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageMargins.Bottom = length;
                }
            } else if (name == StringTable.bmyr(1684754795)) {
                if (TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageMargins.Left = length;
                }
            } else if (name == StringTable.bmyr(1684691860)) {
                if (TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageMargins.Header = length;
                }
            } else if (name == StringTable.bmyr(1684691852)) {
                if (TryParseLengthValue(property.Value, pageNode, out length, false, double.NaN)) {
                    section.PageSetup.PageMargins.Footer = length;
                }
            } else if (name == StringTable.bmyr(1684692209)) {
                pageColor = property.Value;
            }
        }
        if (pageColor == null) {
            pageColor = node.cuhu(StringTable.bmyr(1684692962), StringTable.bmyr(1684692209));
        }
        Color color;
        // The 1684711902 key is the one ParseColor turns into fully transparent black; excluding
        // it keeps that color off the page.
        if (!string.Equals(StringTable.bmyr(1684711902), pageColor, StringComparison.OrdinalIgnoreCase) && TryParseColor(pageColor, pageNode, out color)) {
            section.PageSetup.PageColor = color;
        }
        // If pageNode is node, borders are read from node once. Otherwise pageNode is tried first,
        // and node only when pageNode gave no visible border.
        if (ReferenceEquals(pageNode, node) || !ApplyPageBorders(section, pageNode)) {
            ApplyPageBorders(section, node);
        }
    }

    /// <summary>
    /// Handles size, font name and color with one pattern. For an element with the 1684734136 tag,
    /// an element attribute is used when the matching ciqj() getter has no value yet. Size is then
    /// read with TryParseHtmlFontSize, and name and color use the style value as fallback.
    /// Otherwise, when applyInherited holds, the node's style value is used. The write guard
    /// matches ApplyCharacterFormat.
    /// </summary>
    public static void ApplyFontFormat(CharacterFormat format, StyleNode node, bool applyInherited, bool force) {
        bool isFontElement = node.cuhe().cqwp() == StringTable.bmyr(1684734136);
        double size;
        // && binds tighter than ||, so either source alone can supply size, and the second is
        // tried only if the first fails.
        if (isFontElement && !format.ciqj().bpmb().HasValue && TryParseHtmlFontSize(node.cuhe().cqxi(StringTable.bmyr(1684579765), string.Empty), out size) || applyInherited && TryGetNodeLength(node, out size)) {
            if (!node.cuht(StringTable.bmyr(1684708491)) || ((force || node.cuhs(StringTable.bmyr(1684708491))) && format.Size != size)) {
                format.Size = size;
            }
        }
        string fontName;
        if (isFontElement && !format.ciqj().bpmf().HasValue && TryGetFirstFontName(node.cuhe().cqxi(StringTable.bmyr(1684691940), node[StringTable.bmyr(1684755520)]), out fontName) || applyInherited && TryGetFirstFontName(node[StringTable.bmyr(1684755520)], out fontName)) {
            // Font names are compared without case before being replaced.
            if (!node.cuht(StringTable.bmyr(1684755520)) || ((force || node.cuhs(StringTable.bmyr(1684755520))) && !string.Equals(format.FontName, fontName, StringComparison.OrdinalIgnoreCase))) {
                format.FontName = fontName;
            }
        }
        Color color;
        if (isFontElement && !format.ciqj().bpmj().HasValue && TryParseColor(node.cuhe().cqxi(StringTable.bmyr(1684736723), node[StringTable.bmyr(1684736723)]), node, out color) || applyInherited && TryParseColor(node[StringTable.bmyr(1684736723)], node, out color)) {
            if (!node.cuht(StringTable.bmyr(1684736723)) || ((force || node.cuhs(StringTable.bmyr(1684736723))) && format.FontColor != color)) {
                format.FontColor = color;
            }
        }
    }

    /// <summary>
    /// Element nodes are never renderable. Text nodes depend on agbp applied to their bfwq() text,
    /// and all other kinds are renderable.
    /// </summary>
    public static bool IsRenderableNode(Node node) {
        NodeKind kind = node.__n96e98d3b56f1edec18cf5086();
        if (kind == NodeKind.Element) {
            return false;
        }
        if (kind == NodeKind.Text) {
            return ColorNameTable.agbp(((TextNode)node).bfwq());
        }
        return true;
    }

    /// <summary>
    /// No child list counts as all renderable, as does an empty one, because All is true on an
    /// empty sequence.
    /// </summary>
    public static bool HasOnlyRenderableChildren(ElementNode element) {
        ChildList children = element.cqwt();
        if (children == null) {
            return true;
        }
        return Enumerable.All<Node>(children, IsRenderableNode);
    }

    /// <summary>
    /// True when the element's cqww text, trimmed of spaces, equals the 1684691923 key and the
    /// element has no element child. It is also true with exactly one element child whose text
    /// matches and which has no element children itself.
    /// </summary>
    public static bool IsEmptySpaceParagraph(ElementNode element) {
        if (element.cqww().Trim(' ') != StringTable.bmyr(1684691923)) {
            return false;
        }
        List<ElementNode> children = Enumerable.ToList<ElementNode>(element.cqwt().cvfj());
        if (children.Count > 1) {
            return false;
        }
        // A single nested level is allowed; a child with its own element children makes the result
        // false.
        return children.Count == 0 || children[0].cqww().Trim(' ') == StringTable.bmyr(1684691923) && !Enumerable.Any<ElementNode>(children[0].cqwt().cvfj());
    }

    /// <summary>
    /// Bookmarks are left alone. Runs, special characters and fields are hidden, and hyperlinks
    /// recurse into their display inlines. Shapes, groups and pictures are removed, and index is
    /// stepped back so the next inline is not skipped. Any other type throws NotSupportedException,
    /// so new inline types must be handled here.
    /// </summary>
    public static void HideInlines(IList<Inline> inlines) {
        for (int index = 0; index < inlines.Count; index++) {
            Inline inline = inlines[index];
            switch (inline.ElementType) {
            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
                break;
            case ElementType.Run:
                ((Run)inline).CharacterFormat.Hidden = true;
                break;
            case ElementType.SpecialCharacter:
                ((SpecialCharacter)inline).CharacterFormat.Hidden = true;
                break;
            case ElementType.Field:
                ((Field)inline).CharacterFormat.Hidden = true;
                break;
            case ElementType.Hyperlink:
                HideInlines(((Hyperlink)inline).DisplayInlines);
                break;
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.Picture:
                // Removing changes the list in place, so the caller's collection loses these
                // inlines.
                inlines.RemoveAt(index);
                index--;
                break;
            default:
                throw new NotSupportedException(StringTable.bmyr(1684691931));
            }
        }
    }

    /// <summary>
    /// Returns default(T) when the list level number falls outside the levels that bewv gives for
    /// the ckpm() template. Otherwise it applies selector to that level's bsrk().
    /// </summary>
    private static T GetListLevelProperty<T>(Paragraph paragraph, Func<LengthSource, T> selector) {
        ListFormatLevel[] levels = ListStyleHelper.bewv(paragraph.ListFormat.ListLevelFormat.ckpm());
        if (paragraph.ListFormat.ListLevelNumber < 0 || paragraph.ListFormat.ListLevelNumber >= levels.Length) {
            return default(T);
        }
        return selector.Invoke(levels[paragraph.ListFormat.ListLevelNumber].bsrk());
    }

    /// <summary>
    /// Sets a visible border only where none is visible yet, so an existing border is never
    /// replaced. Space is truncated to int. The bool reports whether a border was written.
    /// </summary>
    private static bool TrySetBorder(MultipleBorders borders, SingleBorderType type, BorderStyle style, Color color, double width, double space) {
        SingleBorder? border = borders.ckyj(type);
        if (style != BorderStyle.None && width > 0d) {
            if (!border.HasValue || border.Value.Style == BorderStyle.None || border.Value.Width == 0d) {
                borders.ckyk(type, new SingleBorder(style, color, width, (int)space));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies a container's properties to the blocks from start onward. Space before and
    /// page-break-before go to the first block, and space after, keep-with-next and
    /// page-break-after go to the last block, each only when that block is a paragraph. Background
    /// and a None display value reach both paragraphs and tables, and backgrounds fill only where
    /// none is set. Indentation and keep-lines go to every paragraph from start, and left indent
    /// also to tables. csab runs on the same blocks at the end.
    /// </summary>
    public static void ApplyBlockFormats(IList<Block> blocks, int start, StyleNode node, StyleContext context, bool includeInherited, bool indentTables, bool collapseMargins, bool skipInherited) {
        if (node == null || blocks == null || blocks.Count <= start) {
            return;
        }
        double length = 0d;
        // first comes from start, but last is always the final block of the list.
        Paragraph first = blocks[start] as Paragraph;
        Paragraph last = blocks[blocks.Count - 1] as Paragraph;
        foreach (KeyValuePair<string, string> property in node) {
            if (!includeInherited && node.cuht(property.Key)) {
                continue;
            }
            string name = property.Key;
            if (name == StringTable.bmyr(1684708679)) {
                // Hiding covers each paragraph's mark and inlines through HideInlines, which also
                // removes shapes and pictures. Tables hide row by row.
                if (property.Value == StringTable.bmyr(1684549524)) {
                    for (int index = start; index < blocks.Count; index++) {
                        switch (blocks[index].ElementType) {
                        case ElementType.Paragraph:
                            Paragraph paragraph = (Paragraph)blocks[index];
                            paragraph.CharacterFormatForParagraphMark.Hidden = true;
                            HideInlines(paragraph.Inlines);
                            break;
                        case ElementType.Table:
                            foreach (TableRow row in ((Table)blocks[index]).Rows) {
                                row.RowFormat.Hidden = true;
                            }
                            break;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684692209)) {
                Color background;
                if (TryParseColor(property.Value, node, out background)) {
                    for (int index = start; index < blocks.Count; index++) {
                        switch (blocks[index].ElementType) {
                        case ElementType.Paragraph:
                            ParagraphFormat paragraphFormat = ((Paragraph)blocks[index]).ParagraphFormat;
                            if (paragraphFormat.BackgroundColor.IsEmpty) {
                                paragraphFormat.BackgroundColor = background;
                            }
                            break;
                        case ElementType.Table:
                            TableFormat tableFormat = ((Table)blocks[index]).TableFormat;
                            if (tableFormat.BackgroundColor.IsEmpty) {
                                tableFormat.BackgroundColor = background;
                            }
                            break;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684754777)) {
                if (first != null) {
                    if (property.Value == StringTable.bmyr(1684559064)) {
                        first.ParagraphFormat.SpaceBeforeAuto = true;
                    } else if (TryParseLengthValue(property.Value, node, out length, false, double.NaN) && length > 0d && ShouldApplySpaceBefore(first, node, property.Key)) {
                        if (collapseMargins) {
                            if (skipInherited) {
                                first.ParagraphFormat.SpaceBefore = node.cuht(StringTable.bmyr(1684754777)) ? 0d : length;
                            } else {
                                first.ParagraphFormat.SpaceBefore = Math.Max(first.ParagraphFormat.SpaceBefore, length);
                            }
                        } else {
                            first.ParagraphFormat.SpaceBefore += length;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684692169)) {
                if (last != null) {
                    if (property.Value == StringTable.bmyr(1684559064)) {
                        last.ParagraphFormat.SpaceAfterAuto = true;
                    } else if (TryParseLengthValue(property.Value, node, out length, false, double.NaN) && length > 0d) {
                        double previousSpaceAfter = last.ParagraphFormat.SpaceAfter;
                        if (collapseMargins) {
                            if (skipInherited) {
                                last.ParagraphFormat.SpaceAfter = node.cuht(StringTable.bmyr(1684692169)) ? 0d : length;
                            } else {
                                last.ParagraphFormat.SpaceAfter = Math.Max(last.ParagraphFormat.SpaceAfter, length);
                            }
                        } else {
                            last.ParagraphFormat.SpaceAfter += length;
                        }
                        // previousSpaceAfter is captured before the change, so the deferred action
                        // can restore it if the paragraph ends up last in a cell.
                        DeferSpaceAfter(last, node, property.Key, context, previousSpaceAfter);
                    }
                }
            } else if (name == StringTable.bmyr(1684692029)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    for (int index = start; index < blocks.Count; index++) {
                        if (blocks[index].ElementType == ElementType.Paragraph) {
                            ((Paragraph)blocks[index]).ParagraphFormat.RightIndentation += length;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684754795)) {
                if (TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    for (int index = start; index < blocks.Count; index++) {
                        switch (blocks[index].ElementType) {
                        case ElementType.Paragraph:
                            ParagraphFormat paragraphFormat = ((Paragraph)blocks[index]).ParagraphFormat;
                            // The read-add-write through clhs and clht adds the container indent
                            // to the paragraph's existing value.
                            paragraphFormat.clht(paragraphFormat.clhs() + length);
                            break;
                        case ElementType.Table:
                            ((Table)blocks[index]).TableFormat.IndentFromLeft += length;
                            break;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684691975)) {
                int level;
                if (NumberParser.apha(property.Value, out level) && level >= 1 && level <= 9) {
                    OutlineLevel outlineLevel = (OutlineLevel)level;
                    for (int index = start; index < blocks.Count; index++) {
                        if (blocks[index].ElementType == ElementType.Paragraph) {
                            ((Paragraph)blocks[index]).ParagraphFormat.OutlineLevel = outlineLevel;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684691350)) {
                // The 1684691350 property indents tables only, and only when indentTables holds;
                // paragraphs are not affected by it here.
                if (indentTables && TryParseLengthValue(property.Value, node, out length, false, double.NaN)) {
                    for (int index = start; index < blocks.Count; index++) {
                        if (blocks[index].ElementType == ElementType.Table) {
                            ((Table)blocks[index]).TableFormat.IndentFromLeft += length;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684693235) || name == StringTable.bmyr(1684693147)) {
                if (first != null && (property.Value == StringTable.bmyr(1684693281) || property.Value == StringTable.bmyr(1684734419))) {
                    first.ParagraphFormat.PageBreakBefore = true;
                }
            } else if (name == StringTable.bmyr(1684693454) || name == StringTable.bmyr(1684693266)) {
                if (last != null && (property.Value == StringTable.bmyr(1684692055) || property.Value == StringTable.bmyr(1684692035))) {
                    last.ParagraphFormat.KeepWithNext = true;
                } else if (last != null && (property.Value == StringTable.bmyr(1684693281) || property.Value == StringTable.bmyr(1684734419))) {
                    // One pair of values sets keep-with-next. The other pair appends a page break
                    // character to the last paragraph instead of setting a format flag.
                    last.Inlines.Add(new SpecialCharacter(last.Document, SpecialCharacterType.PageBreak));
                }
            } else if (name == StringTable.bmyr(1684691984) || name == StringTable.bmyr(1684692095)) {
                if (property.Value == StringTable.bmyr(1684692055) || property.Value == StringTable.bmyr(1684692035)) {
                    for (int index = start; index < blocks.Count; index++) {
                        if (blocks[index].ElementType == ElementType.Paragraph) {
                            ((Paragraph)blocks[index]).ParagraphFormat.KeepLinesTogether = true;
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684696817)) {
                // A single value of the 1684696817 property also turns on keep-lines for every
                // paragraph from start.
                if (property.Value == StringTable.bmyr(1684692902)) {
                    for (int index = start; index < blocks.Count; index++) {
                        if (blocks[index].ElementType == ElementType.Paragraph) {
                            ((Paragraph)blocks[index]).ParagraphFormat.KeepLinesTogether = true;
                        }
                    }
                }
            }
        }
        csab(blocks.Skip(start), node, false, !includeInherited);
    }

    /// <summary>
    /// Applies a container's text properties to the inlines from start on, reaching into hyperlinks
    /// through GetCharacterFormats. Each setting skips formats whose ciqj() already reports a value
    /// for it, so values set closer to the text win. Two cases reset instead of setting: the
    /// 1684708504 vertical value clears sub- and superscript, and the None decoration value clears
    /// underline and strikes. For elements with the 1684734136 tag, ApplyFontFormat then runs with
    /// applyInherited false and force true, so only element attributes apply.
    /// </summary>
    public static void ApplyInlineFormats(IList<Inline> inlines, int start, StyleNode node) {
        if (node == null || inlines == null || inlines.Count <= start) {
            return;
        }
        foreach (KeyValuePair<string, string> property in node) {
            string name = property.Key;
            if (name == StringTable.bmyr(1684708679)) {
                if (property.Value == StringTable.bmyr(1684549524)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            if (!format.ciqj().bpnb().HasValue) {
                                format.Hidden = true;
                            }
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684691770)) {
                Color background;
                if (TryParseColor(property.Value, node, out background)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            // circ decides per color, the same test ApplyCharacterFormat uses, and
                            // each choice checks its own ciqj() getter.
                            if (CharacterFormat.circ(background)) {
                                if (!format.ciqj().bpml().HasValue) {
                                    format.HighlightColor = background;
                                }
                            } else if (!format.ciqj().bpnx().HasValue) {
                                format.BackgroundColor = background;
                            }
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684692417)) {
                double position;
                if (property.Value == StringTable.bmyr(1684693641)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            if (!format.ciqj().bpnd().HasValue) {
                                format.Subscript = true;
                            }
                        }
                    }
                } else if (property.Value == StringTable.bmyr(1684693751)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            if (!format.ciqj().bpnb().HasValue) {
                                format.Superscript = true;
                            }
                        }
                    }
                } else if (TryParseVerticalPosition(property.Value, node, out position)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            if (!format.ciqj().bpmt().HasValue) {
                                format.Position = position;
                            }
                        }
                    }
                } else if (property.Value == StringTable.bmyr(1684708504)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            if (format.Subscript || format.Superscript) {
                                format.Subscript = false;
                                format.Superscript = false;
                            }
                        }
                    }
                }
            } else if (name == StringTable.bmyr(1684692282)) {
                UnderlineType underline;
                Color underlineColor;
                if (property.Value == StringTable.bmyr(1684692314)) {
                    if (node[StringTable.bmyr(1684692297)] == StringTable.bmyr(1684760901)) {
                        for (int index = start; index < inlines.Count; index++) {
                            foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                                if (!format.ciqj().bpmz().HasValue) {
                                    format.DoubleStrikethrough = true;
                                }
                            }
                        }
                    } else {
                        for (int index = start; index < inlines.Count; index++) {
                            foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                                if (!format.ciqj().bpmx().HasValue) {
                                    format.Strikethrough = true;
                                }
                            }
                        }
                    }
                } else if (property.Value == StringTable.bmyr(1684692133) && TryParseUnderlineType(node[StringTable.bmyr(1684692297)], out underline) && TryParseColor(node[StringTable.bmyr(1684692117)], node, out underlineColor)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            if (!format.ciqj().bpmh().HasValue) {
                                format.UnderlineStyle = underline;
                                format.UnderlineColor = underlineColor;
                            }
                        }
                    }
                } else if (property.Value == StringTable.bmyr(1684549524)) {
                    for (int index = start; index < inlines.Count; index++) {
                        foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                            if (format.UnderlineStyle != UnderlineType.None || format.Strikethrough || format.DoubleStrikethrough) {
                                format.UnderlineStyle = UnderlineType.None;
                                format.Strikethrough = false;
                                format.DoubleStrikethrough = false;
                            }
                        }
                    }
                }
            }
        }
        if (node.cuhe().cqwp() == StringTable.bmyr(1684734136)) {
            for (int index = start; index < inlines.Count; index++) {
                foreach (CharacterFormat format in GetCharacterFormats(inlines[index])) {
                    ApplyFontFormat(format, node, false, true);
                }
            }
        }
    }

    /// <summary>
    /// One key lowercases the text with invariant rules. Another capitalizes the first letter or
    /// digit after white space, and other characters neither start nor end a word. Example: "(ab
    /// cd-ef" becomes "(Ab Cd-ef". Any other value leaves the text unchanged.
    /// </summary>
    public static void ApplyTextCase(Run run, string transform) {
        if (transform == StringTable.bmyr(1684691755)) {
            run.Text = run.Text.ToLowerInvariant();
            return;
        }
        if (transform != StringTable.bmyr(1684691739)) {
            return;
        }
        bool inWord = false;
        char[] characters = run.Text.ToCharArray();
        for (int index = 0; index < characters.Length; index++) {
            char character = characters[index];
            // Only white space ends a word, so after "-" the next letter stays lowercase.
            if (inWord && char.IsWhiteSpace(character)) {
                inWord = false;
            } else if (!inWord && char.IsLetterOrDigit(character)) {
                characters[index] = char.ToUpperInvariant(character);
                inWord = true;
            }
        }
        run.Text = new string(characters);
    }

    /// <summary>
    /// Runs AppendStyleProperty with the same pair IsRightToLeft uses on node and on every node up
    /// the cuhf chain. node must not be null, because the first pass runs before any check.
    /// </summary>
    public static void ApplyHiddenStyleToAncestors(StyleNode node) {
        StyleNode parent;
        do {
            AppendStyleProperty(StringTable.bmyr(1684715225), StringTable.bmyr(1684709323), node);
            parent = node.cuhf();
            node = parent;
        } while (parent != null);
    }

    /// <summary>
    /// Reads the 1684694715 attribute, using the 1684691720 key when the attribute is missing.
    /// </summary>
    public static string GetFieldDefault(StyleNode node) {
        return node.cuhe().cqxi(StringTable.bmyr(1684694715), StringTable.bmyr(1684691720));
    }

    /// <summary>
    /// Lowercases the 1684557837 attribute. One key gives a check box, and eleven keys give a text
    /// field with GetFieldDefault as its default. ApplyInputFormData has a branch for each of these
    /// keys, so a field created here never reaches its exception.
    /// </summary>
    public static bool TryCreateField(DocumentModel document, StyleNode node, out Field field) {
        string type = node.cuhe().cqxi(StringTable.bmyr(1684557837), string.Empty).ToLowerInvariant();
        if (type == StringTable.bmyr(1684694856)) {
            field = new Field(document, FieldType.FormCheckBox);
            return true;
        }
        if (type == StringTable.bmyr(1684729135) || type == StringTable.bmyr(1684614677) || type == StringTable.bmyr(1684735518) || type == StringTable.bmyr(1684691815) || type == StringTable.bmyr(1684691783) || type == StringTable.bmyr(1684691635) || type == StringTable.bmyr(1684671969) || type == StringTable.bmyr(1684758272) || type == StringTable.bmyr(1684691647) || type == StringTable.bmyr(1684691794) || type == StringTable.bmyr(1684691624)) {
            field = new Field(document, FieldType.FormText, (string)null, GetFieldDefault(node));
            return true;
        }
        field = null;
        return false;
    }

    /// <summary>
    /// The value is whether the 1684766096 attribute is present, not what its text says.
    /// </summary>
    private static void ApplyCheckBoxValue(Field field, StyleNode node) {
        ((FormCheckBoxData)field.FormData).Value = node.cuhe().cqxg(StringTable.bmyr(1684766096));
    }

    /// <summary>
    /// NumberStyles.Any accepts signs, thousands separators, exponents and currency symbols, so
    /// "1,234.5" parses to 1234.5 under the invariant culture. Unparseable text leaves Value unset.
    /// </summary>
    private static void ApplyNumberValue(Field field, StyleNode node) {
        FormTextData data = (FormTextData)field.FormData;
        data.TextType = FormTextType.Number;
        data.ValueFormat = StringTable.bmyr(1684691606);
        data.DefaultValue = node.cuhe().cqxi(StringTable.bmyr(1684694715), (string)null);
        double number;
        if (double.TryParse(node.cuhe().cqxi(StringTable.bmyr(1684633110), (string)null), NumberStyles.Any, CultureInfo.InvariantCulture, out number)) {
            data.Value = number;
        }
    }

    /// <summary>
    /// Parses the 1684633110 attribute exactly with parseFormat; valueFormat only sets the display
    /// format. assumeUniversal chooses whether text without a zone is read as UTC or as local time.
    /// A failed parse leaves Value unset.
    /// </summary>
    private static void ApplyDateValue(Field field, StyleNode node, string parseFormat, string valueFormat, bool assumeUniversal) {
        FormTextData data = (FormTextData)field.FormData;
        data.TextType = FormTextType.Date;
        data.ValueFormat = valueFormat;
        data.DefaultValue = node.cuhe().cqxi(StringTable.bmyr(1684694715), (string)null);
        DateTime date;
        if (DateTime.TryParseExact(node.cuhe().cqxi(StringTable.bmyr(1684633110), (string)null), parseFormat, CultureInfo.InvariantCulture, assumeUniversal ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal, out date)) {
            data.Value = date;
        }
    }

    private static void ApplyTextValue(Field field, StyleNode node) {
        FormTextData data = (FormTextData)field.FormData;
        data.TextType = FormTextType.RegularText;
        data.DefaultValue = node.cuhe().cqxi(StringTable.bmyr(1684694715), (string)null);
        // For the 1684693112 tag the value is the element's cqww text; otherwise it is the
        // 1684633110 attribute. Empty text leaves Value unset.
        string value = node.cuhe().cqwp() == StringTable.bmyr(1684693112) ? node.cuhe().cqww() : node.cuhe().cqxi(StringTable.bmyr(1684633110), (string)null);
        if (!string.IsNullOrEmpty(value)) {
            data.Value = value;
        }
    }

    /// <summary>
    /// After filling the text, hides the field and each run or special character among its results.
    /// Other result types stay visible.
    /// </summary>
    private static void ApplyHiddenTextValue(Field field, StyleNode node) {
        ApplyTextValue(field, node);
        field.CharacterFormat.Hidden = true;
        foreach (Element result in field.ResultElements) {
            switch (result.ElementType) {
            case ElementType.Run:
                ((Run)result).CharacterFormat.Hidden = true;
                break;
            case ElementType.SpecialCharacter:
                ((SpecialCharacter)result).CharacterFormat.Hidden = true;
                break;
            }
        }
    }

    /// <summary>
    /// Dispatches on the same lowercased 1684557837 attribute as TryCreateField. Four keys choose
    /// dates with their own parse and value formats, two choose numbers, one a hidden text field
    /// and four plain text. Any other type throws NotSupportedException with the type in the
    /// message.
    /// </summary>
    private static void ApplyInputFormData(Field field, StyleNode node) {
        string type = node.cuhe().cqxi(StringTable.bmyr(1684557837), string.Empty).ToLowerInvariant();
        if (type == StringTable.bmyr(1684694856)) {
            ApplyCheckBoxValue(field, node);
            return;
        }
        if (type == StringTable.bmyr(1684735518)) {
            ApplyDateValue(field, node, StringTable.bmyr(1684691585), StringTable.bmyr(1684691585), false);
            return;
        }
        if (type == StringTable.bmyr(1684691794)) {
            ApplyDateValue(field, node, StringTable.bmyr(1684691702), StringTable.bmyr(1684691689), false);
            return;
        }
        if (type == StringTable.bmyr(1684691815)) {
            ApplyDateValue(field, node, StringTable.bmyr(1684691648), StringTable.bmyr(1684691648), false);
            return;
        }
        if (type == StringTable.bmyr(1684691635)) {
            ApplyDateValue(field, node, StringTable.bmyr(1684691660), StringTable.bmyr(1684691660), false);
            return;
        }
        if (type == StringTable.bmyr(1684671969) || type == StringTable.bmyr(1684691647)) {
            ApplyNumberValue(field, node);
            return;
        }
        if (type == StringTable.bmyr(1684758272)) {
            ApplyHiddenTextValue(field, node);
            return;
        }
        if (type == StringTable.bmyr(1684729135) || type == StringTable.bmyr(1684614677) || type == StringTable.bmyr(1684691783) || type == StringTable.bmyr(1684691624)) {
            ApplyTextValue(field, node);
            return;
        }
        throw new NotSupportedException(string.Concat(StringTable.bmyr(1684691518), type, StringTable.bmyr(1684691501)));
    }

    /// <summary>
    /// Applies character format first, then form data according to the tag. The presence of the
    /// 1684713769 attribute disables the field. The name comes from the 1684613687 attribute, or
    /// else from 1684735968. FormData must already exist, which TryCreateField ensures for the
    /// fields it creates.
    /// </summary>
    public static void ApplyFieldFormat(Field field, StyleNode node) {
        ApplyCharacterFormat(field.CharacterFormat, node, true, true);
        string tag = node.cuhe().cqwp();
        if (tag == StringTable.bmyr(1684653850)) {
            ApplyInputFormData(field, node);
        } else if (tag == StringTable.bmyr(1684693112)) {
            ApplyTextValue(field, node);
        }
        if (node.cuhe().cqxg(StringTable.bmyr(1684713769))) {
            field.FormData.Enabled = false;
        }
        field.FormData.Name = node.cuhe().cqxi(StringTable.bmyr(1684613687), (string)null);
        if (field.FormData.Name == null) {
            field.FormData.Name = node.cuhe().cqxi(StringTable.bmyr(1684735968), (string)null);
        }
    }

    /// <summary>
    /// Enum.Parse ignores case and also accepts numeric text, so "3" yields value 3 even if no
    /// member has it. Any exception, including one for null or empty input, gives Unknown and
    /// false.
    /// </summary>
    public static bool TryParseFieldType(string value, out FieldType fieldType) {
        try {
            fieldType = (FieldType)Enum.Parse(typeof(FieldType), value, true);
            return true;
        } catch {
            fieldType = FieldType.Unknown;
            return false;
        }
    }

    /// <summary>
    /// Each dimension is read only when cuhr reports it, and TryParsePropertyLength can resolve
    /// percentages against ancestors. A missing dimension stays 0, and the size is always written.
    /// </summary>
    public static void ApplyGroupSize(GemBox.Document.Drawing.Group group, StyleNode node) {
        double width = 0d;
        double height = 0d;
        if (node.cuhr(StringTable.bmyr(1684615072))) {
            TryParsePropertyLength(node[StringTable.bmyr(1684615072)], node, StringTable.bmyr(1684615072), out width);
        }
        if (node.cuhr(StringTable.bmyr(1684615084))) {
            TryParsePropertyLength(node[StringTable.bmyr(1684615084)], node, StringTable.bmyr(1684615084), out height);
        }
        group.Layout.Size = new Size(width, height);
    }

    /// <summary>
    /// A picture without a layout gets an inline one the size of the group. Otherwise an empty
    /// group takes the picture's size. Fit runs before position, so the position cap uses the
    /// fitted size.
    /// </summary>
    public static void AddPictureToGroup(GemBox.Document.Drawing.Group group, StyleNode node, Picture picture) {
        if (picture.Layout == null) {
            picture.Layout = Layout.Inline(group.Layout.Size);
        } else if (group.Layout.Size == default(Size)) {
            group.Layout.Size = picture.Layout.Size;
        }
        group.Add(picture);
        if (node.cuhr(StringTable.bmyr(1684691467))) {
            ApplyPictureFit(node, group, picture);
        }
        if (node.cuhr(StringTable.bmyr(1684691581))) {
            ApplyPicturePosition(group, node, picture);
        }
    }

    /// <summary>
    /// Takes exactly two space-separated parts. Absolute units convert to points, and percentages
    /// scale the group size; without two parts both offsets stay 0. Each offset is capped so the
    /// picture does not pass the group's far edge: a group width of 200, a picture of 50 and 90
    /// percent give 180, capped to 150. There is no lower bound, so negative offsets remain.
    /// </summary>
    private static void ApplyPicturePosition(GemBox.Document.Drawing.Group group, StyleNode node, Picture picture) {
        string[] parts = node[StringTable.bmyr(1684691581)].Split(' ');
        double maxX = group.Layout.Size.Width - picture.Layout.Size.Width;
        double maxY = group.Layout.Size.Height - picture.Layout.Size.Height;
        double x = 0d;
        double y = 0d;
        string unit;
        if (parts != null && parts.Length == 2) {
            if (NumberParser.aphb(parts[0], out x, out unit)) {
                LengthUnit lengthUnit;
                if (TryParseLengthUnit(unit, out lengthUnit)) {
                    x = LengthUnitConverter.Convert(x, lengthUnit, LengthUnit.Point);
                } else if (unit == StringTable.bmyr(1684650758)) {
                    x = group.Layout.Size.Width * (x / 100d);
                }
            }
            if (NumberParser.aphb(parts[1], out y, out unit)) {
                LengthUnit lengthUnit;
                if (TryParseLengthUnit(unit, out lengthUnit)) {
                    y = LengthUnitConverter.Convert(y, lengthUnit, LengthUnit.Point);
                } else if (unit == StringTable.bmyr(1684650758)) {
                    y = group.Layout.Size.Height * (y / 100d);
                }
            }
        }
        // The new floating layout keeps the picture's current size and anchors both offsets to the
        // group's top-left corner.
        picture.Layout = Layout.Floating(new HorizontalPosition(Math.Min(maxX, x), LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner), new VerticalPosition(Math.Min(maxY, y), LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner), picture.Layout.Size);
    }

    /// <summary>
    /// Two keys scale uniformly: one by the larger ratio so the picture covers the group, the other
    /// by the smaller so it fits inside. Example: a 200 × 100 group and a 100 × 100 picture give
    /// 200 × 200 and 100 × 100. Otherwise two space-separated sizes are read as in
    /// ApplyPicturePosition, starting from the smaller of the group and picture sizes.
    /// </summary>
    public static void ApplyPictureFit(StyleNode node, GemBox.Document.Drawing.Group group, Picture picture) {
        double groupWidth = group.Layout.Size.Width;
        double groupHeight = group.Layout.Size.Height;
        double pictureWidth = picture.Layout.Size.Width;
        double pictureHeight = picture.Layout.Size.Height;
        string fit = node[StringTable.bmyr(1684691467)];
        if (fit == StringTable.bmyr(1684691547)) {
            double scale = Math.Max(groupWidth / pictureWidth, groupHeight / pictureHeight);
            picture.Layout.Size = new Size(pictureWidth * scale, pictureHeight * scale);
            return;
        }
        if (fit == StringTable.bmyr(1684691527)) {
            double scale = Math.Min(groupWidth / pictureWidth, groupHeight / pictureHeight);
            picture.Layout.Size = new Size(pictureWidth * scale, pictureHeight * scale);
            return;
        }
        string[] parts = node[StringTable.bmyr(1684691467)].Split(' ');
        double width = Math.Min(groupWidth, pictureWidth);
        double height = Math.Min(groupHeight, pictureHeight);
        string unit;
        if (parts != null && parts.Length == 2) {
            if (NumberParser.aphb(parts[0], out width, out unit)) {
                LengthUnit lengthUnit;
                if (TryParseLengthUnit(unit, out lengthUnit)) {
                    width = LengthUnitConverter.Convert(width, lengthUnit, LengthUnit.Point);
                } else if (unit == StringTable.bmyr(1684650758)) {
                    width = groupWidth * (width / 100d);
                }
            }
            if (NumberParser.aphb(parts[1], out height, out unit)) {
                LengthUnit lengthUnit;
                if (TryParseLengthUnit(unit, out lengthUnit)) {
                    height = LengthUnitConverter.Convert(height, lengthUnit, LengthUnit.Point);
                } else if (unit == StringTable.bmyr(1684650758)) {
                    height = groupHeight * (height / 100d);
                }
            }
        }
        // Both dimensions are capped at the group size, so an explicit size larger than the group
        // shrinks to it.
        picture.Layout.Size = new Size(Math.Min(groupWidth, width), Math.Min(groupHeight, height));
    }
}
