/*
 * Turns CSS-like properties read from a PropertySet2 element tree into settings on a
 * GemBox.Presentation TextCharacterFormat: font size, font family, fill colour, highlight, offset,
 * strikethrough, underline, caps, italic, bold, spacing and right-to-left.
 * HtmlRunFormatter.ApplyRunFormat is the entry point: it applies a chain of matched nodes from the
 * outermost down, then the element itself, so later calls overwrite earlier ones. Each step calls
 * HtmlStyleApplier.ApplyCharacterStyle, whose size logic resolves relative units by walking
 * parents and the root style, with 12 as the fallback. Resolvers for each raw size string are held
 * in one static cache shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using gcm = GemBox.Presentation;

/// <summary>
/// Size lookups recurse through ancestors: TryGetFontSize builds a resolver from the raw string,
/// and relative resolvers call TryGetBaseFontSize, which calls TryGetFontSize again on a higher
/// node until a node with an absolute value or the tree root is reached.
/// </summary>
internal static class HtmlStyleApplier
{
    /// <summary>
    /// Keyed by the raw size string, so each distinct string builds its resolver once; the resolver
    /// still takes the element, so relative sizes are computed fresh for each element.
    /// </summary>
    private static readonly CappedCache<string, Func<PropertySet2, double?>> fontSizeFuncCache = new(50, 0, int.MaxValue, 1024, null, null, null);
    /// <summary>
    /// Carriage return, line feed, tab, space and both quote characters are stripped from each
    /// comma-separated family entry.
    /// </summary>
    private static readonly char[] CssFontTrimChars = new char[] { '\r', '\n', '\t', ' ', '"', '\'' };
    /// <summary>
    /// Used when no ancestor or root style yields a size, and as the base for root-relative units
    /// found directly on the root style.
    /// </summary>
    private const double cssDefaultFontSize = 12;

    public static void ApplyCharacterStyle(gcm::TextCharacterFormat tcf, PropertySet2 element, gcm::HtmlLoadOptions htmlLoadOptions, bool useInheritanceHierarchy)
    {
        // This test also controls the attribute-based paths for font family and colour below.
        var isFontElement = element.GetProvider().GetName() == StringTable.bvwc(-1060880537);

        // The attribute path takes priority; the inherited-property path is tried only when the
        // attribute is absent or unparsable.
        if (isFontElement && TryParseFontElementSize(element, out var fontSize))
        {
            if (tcf.Size != (gcm::Length)fontSize)
                tcf.Size = (gcm::Length)fontSize;
        }
        else if (useInheritanceHierarchy && TryGetFontSize(element, out fontSize))
        {
            // When InheritCharacterFormat is on, a size is written only if this element declares
            // it locally, so inherited values do not overwrite the format's own size.
            if (!htmlLoadOptions.InheritCharacterFormat || element.ContainsLocal(StringTable.bvwc(-1060880431)))
            {
                if (tcf.Size != (gcm::Length)fontSize)
                    tcf.Size = (gcm::Length)fontSize;
            }
        }

        // The attribute value is read with the element's font-family property as its default, so
        // that property is used when the attribute is missing.
        if (isFontElement && TryParseFontName(element.GetProvider().GetAttribute(StringTable.bvwc(-1061015460), element[StringTable.bvwc(-1060878709)]), out var fontName))
        {
            if (!tcf.Font.Equals(fontName, StringComparison.OrdinalIgnoreCase))
                tcf.Font = fontName;
        }
        // In other cases set direct or new inherited font family.
        else if (useInheritanceHierarchy && TryParseFontName(element[StringTable.bvwc(-1060878709)], out fontName))
        {
            var belongsToCommonElements = IsCommonElement(element);
            // Unlike size, the family check uses Contains rather than ContainsLocal, and the four
            // names in IsCommonElement always take the family even when inheriting.
            if (!htmlLoadOptions.InheritCharacterFormat || belongsToCommonElements || element.Contains(StringTable.bvwc(-1060878709)))
            {
                if (!tcf.Font.Equals(fontName, StringComparison.OrdinalIgnoreCase))
                    tcf.Font = fontName;
            }
        }

        // The attribute path falls back to the property value, while the inherited path first
        // requires the property to be present on the element.
        if ((isFontElement && ColorParser.TryParse(element.GetProvider().GetAttribute(StringTable.bvwc(-1060880939), element[StringTable.bvwc(-1060880939)]), out var color)) || (useInheritanceHierarchy && element.Contains(StringTable.bvwc(-1060880939)) && ColorParser.TryParse(element[StringTable.bvwc(-1060880939)], out color)))
        {
            // A default-flagged colour that equals the current solid fill leaves the fill
            // untouched; the early return is safe because nothing follows this block.
            if (element.HasDefaultFlag(StringTable.bvwc(-1060880939)) && tcf.Fill is gcm::SolidFillFormat solidFill && solidFill.Color == color)
                return;

            tcf.Fill.SetSolid(color);
        }
    }

    public static bool TryParseLength(PropertySet2 element, out double fontSize)
    {
        var value = element[StringTable.bvwc(-1060884283)];
        if (value == StringTable.bvwc(-1060920673))
        {
            fontSize = 0;
            return true;
        }

        if (TokenParser.TryParseDoubleWithUnit(value, out fontSize, out var cssUnit))
        {
            if (fontSize == 0)
                return true;

            if (LengthUnitConverter.TryConvert(fontSize, cssUnit, gcm::LengthUnit.Point, out fontSize))
                return true;

            // If TryGetFontSize fails for this unit, the code still checks the root-relative unit,
            // which cannot match, and then returns false.
            if (cssUnit == StringTable.bvwc(-1060886381) && TryGetFontSize(element, out double multiplier))
            {
                fontSize = multiplier * fontSize;
                return true;
            }
            if (cssUnit == StringTable.bvwc(-1061149258))
            {
                fontSize = GetRootFontSize(element) * fontSize;
                return true;
            }
        }
        return false;
    }

    private static bool TryGetFontSize(PropertySet2 element, out double fontSize)
    {
        var fontSizeStr = element[StringTable.bvwc(-1060880431)];
        var result = fontSizeFuncCache.GetOrAdd(fontSizeStr, CreateFontSizeResolver)(element);
        if (result.HasValue)
        {
            fontSize = result.Value;
            return true;
        }
        fontSize = 0;
        return false;
    }

    private static Func<PropertySet2, double?> CreateFontSizeResolver(string fontSize)
    {
        if (fontSize == StringTable.bvwc(-1060894518))
            return _ => 6.75;
        if (fontSize == StringTable.bvwc(-1060894496))
            return _ => 7.5;
        if (fontSize == StringTable.bvwc(-1060894568))
            return _ => 9.75;
        if (fontSize == StringTable.bvwc(-1060894543))
            return _ => 12;
        if (fontSize == StringTable.bvwc(-1060894675))
            return _ => 13.5;
        if (fontSize == StringTable.bvwc(-1060894667))
            return _ => 18;
        if (fontSize == StringTable.bvwc(-1060894689))
            return _ => 24;
        if (fontSize == StringTable.bvwc(-1061149304))
            return _ => 36;
        if (fontSize == StringTable.bvwc(-1060915008))
            return e => TryGetBaseFontSize(GetElementWithFontSize(e), out var fs) ? fs * 0.83333125 : 10;

        if (TokenParser.TryParseDoubleWithUnit(fontSize, out var multiplier, out var cssUnit))
        {
            // A zero number returns 0 before any unit check, so zero with an unknown unit still
            // succeeds.
            if (multiplier == 0)
                return _ => 0;

            if (LengthUnitConverter.TryConvert(multiplier, cssUnit, gcm::LengthUnit.Point, out var points))
                return _ => points;
            if (cssUnit == StringTable.bvwc(-1060886381))
                return e => TryGetBaseFontSize(GetElementWithFontSize(e), out var fs) ? fs * multiplier : (double?)null;
            if (cssUnit == StringTable.bvwc(-1061149258))
                return e => GetBaseFontSize(e, multiplier);
            if (cssUnit == StringTable.bvwc(-1060874680))
                return e => TryGetBaseFontSize(GetElementWithFontSize(e), out var fs) ? fs * (multiplier / 100) : (double?)null;
        }
        return _ => null;
    }

    /// <summary>
    /// The multiplier is applied only when the element declares the size locally; otherwise the
    /// plain root size is returned.
    /// </summary>
    private static double GetBaseFontSize(PropertySet2 element, double fontSize)
    {
        var rootFontSize = GetRootFontSize(element);
        if (element.ContainsLocal(StringTable.bvwc(-1060880431)))
            return rootFontSize * fontSize;
        else
            return rootFontSize;
    }

    private static PropertySet2? GetElementWithFontSize(PropertySet2 element)
    {
        for (var node = element; node != null; node = node.GetParent())
        {
            if (node.ContainsLocal(StringTable.bvwc(-1060880431)))
                return node;
        }
        return null;
    }

    /// <summary>
    /// The search starts at the parent, so the node's own declaration is skipped. A null element,
    /// or a chain with no declaring ancestor, yields the default of 12 with a true result.
    /// </summary>
    private static bool TryGetBaseFontSize(PropertySet2? element, out double fontSize)
    {
        for (var node = element?.GetParent(); node != null; node = node.GetParent())
        {
            if (node.ContainsLocal(StringTable.bvwc(-1060880431)))
                return TryGetFontSize(node, out fontSize);
        }
        fontSize = cssDefaultFontSize;
        return true;
    }

    /// <summary>
    /// Climbs through bwaq() until it returns null or a Presentation2, then reads the style of the
    /// node reached; a missing node or style gives the default.
    /// </summary>
    private static double GetRootFontSize(PropertySet2 element)
    {
        var node = element.GetProvider();
        while (node?.bwaq() != null && node.bwaq() is not Presentation2)
            node = node.bwaq() as MarkupNode;

        var style = node?.GetStyle();
        if (style == null)
            return cssDefaultFontSize;

        if (TokenParser.TryParseDoubleWithUnit(style[StringTable.bvwc(-1060880431)], out var multiplier, out var cssUnit) && cssUnit == StringTable.bvwc(-1061149258))
            return cssDefaultFontSize * multiplier;

        if (!TryGetFontSize(style, out var fontSize))
            return cssDefaultFontSize;

        return fontSize;
    }

    /// <summary>
    /// A leading sign makes the number relative to 3: if "+2" parses as 2 it becomes 5, which maps
    /// to 18. The value is trimmed before indexing, and a successful parse implies it holds at
    /// least one character.
    /// </summary>
    private static bool TryParseFontElementSize(PropertySet2 element, out double fontSize)
    {
        var value = element.GetProvider().GetAttribute(StringTable.bvwc(-1060756008), string.Empty);
        if (!TokenParser.TryParseDouble(value, out fontSize))
            return false;

        var sign = value.TrimStart()[0];
        if (sign == '+' || sign == '-')
            fontSize = 3 + fontSize;

        fontSize = fontSize switch
        {
            < 2 => 7.5,
            < 3 => 9.75,
            < 4 => 12,
            < 5 => 13.5,
            < 6 => 18,
            < 7 => 24,
            >= 7 => 36,
            _ => 12,
        };
        return true;
    }

    /// <summary>
    /// Returns the first non-empty entry, so "'My Font', serif" yields My Font; a list with no
    /// non-empty entries returns false with a null name.
    /// </summary>
    private static bool TryParseFontName(string fontMulti, out string fontName)
    {
        foreach (var fn in fontMulti.Split(','))
        {
            var fnTrimmed = fn.Trim(CssFontTrimChars);
            if (fnTrimmed.Length > 0)
            {
                fontName = fnTrimmed;
                return true;
            }
        }
        fontName = null!;
        return false;
    }

    private static bool IsCommonElement(PropertySet2 element)
    {
        return element.GetProvider().GetName() == StringTable.bvwc(-1060917944) || element.GetProvider().GetName() == StringTable.bvwc(-1060915670)
            || element.GetProvider().GetName() == StringTable.bvwc(-1060915370) || element.GetProvider().GetName() == StringTable.bvwc(-1060777151);
    }
}

internal static class HtmlRunFormatter
{
    public static void ApplyRunFormat(gcm::TextCharacterFormat tcf, PropertySet2 element, gcm::HtmlLoadOptions htmlLoadOptions)
    {
        // Text formats (bold, italic, ...) from parent elements are copied to child elements.
        var first = StyleNodeHelpers.FindFirstMatch(element);
        if (first != null)
        {
            // Index 0 is applied last and is the only match treated as direct, so the nearest
            // match overrides the outer ones.
            var matches = StyleNodeHelpers.CollectMatches(first);
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                ApplyFormat(tcf, matches[i], i == 0, htmlLoadOptions);
            }
        }
        // The element that has the formatting applied is processed last so it can override any format.
        if (!StyleNodeHelpers.IsElementNode(element))
        {
            ApplyFormat(tcf, element, true, htmlLoadOptions);
        }
    }

    /// <summary>
    /// For the capitalising value, the first letter or digit after whitespace is uppercased and the
    /// word ends only at whitespace. "hello world-wide" becomes "Hello World-wide", because '-'
    /// does not start a new word.
    /// </summary>
    public static string TransformCase(string context, PropertySet2 element)
    {
        var transform = element[StringTable.bvwc(-1060880614)];
        if (transform == StringTable.bvwc(-1061149238))
            return context.ToLowerInvariant();

        if (transform == StringTable.bvwc(-1061149222))
        {
            bool startOfWord = false;
            var characters = context.ToCharArray();
            for (int i = 0; i < characters.Length; i++)
            {
                var c = characters[i];
                if (startOfWord && char.IsWhiteSpace(c))
                    startOfWord = false;
                else if (!startOfWord && char.IsLetterOrDigit(c))
                {
                    characters[i] = char.ToUpperInvariant(c);
                    startOfWord = true;
                }
            }
            return new string(characters);
        }
        return context;
    }

    private static void ApplyFormat(gcm::TextCharacterFormat tcf, PropertySet2 element, bool direct, gcm::HtmlLoadOptions htmlLoadOptions)
    {
        HtmlStyleApplier.ApplyCharacterStyle(tcf, element, htmlLoadOptions, direct);
        HyperlinkApplier.ApplyHyperlink(tcf, element);
        SetTextHighlighting(tcf, element);

        // Formatting on text level.
        foreach (var kv in element)
        {
            if (kv.Key == StringTable.bvwc(-1060916350))
            {
                if (kv.Value == StringTable.bvwc(-1060918299))
                    tcf.Offset = -0.25;
                else if (kv.Value == StringTable.bvwc(-1060927309))
                    tcf.Offset = 0.3;

                // This runs whenever the key matches, using whatever Offset holds, even if neither
                // value above set it. For example, size 12 with offset -0.25 becomes 15.
                tcf.Size = (gcm::Length)((double)tcf.Size + (double)tcf.Size * Math.Abs(tcf.Offset));
            }
            else if (kv.Key == StringTable.bvwc(-1060916865))
            {
                if (kv.Value == StringTable.bvwc(-1060915534))
                {
                    // Double strikethrough is chosen by the same table string that
                    // TryParseUnderlineStyle maps to a double underline.
                    tcf.Strikethrough = element[StringTable.bvwc(-1060916926)] == StringTable.bvwc(-1060927184)
                        ? gcm::StrikethroughType.Double : gcm::StrikethroughType.Single;
                }
                else if (kv.Value == StringTable.bvwc(-1060915537) && TryParseUnderlineStyle(element, out var underlineStyle))
                {
                    tcf.UnderlineStyle = underlineStyle;

                    if (ColorParser.TryParse(element[StringTable.bvwc(-1060916965)], out var color))
                        tcf.UnderlineFill.SetSolid(color);
                }
            }
        }

        // Caps, italic, bold, fill clearing, spacing and right-to-left are applied only for direct
        // nodes, never for outer matches in the chain.
        if (direct)
        {
            bool isSet;
            // From HTML to Office do mapping of attributes that do not have a CSS equivalent, but we do need them set in Office.
            // Text casing and small caps map to All Caps and Small Caps.
            isSet = element[StringTable.bvwc(-1060880614)] == StringTable.bvwc(-1061149397);
            if (isSet)
            {
                if ((!element.HasDefaultFlag(StringTable.bvwc(-1060880614)) || element.Contains(StringTable.bvwc(-1060880614))))
                    tcf.Caps = gcm::CapsType.All;
            }

            // If both caps conditions hold, Small is written after All and wins.
            isSet = element[StringTable.bvwc(-1060878634)] == StringTable.bvwc(-1060915157);
            if (isSet)
            {
                if ((!element.HasDefaultFlag(StringTable.bvwc(-1060878634)) || element.Contains(StringTable.bvwc(-1060878634))))
                    tcf.Caps = gcm::CapsType.Small;
            }

            isSet = element[StringTable.bvwc(-1060878609)] == StringTable.bvwc(-1061012032) || element[StringTable.bvwc(-1060878609)] == StringTable.bvwc(-1061012209);
            // This writes false as well as true, so a direct element can clear italic set by an
            // outer match; bold below behaves the same way.
            if ((!element.HasDefaultFlag(StringTable.bvwc(-1060878609)) || element.Contains(StringTable.bvwc(-1060878609))))
                tcf.Italic = isSet;

            isSet = IsBold(element);
            if ((!element.HasDefaultFlag(StringTable.bvwc(-1060878600)) || element.Contains(StringTable.bvwc(-1060878600))))
                tcf.Bold = isSet;

            if (StyleNodeHelpers.ShouldSkip(element))
                tcf.Fill.SetNone();

            if (!element.HasDefaultFlag(StringTable.bvwc(-1060884283)) && HtmlStyleApplier.TryParseLength(element, out var spacing))
                tcf.Spacing = (gcm::Length)spacing;

            if (StyleNodeHelpers.IsMarked(element))
            {
                if (!tcf.cemz().RightToLeft.GetValueOrDefault())
                    tcf.cemz().RightToLeft = true;
            }
        }
    }

    private static void SetTextHighlighting(gcm::TextCharacterFormat tcf, PropertySet2 element)
    {
        // The gating test reads the starting element on every pass, while the colour is taken from
        // the nearest self-or-ancestor that has a parsable value; the first hit returns.
        for (var pn = element; pn != null; pn = pn.GetParent())
        {
            if (element[StringTable.bvwc(-1060880457)] == StringTable.bvwc(-1060862025) && element[StringTable.bvwc(-1060880512)] != StringTable.bvwc(-1060655290) && !element.GetProvider().HasAttribute(StringTable.bvwc(-1060872153)))
            {
                if (pn.Contains(StringTable.bvwc(-1060920111)) && ColorParser.TryParse(pn[StringTable.bvwc(-1060920111)], out var color))
                {
                    tcf.HighlightColor = color;
                    return;
                }
            }
        }
    }

    private static bool TryParseUnderlineStyle(PropertySet2 element, out gcm::UnderlineStyle result)
    {
        var style = element[StringTable.bvwc(-1060916926)];
        if (style == StringTable.bvwc(-1060870098))
        {
            result = gcm::UnderlineStyle.Single;
            return true;
        }
        if (style == StringTable.bvwc(-1060927184))
        {
            result = gcm::UnderlineStyle.Double;
            return true;
        }
        if (style == StringTable.bvwc(-1060927186))
        {
            result = gcm::UnderlineStyle.Dotted;
            return true;
        }
        if (style == StringTable.bvwc(-1060927197))
        {
            result = gcm::UnderlineStyle.Dash;
            return true;
        }
        if (style == StringTable.bvwc(-1060926729))
        {
            result = gcm::UnderlineStyle.Wavy;
            return true;
        }

        // On false, the caller leaves the format's underline settings untouched.
        result = gcm::UnderlineStyle.None;
        return false;
    }

    /// <summary>
    /// Two keyword values count as bold, as does any numeric weight above 550, so 600 is bold and
    /// 500 is not.
    /// </summary>
    private static bool IsBold(PropertySet2 element)
    {
        var weight = element[StringTable.bvwc(-1060878600)];
        return weight == StringTable.bvwc(-1061015545) ||
            weight == StringTable.bvwc(-1060915148) ||
            (TokenParser.TryParseDouble(weight, out var weightValue) && weightValue > 550);
    }
}
