/*
 * Reads a style element into pools of alignments, fonts, borders, fills, protections, number
 * formats, cell formats and style records, then hands the pools with the cell style collection to
 * a new StyleSheetBuilder. Build creates a fresh instance per call. Load resets every pool and
 * passes each matching child element to ReadFormat. ReadFormat parses the sub-elements, gives each
 * parsed part to its pool's bsjd, and stores the result plus a flag on a PageSetupOptions. That
 * format and then an AxisOptions style record are pooled the same way.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class StyleSheetBuilder3
{
    /// <summary>
    /// Not read here; it is passed through unchanged to the StyleSheetBuilder created at the end of
    /// Load.
    /// </summary>
    private readonly CellStyleCollection cellStyles;
    private StyleSheetBuilder styles;
    /// <summary>
    /// Number formats keyed by id. Built-in formats use their parsed id, and custom codes get Count
    /// + 164 at the moment they are read.
    /// </summary>
    private Dictionary<int, IntOrStringValue> numberFormats;
    private ColorPalette<CellAlignment> alignments;
    private ColorPalette<CharacterFormat> fonts;
    private ColorPalette<CellBorders2> borders;
    private ColorPalette<ProtectionFormat> fills;
    private ColorPalette<NullableBoolPair> protections;
    private ColorPalette<PageSetupOptions> cellFormats;
    private ColorPalette<AxisOptions> styleRecords;
    
    private StyleSheetBuilder3(CellStyleCollection cellStyles) {
        this.cellStyles = cellStyles;
    }
    
    public StyleSheetBuilder GetStyles() {
        return this.styles;
    }
    
    private void SetStyles(StyleSheetBuilder value) {
        this.styles = value;
    }
    
    /// <summary>
    /// A new builder per call means the pools never carry state from one element to the next.
    /// </summary>
    public static StyleSheetBuilder Build(XElementHandle element, CellStyleCollection cellStyles) {
        var builder = new StyleSheetBuilder3(cellStyles);
        builder.Load(element);
        return builder.GetStyles();
    }
    
    /// <summary>
    /// Each check seeds one entry only when its list is empty, so repeated calls from ReadFormat
    /// add nothing after the first. Alignments and protections are not checked because Load already
    /// starts them with one default entry.
    /// </summary>
    private void EnsureDefaults()
    {
        if (this.borders.Count == 0)
        {
            var borderList = this.borders;
            var emptyBorders = new CellBorders2();
            emptyBorders.SetLeft(default(CellBorder2));
            emptyBorders.SetRight(default(CellBorder2));
            emptyBorders.SetTop(default(CellBorder2));
            emptyBorders.SetBottom(default(CellBorder2));
            emptyBorders.SetDiagonal(default(CellBorder2));
            borderList.Add(emptyBorders);
        }
        
        if (this.fills.Count == 0)
        {
            var fillList = this.fills;
            var fill = new ProtectionFormat();
            var target = fill;
            var pattern = new PatternFill();
            pattern.SetPatternStyle(FillPatternStyle.None);
            target.bmlh(pattern);
            fillList.Add(fill);
        }
        
        if (this.fonts.Count == 0)
        {
            var fontList = this.fonts;
            var font = new CharacterFormat();
            // The default font uses a label for its name, size 11 and a theme color built from 1
            // and 0.
            font.SetFontName(StringTable.GetLabel(-535806369));
            font.SetFontSize(11d);
            font.SetColor(new ThresholdKey(ColorKind.Theme, 1, 0));
            fontList.Add(font);
        }
        
        if (this.numberFormats.Count == 0)
        {
            var formatMap = this.numberFormats;
            // The default number format sits at id 0 and has both a numeric value of 0 and a label
            // as text.
            var id = 0;
            var format = new IntOrStringValue();
            format.SetNumberValue(0);
            format.SetTextValue(StringTable.GetLabel(-535163599));
            formatMap.Add(id, format);
        }
    }

    
    private void Load(XElementHandle element)
    {
        // Every pool is rebuilt here, so the state the final StyleSheetBuilder receives comes only
        // from this element.
        this.numberFormats = new Dictionary<int, IntOrStringValue>();
        this.alignments = new ColorPalette<CellAlignment> { new CellAlignment() };
        this.fonts = new ColorPalette<CharacterFormat>();
        this.borders = new ColorPalette<CellBorders2>();
        this.fills = new ColorPalette<ProtectionFormat>();
        this.protections = new ColorPalette<NullableBoolPair> { new NullableBoolPair() };
        this.cellFormats = new ColorPalette<PageSetupOptions>();
        this.styleRecords = new ColorPalette<AxisOptions>();
        
        // The enumerator is disposed when Load returns. Children with any other local name are
        // ignored.
        using var children = element.TakeNodes().blqj();
        while (children.MoveNext())
        {
            var child = children.Current;
            if (child.GetLocalName() == StringTable.GetLabel(-535400622))
            {
                this.ReadFormat(child);
            }
        }
        
        // Built only after every child has been read, and it receives the same pool instances that
        // ReadFormat filled.
        this.SetStyles(new StyleSheetBuilder(this.numberFormats, this.alignments, this.fonts, this.borders, this.fills, this.protections, this.cellFormats, this.styleRecords, this.cellStyles));
    }

    
    private void ReadFormat(XElementHandle element)
    {
        var name = element[StringTable.GetLabel(-535692425)];
        // One label value is normalized to a second label. Any name other than that second label
        // triggers EnsureDefaults before this format's parts are pooled.
        name = name == StringTable.GetLabel(-535682262) ? StringTable.GetLabel(-535755756) : name;
        if (name != StringTable.GetLabel(-535755756))
        {
            this.EnsureDefaults();
        }
        
        var created = new AxisOptions();
        created.SetLabel(name);
        var style = created;
        // Each recognized child sets one value on format plus a matching flag. A repeated child
        // kind overwrites the earlier one, and unrecognized children are skipped.
        var format = new PageSetupOptions();
        
        using var children = element.TakeNodes().blqj();
        while (children.MoveNext())
        {
            var child = children.Current;
            var localName = child.GetLocalName();
            if (localName == StringTable.GetLabel(-535512561))
            {
                format.SetBottomMargin(this.alignments.bsjd(ReadAlignment(child)));
                format.SetPrintHeadings(true);
            }
            else if (localName == StringTable.GetLabel(-535163616))
            {
                format.SetRightMargin(this.borders.bsjd(ReadBorders(child)));
                format.SetBlackAndWhite(true);
            }
            else if (localName == StringTable.GetLabel(-535593355))
            {
                format.SetLeftMargin(this.fonts.bsjd(ReadFont(child)));
                format.SetFitToPage(true);
            }
            else if (localName == StringTable.GetLabel(-535163554))
            {
                format.SetHeaderMargin(this.fills.bsjd(ReadFill(child)));
                format.SetDraft(true);
            }
            else if (localName == StringTable.GetLabel(-535163571))
            {
                var numberFormat = ReadNumberFormat(child);
                // An empty or missing code yields null, and the child is skipped. The number
                // format value and its flag then stay unset.
                if (numberFormat == null)
                {
                    continue;
                }
                
                // Example: with the default at id 0 and one other entry present, a custom code
                // gets id 2 + 164 = 166. The assignment below overwrites any entry already at that
                // id.
                var id = numberFormat.GetNumberValue() is var value && value.HasValue ? value.Value : this.numberFormats.Count + 164;
                this.numberFormats[id] = numberFormat;
                format.SetTopMargin(id);
                format.SetShowGridLines(true);
            }
            else if (localName == StringTable.GetLabel(-535163536))
            {
                format.SetFooterMargin(this.protections.bsjd(ReadProtection(child)));
                format.SetCenterHorizontally(true);
            }
        }
        
        // The format is pooled first, so the style already holds that result when the style itself
        // is passed to styleRecords.bsjd; the style's own result is then stored on it.
        style.SetCopies(this.cellFormats.bsjd(format));
        style.SetMinValue(this.styleRecords.bsjd(style));
    }

    
    /// <summary>
    /// A missing attribute reads as false for the first flag and as true for the second.
    /// </summary>
    private static NullableBoolPair ReadProtection(XElementHandle element) {
        var protection = new NullableBoolPair();
        protection.SetVisible(element.davu(StringTable.GetLabel(-535163551), false));
        protection.SetEnabled(element.davu(StringTable.GetLabel(-535163757), true));
        return protection;
    }
    
    private static IntOrStringValue ReadNumberFormat(XElementHandle element)
    {
        var code = element[StringTable.GetLabel(-535462166)];
        if (string.IsNullOrEmpty(code))
        {
            return null;
        }
        
        // A code that ParseBuiltinFormatId recognizes is kept only as a numeric id. Any other code
        // is kept as text after StripFormulaPrefix.
        if (StyleValueParser.ParseBuiltinFormatId(code) is var builtinId && builtinId.HasValue)
        {
            var builtin = new IntOrStringValue();
            builtin.SetNumberValue(builtinId);
            return builtin;
        }
        else
        {
            var text = StyleValueParser.StripFormulaPrefix(code);
            var custom = new IntOrStringValue();
            custom.SetTextValue(text);
            return custom;
        }
    }
    
    private static ProtectionFormat ReadFill(XElementHandle element)
    {
        var pattern = StyleValueParser.ParseFillPattern(element[StringTable.GetLabel(-535387868)]);
        var firstColor = StyleValueParser.ParseColor(element[StringTable.GetLabel(-535361784)]);
        var secondColor = StyleValueParser.ParseColor(element[StringTable.GetLabel(-535163773)]);
        var fill = new ProtectionFormat();
        var target = fill;
        var patternFill = new PatternFill();
        patternFill.SetPatternStyle(pattern);
        // A solid fill takes the first color as foreground and the second as background. Every
        // other pattern swaps them, so colors A and B give foreground B and background A.
        patternFill.SetForegroundColor(pattern == FillPatternStyle.Solid ? firstColor : secondColor);
        patternFill.SetBackgroundColor(pattern == FillPatternStyle.Solid ? secondColor : firstColor);
        target.bmlh(patternFill);
        return fill;
    }

    
    private static CharacterFormat ReadFont(XElementHandle element) {
        var font = new CharacterFormat();
        font.SetBold(element.davu(StringTable.GetLabel(-535595268), false));
        font.SetItalic(element.davu(StringTable.GetLabel(-535755775), false));
        font.SetStrikethrough(element.davu(StringTable.GetLabel(-535163722), false));
        font.SetColor(StyleValueParser.ParseColor(element[StringTable.GetLabel(-535361784)]));
        font.SetFontName(element[StringTable.GetLabel(-535601395)]);
        // Size comes from davx with 10 as the second argument, which differs from the 11 used by
        // the default font.
        font.SetFontSize(element.davx(StringTable.GetLabel(-535362227), 10d));
        font.SetUnderline(StyleValueParser.ParseUnderlineStyleKeyword(element[StringTable.GetLabel(-535376534)]));
        font.SetScriptPosition(StyleValueParser.ParseScriptPosition(element[StringTable.GetLabel(-535163686)]));
        // Font family is set only when the attribute reads as an int; otherwise the
        // CharacterFormat keeps its own value.
        if (element.TryGetAttribute<int>(StringTable.GetLabel(-535439979), out var family)) {
           font.SetFontFamily(family);
        }
        return font;
    }
    
    private static CellBorders2 ReadBorders(XElementHandle element)
    {
        var borders = new CellBorders2();
        // Only children with one local name are read, and each sets a single side. Sides that are
        // not mentioned keep their CellBorders2 value.
        using var children = element.TakeNodes().blqj();
        while (children.MoveNext())
        {
            var child = children.Current;
            if (child.GetLocalName() == StringTable.GetLabel(-535458154))
            {
                ReadBorderSide(child, borders);
            }
        }
        
        return borders;
    }
    
    private static void ReadBorderSide(XElementHandle element, CellBorders2 borders)
    {
        var side = element[StringTable.GetLabel(-535580939)];
        var lineStyle = StyleValueParser.ParseBorderStyle(element[StringTable.GetLabel(-535525840)], element.davv(StringTable.GetLabel(-535601873), -1));
        var color = StyleValueParser.ParseColor(element[StringTable.GetLabel(-535361784)]);
        // When ParseColor returns null, the border uses the same theme color as the default font.
        var border = new CellBorder2(lineStyle, color ?? new ThresholdKey(ColorKind.Theme, 1, 0));
        if (side == StringTable.GetLabel(-535546534))
        {
            borders.SetLeft(border);
        }
        else if (side == StringTable.GetLabel(-535546498))
        {
            borders.SetTop(border);
        }
        else if (side == StringTable.GetLabel(-535546558))
        {
            borders.SetRight(border);
        }
        else if (side == StringTable.GetLabel(-535546539))
        {
            borders.SetBottom(border);
        }
        else if (side == StringTable.GetLabel(-535163698))
        {
            // Both diagonal kinds write the same Diagonal slot. If both appear, the later border
            // wins and both direction flags stay set. A side value matching no label is ignored.
            borders.SetDiagonal(border);
            borders.SetDiagonalDownSet(true);
        }
        else if (side == StringTable.GetLabel(-535163663))
        {
            borders.SetDiagonal(border);
            borders.SetDiagonalUpSet(true);
        }
    }
  
    private static CellAlignment ReadAlignment(XElementHandle element) {
        var alignment = new CellAlignment();
        // These three are set on every call from whatever the parsers return for the attribute,
        // present or not. The attributes below are applied only when they read successfully.
        alignment.SetVerticalAlignment(StyleValueParser.ParseVerticalAlignment(element[StringTable.GetLabel(-535163675)]));
        alignment.SetHorizontalAlignment(StyleValueParser.ParseHorizontalAlignment(element[StringTable.GetLabel(-535163884)]));
        alignment.SetTextDirection(StyleValueParser.ParseTextDirection(element[StringTable.GetLabel(-535163899)]));
        if (element.TryGetAttribute<int>(StringTable.GetLabel(-535512494), out var indent))
        {
            alignment.SetIndent(indent);
        }
        
        if (element.TryGetAttribute<int>(StringTable.GetLabel(-535543976), out var rotation))
        {
            // Negative rotations are mapped to 90 minus the angle. Example: -45 becomes 135. Values
            // that are 0 or higher are passed on unchanged.
            if (rotation < 0)
            {
                rotation = 90 - rotation;
            }
            
            alignment.SetRotation(rotation);
        }
        
        if (element.TryGetAttribute<bool>(StringTable.GetLabel(-535163864), out var shrinkToFit))
        {
            alignment.SetShrinkToFit(shrinkToFit);
        }
        
        if (element.TryGetAttribute<bool>(StringTable.GetLabel(-535512995), out var stacked))
        {
            alignment.SetStacked(stacked);
        }
        
        if (element.TryGetAttribute<bool>(StringTable.GetLabel(-535163814), out var wrapText))
        {
            alignment.SetWrapText(wrapText);
        }
        
        return alignment;
    }
}
