/*
 * Builds StylesheetData from a styles XML element and gives it back through GetResult. The package
 * path creates a reader, runs Process, and ReadPart stores the result with the current part's
 * font-name settings. The element overload skips the package and passes null settings. The static
 * helpers each walk an element's child nodes and match on local names, and when a name repeats,
 * the later child overwrites the earlier one. Attributes marked optional are set only when
 * present, so absent ones keep the target object's defaults.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed partial class CellStyleReader : DocumentProcessor
{
    /// <summary>
    /// The style collection comes from the caller and goes to every ReadStyles call this instance
    /// makes.
    /// </summary>
    private readonly CellStyleCollection cellStyles;

    /// <summary>
    /// Set only in ReadPart. If no part is read, GetResult returns null.
    /// </summary>
    private StylesheetData result;


    private CellStyleReader(string name, PackageLoadContext context, CellStyleCollection cellStyles)
        : base(name, context)
    {
        this.cellStyles = cellStyles;
    }


    public StylesheetData GetResult()
    {
        return this.result;
    }


    private void SetResult(StylesheetData value)
    {
        this.result = value;
    }


    public static StylesheetData Read(string name, PackageLoadContext context, CellStyleCollection cellStyles)
    {
        var reader = new CellStyleReader(name, context, cellStyles);

        // Process comes from the base processor. The result is read after it finishes, because
        // ReadPart fills it during processing.
        reader.Process();

        return reader.GetResult();
    }


    public static StylesheetData Read(XElementHandle element, StyleCache styleCache)
    {
        // Wraps the given style cache in a new collection. Font names are not remapped, because
        // the settings are null.
        return ReadStyles(element, new CellStyleCollection(styleCache), null);
    }


    #region Override methods

    protected override bool IsEnabled() { return true; }


    protected override UniqueItemSet CreateDefaultPart() { return null; }


    protected override void ReadPart(XElementHandle element)
    {
        // Takes the font-name settings from the part being loaded, so East Asian font names can be
        // mapped while the fonts are read.
        this.SetResult(ReadStyles(element, this.cellStyles, this.GetLoadContext().GetCurrentPart().GetTextSettings()));
    }


    /// <summary>
    /// Nothing is left to do after parsing, because ReadPart has already stored the complete
    /// result.
    /// </summary>
    protected override void Finish()
    {
    }

    #endregion


    #region Serialization methods

    private static Dictionary<TKey, TValue> CreateDictionary<TKey, TValue>(XElementHandle element)
    {
        // A count attribute presizes the collection. A missing attribute gives 0, which uses the
        // default constructor. The `<= 0` guard also keeps a negative count out of the capacity
        // constructor, which would throw.
        int count = element.GetIntAttribute(StringTable.GetLabel(-535581122), 0);

        return count <= 0 ?
               new Dictionary<TKey, TValue>() :
               new Dictionary<TKey, TValue>(count);
    }


    private static List<T> CreateList<T>(XElementHandle element)
    {
        int count = element.GetIntAttribute(StringTable.GetLabel(-535581122), 0);

        // Same rule as CreateDictionary: a count of 12 gives capacity 12, while 0 or a negative
        // count gives an unsized list.
        return count <= 0 ? new List<T>() : new List<T>(count);
    }


    private static void ReadNumberFormatAttributes(XElementHandle element, out int builtinId, out string formatCode)
    {
        // No default is passed for the id, so a missing attribute is handled by GetIntAttribute
        // itself. The format code is unescaped before use.
        builtinId = element.GetIntAttribute(StringTable.GetLabel(-535069391));
        formatCode = UnicodeEscaper.UnescapeUnicode(element[StringTable.GetLabel(-535086448)]);
    }


    internal static CharacterFormat ReadFont(XElementHandle element, string fontNameElement, TextSettings2 fontNames)
    {
        #region Fields

        // Any property that no child element sets keeps the CharacterFormat default.
        CharacterFormat font = new CharacterFormat();

        // Kept apart from the font name so that it can be applied after the loop, whatever order
        // the children come in.
        string mappedFontName = null;

        #endregion


        #region Serialization

        foreach (XElementHandle child in element.TakeNodes())
        {
            string localName = child.GetLocalName();

            if (localName == "b")
            {
                // When the attribute is missing, the element counts as switched on, because the
                // default is true. The italic and strikethrough elements follow the same rule.
                font.SetBold(child.GetBoolAttribute(StringTable.GetLabel(-535384733), true));
            }
            else if (localName == "i")
            {
                font.SetItalic(child.GetBoolAttribute(StringTable.GetLabel(-535384733), true));
            }
            else if (localName == "u")
            {
                font.SetUnderline(StyleMapper.ParseUnderline(child[StringTable.GetLabel(-535384733)]));
            }
            else if (localName == StringTable.GetLabel(-535365634))
            {
                font.SetStrikethrough(child.GetBoolAttribute(StringTable.GetLabel(-535384733), true));
            }
            else if (localName == StringTable.GetLabel(-535052115))
            {
                font.SetFontNameEastAsia(child[StringTable.GetLabel(-535384733)]);

                if (fontNames != null)
                {
                    // The lookup runs only when mapping settings exist. Its result replaces the
                    // font name after the loop.
                    mappedFontName = fontNames[font.GetFontNameEastAsia()];
                }
            }
            else if (localName == StringTable.GetLabel(-535602157))
            {
                font.SetFontFamily(child.GetIntAttribute(StringTable.GetLabel(-535384733)));
            }
            else if (localName == StringTable.GetLabel(-535795088))
            {
                font.SetColor(StyleMapper.ReadColor(child));
            }
            else if (localName == StringTable.GetLabel(-535076867))
            {
                font.SetFontSize(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
            }
            else if (localName == StringTable.GetLabel(-535052070))
            {
                font.SetScriptPosition(StyleMapper.ParseScriptPosition(child[StringTable.GetLabel(-535384733)]));
            }
            else if (localName == fontNameElement)
            {
                font.SetFontName(UnicodeEscaper.UnescapeUnicode(child[StringTable.GetLabel(-535384733)]));
            }
        }

        #endregion


        #region Final

        // A mapped name wins over any name element, even one that comes after the East Asian
        // element. An empty or null mapping leaves the name as read.
        if (!string.IsNullOrEmpty(mappedFontName))
        {
            font.SetFontName(mappedFontName);
        }

        #endregion


        return font;
    }


    private static ProtectionFormat ReadFill(XElementHandle element)
    {
        // If both a pattern and a gradient child appear, the later one decides the fill.
        ProtectionFormat fill = new ProtectionFormat();

        foreach (XElementHandle child in element.TakeNodes())
        {
            string localName = child.GetLocalName();

            if (localName == StringTable.GetLabel(-535052086))
            {
                fill.SetFill(ReadPatternFill(child));
            }
            else if (localName == StringTable.GetLabel(-535052036))
            {
                fill.SetFill(ReadGradientFill(child));
            }
        }

        // With no fill child, the result falls back to a pattern fill with no pattern and
        // automatic colors on both sides.
        if (!fill.GetFill().HasValue)
        {
            PatternFill defaultFill = new PatternFill();
            defaultFill.SetBackgroundColor(ThresholdKey.AutoDefault);
            defaultFill.SetForegroundColor(ThresholdKey.AutoDefault);
            defaultFill.SetPatternStyle(FillPatternStyle.None);
            fill.SetFill(defaultFill);
        }

        return fill;
    }


    private static PatternFill ReadPatternFill(XElementHandle element)
    {
        PatternFill fill = new PatternFill();

        // The pattern style changes only when its attribute exists. Without it, the PatternFill
        // default stays.
        string tempStr = element[StringTable.GetLabel(-535052049)];

        if (tempStr != null)
        {
            fill.SetPatternStyle(StyleMapper.ParseFillPattern(tempStr));
        }

        foreach (XElementHandle child in element.TakeNodes())
        {
            string localName = child.GetLocalName();

            if (localName == StringTable.GetLabel(-535052271))
            {
                fill.SetForegroundColor(StyleMapper.ReadColor(child));
            }
            else if (localName == StringTable.GetLabel(-535052273))
            {
                fill.SetBackgroundColor(StyleMapper.ReadColor(child));
            }
        }

        return fill;
    }


    private static BorderStyle3 ReadGradientFill(XElementHandle element)
    {
        BorderStyle3 gradientFill = new BorderStyle3();

        // Every numeric attribute defaults to 0.0 when missing, so a bare gradient element gives a
        // zero angle and zero bounds.
        gradientFill.SetGradientKind(StyleMapper.ParseGradientKind(element[StringTable.GetLabel(-535819296)]));

        gradientFill.SetDegree(element.GetDoubleAttribute(StringTable.GetLabel(-535598725), 0.0));

        gradientFill.SetLeft(element.GetDoubleAttribute(StringTable.GetLabel(-535371715), 0.0));

        gradientFill.SetRight(element.GetDoubleAttribute(StringTable.GetLabel(-535372254), 0.0));

        gradientFill.SetTop(element.GetDoubleAttribute(StringTable.GetLabel(-535371736), 0.0));

        gradientFill.SetBottom(element.GetDoubleAttribute(StringTable.GetLabel(-535371742), 0.0));

        #region Serialize gradient stops

        // Stops are kept in document order. The fill's stops are replaced only when at least one
        // stop element exists, so an empty list never overwrites the default.
        var gradientStops = new List<ScaledValue>();

        foreach (XElementHandle child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535515377))
            {
                gradientStops.Add(StyleMapper.ReadColorStop(child));
            }
        }

        #endregion


        if (gradientStops.Count > 0)
        {
            gradientFill.SetStops(gradientStops.AsReadOnly());
        }

        return gradientFill;
    }


    private static CellBorders2 ReadBorders(XElementHandle element)
    {
        CellBorders2 borders = new CellBorders2();

        // Both diagonal flags are false unless the attribute is present.
        borders.SetDiagonalUpSet(element.GetBoolAttribute(StringTable.GetLabel(-535052227), false));
        borders.SetDiagonalDownSet(element.GetBoolAttribute(StringTable.GetLabel(-535052242), false));

        foreach (XElementHandle child in element.TakeNodes())
        {
            string localName = child.GetLocalName();

            // Each of the left and right sides accepts two element names. Whichever matching child
            // comes last sets that side.
            if (localName == StringTable.GetLabel(-535371715) || localName == StringTable.GetLabel(-535578811))
            {
                borders.SetLeft(StyleMapper.ReadBorder(child));
            }
            else if (localName == StringTable.GetLabel(-535372254) || localName == StringTable.GetLabel(-535441713))
            {
                borders.SetRight(StyleMapper.ReadBorder(child));
            }
            else if (localName == StringTable.GetLabel(-535371736))
            {
                borders.SetTop(StyleMapper.ReadBorder(child));
            }
            else if (localName == StringTable.GetLabel(-535371742))
            {
                borders.SetBottom(StyleMapper.ReadBorder(child));
            }
            else if (localName == StringTable.GetLabel(-535052207))
            {
                borders.SetDiagonal(StyleMapper.ReadBorder(child));
            }
            else if (localName == StringTable.GetLabel(-535052224))
            {
                borders.HorizontalInside = StyleMapper.ReadBorder(child);
            }
            else if (localName == StringTable.GetLabel(-535052161))
            {
                borders.VerticalInside = StyleMapper.ReadBorder(child);
            }
        }

        return borders;
    }


    private static T ReadFormat<T>(XElementHandle element, ColorPalette<CellAlignment> alignments, ColorPalette<NullableBoolPair> protections) where T : SheetViewSettings, new()
    {
        #region Fields

        // Any property below that is neither required nor found keeps the default that T's
        // parameterless constructor gives it.
        T format = new T();

        #endregion


        #region Necessary serialization

        // These four integer attributes default to 0 when absent.
        format.SetRowOffset(element.GetIntAttribute(StringTable.GetLabel(-535069391), 0));

        format.SetRowCount(element.GetIntAttribute(StringTable.GetLabel(-535052192), 0));

        format.SetStartRow(element.GetIntAttribute(StringTable.GetLabel(-535051363), 0));

        format.SetColumnCount(element.GetIntAttribute(StringTable.GetLabel(-535051382), 0));

        #endregion


        #region Optional serialization

        // Each optional attribute is read only when present, so a missing one leaves the value
        // from the constructor instead of forcing false or 0.
        if (element[StringTable.GetLabel(-535051335)] != null)
        {
            format.SetLevel(element.GetIntAttribute(StringTable.GetLabel(-535051335)));
        }

        if (element[StringTable.GetLabel(-535051340)] != null)
        {
            format.SetShowSeventhFlag(element.GetBoolAttribute(StringTable.GetLabel(-535051340)));
        }

        if (element[StringTable.GetLabel(-535051354)] != null)
        {
            format.SetShowFirstFlag(element.GetBoolAttribute(StringTable.GetLabel(-535051354)));
        }

        if (element[StringTable.GetLabel(-535051314)] != null)
        {
            format.SetShowThirdFlag(element.GetBoolAttribute(StringTable.GetLabel(-535051314)));
        }

        if (element[StringTable.GetLabel(-535051266)] != null)
        {
            format.SetShowFifthFlag(element.GetBoolAttribute(StringTable.GetLabel(-535051266)));
        }

        if (element[StringTable.GetLabel(-535051282)] != null)
        {
            format.SetShowFourthFlag(element.GetBoolAttribute(StringTable.GetLabel(-535051282)));
        }

        if (element[StringTable.GetLabel(-535051504)] != null)
        {
            format.SetShowSecondFlag(element.GetBoolAttribute(StringTable.GetLabel(-535051504)));
        }

        if (element[StringTable.GetLabel(-535051515)] != null)
        {
            format.SetShowSixthFlag(element.GetBoolAttribute(StringTable.GetLabel(-535051515)));
        }

        #endregion


        #region Child elements

        foreach (XElementHandle child in element.TakeNodes())
        {
            string localName = child.GetLocalName();

            if (localName == StringTable.GetLabel(-535713014))
            {
                // The parsed alignment is deduplicated through the caller's palette, and the value
                // GetOrAdd returns is stored instead of the object itself. Protection children go
                // through their palette the same way.
                format.SetColumnOffset(alignments.GetOrAdd(ReadAlignment(child)));
            }
            else if (localName == StringTable.GetLabel(-535082544))
            {
                format.SetEndRow(protections.GetOrAdd(ReadProtectionFlags(child)));
            }
            else if (localName == StringTable.GetLabel(-535091187))
            {
                // The property bag is created only when the first text child appears, so formats
                // without one keep a null source.
                if (format.GetSource() == null)
                {
                    format.SetSource(new PropertyBag());
                }

                CopyElementText(child, format.GetSource());
            }
        }

        #endregion


        return format;
    }


    private static CellAlignment ReadAlignment(XElementHandle element)
    {
        CellAlignment alignment = new CellAlignment();

        // Horizontal and vertical alignment are parsed only when their attributes exist. Otherwise
        // the CellAlignment defaults stay.
        string tempStr = element[StringTable.GetLabel(-535052161)];

        if (tempStr != null)
        {
            alignment.SetHorizontalAlignment(StyleMapper.ParseHorizontalAlignment(tempStr));
        }

        tempStr = element[StringTable.GetLabel(-535052224)];

        if (tempStr != null)
        {
            alignment.SetVerticalAlignment(StyleMapper.ParseVerticalAlignment(tempStr));
        }

        if (element[StringTable.GetLabel(-535051477)] != null)
        {
            alignment.SetRotation(element.GetIntAttribute(StringTable.GetLabel(-535051477)));
        }

        if (element[StringTable.GetLabel(-535713171)] != null)
        {
            alignment.SetWrapText(element.GetBoolAttribute(StringTable.GetLabel(-535713171)));
        }

        if (element[StringTable.GetLabel(-535076686)] != null)
        {
            alignment.SetIndent(element.GetIntAttribute(StringTable.GetLabel(-535076686)));
        }

        if (element[StringTable.GetLabel(-535814337)] != null)
        {
            alignment.SetShrinkToFit(element.GetBoolAttribute(StringTable.GetLabel(-535814337)));
        }

        TextDirection textDirection;
        // Text direction is set only when the attribute exists and TryParseTextDirection accepts
        // its integer. An unknown value is dropped without error.
        if (element[StringTable.GetLabel(-535051426)] != null && StyleMapper.TryParseTextDirection(element.GetIntAttribute(StringTable.GetLabel(-535051426)), out textDirection))
        {
            alignment.SetTextDirection(textDirection);
        }

        return alignment;
    }


    private static NullableBoolPair ReadProtectionFlags(XElementHandle element)
    {
        NullableBoolPair flags = new NullableBoolPair();

        // The two flags are set independently, and each is left unset when its attribute is
        // missing.
        if (element[StringTable.GetLabel(-535713267)] != null)
        {
            flags.SetEnabled(element.GetBoolAttribute(StringTable.GetLabel(-535713267)));
        }

        if (element[StringTable.GetLabel(-535713030)] != null)
        {
            flags.SetVisible(element.GetBoolAttribute(StringTable.GetLabel(-535713030)));
        }

        return flags;
    }


    private static void ReadCellStyles(XElementHandle element, IList<CellStyleRecord2> styles)
    {
        // A null list means there is nowhere to store style data, so the element is ignored.
        if (styles == null)
        {
            return;
        }

        foreach (XElementHandle child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535051455))
            {
                int index = child.GetIntAttribute(StringTable.GetLabel(-535051335));

                // Entries whose index falls outside the list are skipped: with three styles, index
                // 3 or -1 is ignored.
                if (index >= 0 && index < styles.Count)
                {
                    ReadCellStyle(child, styles[index], index);
                }
            }
        }
    }


    private static void ReadCellStyle(XElementHandle element, CellStyleRecord2 style, int index)
    {
        style.SetName(UnicodeEscaper.UnescapeUnicode(element[StringTable.GetLabel(-535606557)]));

        // The index stored on the style is the position used to find it in the list.
        style.SetIndex(index);

        if (element[StringTable.GetLabel(-535051407)] != null)
        {
            style.SetBuiltinId(element.GetIntAttribute(StringTable.GetLabel(-535051407)));
        }

        if (element[StringTable.GetLabel(-535051423)] != null)
        {
            int level = element.GetIntAttribute(StringTable.GetLabel(-535051423));

            // Only levels 0 to 7 are accepted. A value such as 8 or -1 leaves the outline level
            // unchanged.
            if (level >= 0 && level <= 7)
            {
                style.SetOutlineLevel(level);
            }
        }

        if (element[StringTable.GetLabel(-535713030)] != null)
        {
            style.SetHidden(element.GetBoolAttribute(StringTable.GetLabel(-535713030)));
        }

        bool tempBool;
        // The value is applied only when the attribute both exists and converts to bool. Any other
        // text is ignored.
        if (element[StringTable.GetLabel(-535051618)] != null && element.TryGetAttribute<bool>(StringTable.GetLabel(-535051618), out tempBool))
        {
            style.SetCustomBuiltin(tempBool);
        }
    }


    public static StyleOverrides ReadStylesheet(XElementHandle element, TextSettings2 fontNames)
    {
        // Each recognized child fills one part of the overrides, and a repeated child replaces the
        // earlier result.
        StyleOverrides overrides = new StyleOverrides();

        foreach (XElementHandle child in element.TakeNodes())
        {
            string localName = child.GetLocalName();

            if (localName == StringTable.GetLabel(-535712966))
            {
                overrides.SetBorder(ReadFont(child, StringTable.GetLabel(-535606557), fontNames));
            }
            else if (localName == StringTable.GetLabel(-535083537))
            {
                int builtinId;
                string formatCode;
                ReadNumberFormatAttributes(child, out builtinId, out formatCode);

                IntOrStringValue numberFormat = new IntOrStringValue();

                // Built-in formats are stored by id, and all others by their format code. An id
                // and code pair that CultureFormatter counts as built-in becomes a number value.
                if (!CultureFormatter.IsBuiltInFormat(builtinId, formatCode))
                {
                    numberFormat.SetTextValue(formatCode);
                }
                else
                {
                    numberFormat.SetNumberValue(builtinId);
                }

                overrides.SetFont(numberFormat);
            }
            else if (localName == StringTable.GetLabel(-535794300))
            {
                overrides.SetProtection(ReadFill(child));
            }
            else if (localName == StringTable.GetLabel(-535713014))
            {
                overrides.SetFill(ReadAlignment(child));
            }
            else if (localName == StringTable.GetLabel(-535369306))
            {
                overrides.SetAlignment(ReadBorders(child));
            }
            else if (localName == StringTable.GetLabel(-535082544))
            {
                overrides.SetNumberFormat(ReadProtectionFlags(child));
            }
        }

        return overrides;
    }


    private static int[] ReadIndexedColors(XElementHandle element, PropertyBag properties)
    {
        // The result stays null when no color-list child exists. If several exist, the last one
        // wins.
        int[] colors = null;

        foreach (XElementHandle child in element.TakeNodes())
        {
            string localName = child.GetLocalName();

            if (localName == StringTable.GetLabel(-535051646))
            {
                colors = ReadColorList(child);
            }
            else if (localName == StringTable.GetLabel(-535051594))
            {
                // Other recognized children keep their raw text in the bag, keyed by element name.
                CopyElementText(child, properties);
            }
        }

        return colors;
    }


    private static int[] ReadColorList(XElementHandle element)
    {
        // Colors keep their document order, and with no matching children the result is an empty
        // array, not null.
        List<int> colors = new List<int>();

        foreach (XElementHandle child in element.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535052484))
            {
                colors.Add(StyleMapper.ReadHexColor(child));
            }
        }

        return colors.ToArray();
    }


    private static void CopyElementText(XElementHandle element, PropertyBag properties)
    {
        // The element's local name is the key, so a second element with the same name overwrites
        // the first.
        properties[element.GetLocalName()] = element.TakeText();
    }

    #endregion
}
