/// <summary>
/// Reads font and PDF content data and writes formatted text out as XML. ElementTable reads a block
/// of 16-bit glyph offsets and loads a glyph for each nonzero one. CurveToOperator2 passes six
/// numeric operands to a content writer. RangeCharacterMap maps a contiguous range of glyph ids to
/// stored values. IndirectObjectCollection tracks membership through each object's Owner.
/// FormattedTextXml turns a formatted text's runs into XML elements whose style attributes come
/// from a chain of TextStyle objects, where each level stores only the values that differ from its
/// parent.
/// </summary>
internal sealed class ElementTable {
    private readonly Glyph[] elements;
    public ElementTable(ByteReader reader, ushort glyphCount, long glyfOffset) {
        // The whole offset array is read first, so the reader sits just past it before any glyph
        // is loaded.
        ushort[] offsets = new ushort[glyphCount];
        elements = new Glyph[(int)glyphCount];

        for (int i = 0; i < glyphCount; i++) {
            offsets[i] = reader.ReadOffset16();
        }

        // The stream position after the offsets is saved here and restored at the end, so the
        // caller keeps reading from just after the offset array wherever the glyph reads left the
        // stream.
        long streamStartPos = reader.GetStream().Position;

        for (int i = 0; i < glyphCount; i++) {
            // A zero offset leaves that slot null. For example, offsets {0, 12} with glyfOffset
            // 1000 give a null element 0 and element 1 read at absolute position 1012.
            if (offsets[i] != 0) {
                // GetElements returns the same array held in elements, so this fills the field
                // directly.
                GetElements()[i] = Glyph.Read(reader, glyfOffset + offsets[i]);
            }
        }

        reader.GetStream().Position = streamStartPos;
    }

    /// <summary>
    /// Returns the live array rather than a copy, so callers see and share any changes to it.
    /// </summary>
    public Glyph[] GetElements() {
        return elements;
    }
}

/// <summary>
/// Binds a fixed operator and compatibility level to a handler that forwards six numbers to
/// IPdfContentWriter.SetGlyphWidthAndBox.
/// </summary>
internal sealed class CurveToOperator2 : IDocumentSource2 {
    public CurveToOperator2() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator GetMetadata() {
        return PdfOperator.SetGlyphWidthBBox;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.Type3Fonts;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() {
        // Returns a constant that no other member of this class reads.
        return 269;
    }

    /// <summary>
    /// Operands 0 to 5 are each cast to PdfNumber and passed in that order, so any operand that is
    /// not a number makes the cast throw.
    /// </summary>
    public void Execute(PdfOperandList arguments, IPdfContentWriter canvasWriter) {
        canvasWriter.SetGlyphWidthAndBox(
            ((GemBox.Pdf.Objects.PdfNumber)arguments[0]).Value,
            ((GemBox.Pdf.Objects.PdfNumber)arguments[1]).Value,
            ((GemBox.Pdf.Objects.PdfNumber)arguments[2]).Value,
            ((GemBox.Pdf.Objects.PdfNumber)arguments[3]).Value,
            ((GemBox.Pdf.Objects.PdfNumber)arguments[4]).Value,
            ((GemBox.Pdf.Objects.PdfNumber)arguments[5]).Value);
    }

    public NamedReference GetObject(PdfOperandList arguments) {
        // Passes this operator, the operand list, the Number type and the count 6 to
        // OperatorDispatch.ValidateOperands, and returns its result.
        return OperatorDispatch.ValidateOperands(this, arguments, GemBox.Pdf.Objects.PdfBasicObjectType.Number, 6);
    }
}

/// <summary>
/// Holds one stored value per glyph id, starting at startGlyph and covering consecutive ids for the
/// length of the array.
/// </summary>
internal sealed class RangeCharacterMap : ImageSegment {
    private readonly ushort startGlyph;
    private readonly ushort[] glyphIndices;

    private RangeCharacterMap(ushort startGlyphIndex, ushort[] glyphIndexArray) {
        this.startGlyph = startGlyphIndex;
        this.glyphIndices = glyphIndexArray;
    }

    /// <summary>
    /// The layout is the start id, then a count, then that many 16-bit values, read in that order.
    /// </summary>
    public static RangeCharacterMap ReadFrom(ByteReader reader) {
        ushort startGlyphIndex = reader.ReadUInt16();
        ushort glyphCount = reader.ReadUInt16();
        ushort[] glyphIndexArray = reader.ReadUInt16Array((int)glyphCount);

        return new RangeCharacterMap(startGlyphIndex, glyphIndexArray);
    }

    public override int GetKind(ushort glyphId) {
        // The subtraction is done in int, so an id below the start gives a negative index instead
        // of wrapping. With start 10 and three entries: id 12 gives index 2 and returns entry 2,
        // while ids 9 and 13 give -1 and 3 and fall through to 0.
        int index = glyphId - this.startGlyph;
        if (index >= 0 && index < this.glyphIndices.Length) {
            return this.glyphIndices[index];
        }

        return 0;
    }
}

[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<GemBox.Pdf.Objects.PdfIndirectObject>))]
internal sealed class IndirectObjectCollection : System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfIndirectObject>, System.Collections.IEnumerable, System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal System.Collections.Generic.Queue<GemBox.Pdf.Objects.PdfBasicContainer> PendingContainers;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<GemBox.Pdf.Objects.PdfIndirectObject> items = new System.Collections.Generic.List<GemBox.Pdf.Objects.PdfIndirectObject>();

    internal IndirectObjectCollection() {
    }

    public int Count {
        get {
            return items.Count;
        }
    }

    /// <summary>
    /// Returns false for an item this collection already owns and adds an unowned item while
    /// claiming it. An item owned by some other collection throws InvalidOperationException.
    /// </summary>
    public bool TryAdd(GemBox.Pdf.Objects.PdfIndirectObject item) {
        if (item.Owner == this) {
            return false;
        }

        if (item.Owner == null) {
            item.Owner = this;
            items.Add(item);
            return true;
        }

        throw new System.InvalidOperationException();
    }

    public bool Contains(GemBox.Pdf.Objects.PdfIndirectObject item) {
        // Answers from Owner alone, without searching the list. The null-conditional makes a null
        // item return false.
        return item?.Owner == this;
    }

    /// <summary>
    /// Releases ownership of every member but leaves the list as it is. Clear calls this and then
    /// empties the list.
    /// </summary>
    public void Dispose() {
        foreach (GemBox.Pdf.Objects.PdfIndirectObject member in items) {
            member.Owner = null;
        }
    }

    /// <summary>
    /// Wraps the live list, so items added later show up through the returned view.
    /// </summary>
    internal System.Collections.ObjectModel.ReadOnlyCollection<GemBox.Pdf.Objects.PdfIndirectObject> AsReadOnlyList() {
        return items.AsReadOnly();
    }

    bool System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfIndirectObject>.IsReadOnly {
        get {
            return false;
        }
    }

    /// <summary>
    /// Through the interface, adding a duplicate is silently ignored, because TryAdd's false result
    /// is dropped.
    /// </summary>
    void System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfIndirectObject>.Add(GemBox.Pdf.Objects.PdfIndirectObject item) {
        TryAdd(item);
    }

    /// <summary>
    /// Ownership is cleared before the item leaves the list. A null item, or one owned elsewhere,
    /// returns false and changes nothing.
    /// </summary>
    bool System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfIndirectObject>.Remove(GemBox.Pdf.Objects.PdfIndirectObject item) {
        if (item == null) {
            return false;
        }

        if (item.Owner == this) {
            item.Owner = null;
            items.Remove(item);
            return true;
        }

        return false;
    }

    void System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfIndirectObject>.Clear() {
        Dispose();
        items.Clear();
    }

    void System.Collections.Generic.ICollection<GemBox.Pdf.Objects.PdfIndirectObject>.CopyTo(GemBox.Pdf.Objects.PdfIndirectObject[] array, int arrayIndex) {
        items.CopyTo(array, arrayIndex);
    }

    System.Collections.Generic.IEnumerator<GemBox.Pdf.Objects.PdfIndirectObject> System.Collections.Generic.IEnumerable<GemBox.Pdf.Objects.PdfIndirectObject>.GetEnumerator() {
        return items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return items.GetEnumerator();
    }
}

internal static class FormattedTextXml {
    /// <summary>
    /// The initial style is built from the value of GetLocale with Default as its parent. Its CSS
    /// goes to markupLang and onto the root element. Each run's style then has that initial style
    /// as its parent, so a run's attribute lists only what differs from the root.
    /// </summary>
    public static string ToXml(this GemBox.Pdf.Content.PdfFormattedText formattedText, out string markupLang) {
        TextRunList textSubs = formattedText.EnsureTextCharacters();
        int tokenIndex;

        FormattedTextXml.TextStyle initStyle = new FormattedTextXml.TextStyle();
        initStyle.Apply(textSubs.GetLocale());

        // This pooled builder is reused by every ToCss call in this method, because ToCss clears
        // it first. It is released only after the last ToCss call.
        System.Text.StringBuilder styleSb = StringBuilderPool.Acquire(16);
        markupLang = initStyle.ToCss(styleSb);

        FormattedTextXml.TextStyle lastStyle;
        bool isTextToken;
        string style;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb)) {
            writer.WriteProcessingInstruction(ResourceStrings.ResolveString(1898341720), ResourceStrings.ResolveString(1898147513));

            writer.WriteStartElement(string.Empty, ResourceStrings.ResolveString(1898147493), ResourceStrings.ResolveString(1898147544));

            writer.WriteAttributeString(ResourceStrings.ResolveString(1898322649), string.Empty, (string)null, ResourceStrings.ResolveString(1898147544));
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898322649), ResourceStrings.ResolveString(1898147579), (string)null, ResourceStrings.ResolveString(1898147565));

            writer.WriteAttributeString(ResourceStrings.ResolveString(1898147587), ResourceStrings.ResolveString(1898147565), ResourceStrings.ResolveString(1898147628) + GemBox.Pdf.ComponentInfo.Version);
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898147678), ResourceStrings.ResolveString(1898147565), ResourceStrings.ResolveString(1898147665));

            writer.WriteAttributeString(ResourceStrings.ResolveString(1898322545), markupLang);

            writer.WriteStartElement(string.Empty, ResourceStrings.ResolveString(1898417561), ResourceStrings.ResolveString(1898147544));
            // The direction attribute gets one value when the locale's flow direction equals its
            // default, and the other value otherwise.
            writer.WriteAttributeString(ResourceStrings.ResolveString(1898346280), textSubs.GetLocale().GetFlowDirection() == default ? ResourceStrings.ResolveString(1898147711) : ResourceStrings.ResolveString(1898147653));

            // Parenting on initStyle makes each run's ToCss output a diff against the root
            // element's style.
            lastStyle = new FormattedTextXml.TextStyle(initStyle);

            // The final run is never visited. For example, 3 runs visit indices 0 and 1, and
            // exactly 2 runs (one visited) sets isOnlySubAndText.
            int textSubCount = textSubs.GetRunCount() - 1;
            bool isOnlySubAndText = textSubCount == 1;

            for (tokenIndex = 0; tokenIndex < textSubCount; tokenIndex++) {
                var textSub = textSubs[tokenIndex];
                var nextType = textSub.GetRunKind();
                // Only character runs and end-of-line runs produce output. Other kinds are skipped
                // without touching lastStyle.
                if (nextType == RunKind.Characters || nextType == RunKind.EndOfLine) {
                    isTextToken = textSub.GetRunKind() == RunKind.Characters;

                    lastStyle.Apply(textSub.GetFormat());
                    style = lastStyle.ToCss(styleSb);

                    // A lone character run with no style overrides is written as bare text inside
                    // the container, with no wrapper element.
                    if (isOnlySubAndText && isTextToken && style.Length == 0) {
                        writer.WriteString(textSub.ToString());
                    }
                    else {
                        // Character runs and end-of-line runs get different element names.
                        // End-of-line elements are left empty.
                        writer.WriteStartElement(string.Empty, isTextToken ? ResourceStrings.ResolveString(1898147697) : ResourceStrings.ResolveString(1898305171), ResourceStrings.ResolveString(1898147544));

                        if (style.Length > 0)
                            writer.WriteAttributeString(ResourceStrings.ResolveString(1898322545), style);

                        if (isTextToken)
                            writer.WriteString(textSub.ToString());

                        writer.WriteEndElement();
                    }

                    // Clearing every override makes the next run compare against initStyle alone,
                    // not against the run before it.
                    lastStyle.Reset();
                }
            }

            // Closes the inner container and then the root, in reverse order of opening.
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        StringBuilderPool.Release(styleSb);

        return sb.ToString();
    }

    /// <summary>
    /// A null value adds nothing, so unset properties disappear from the output. Otherwise it
    /// appends name:value; so that, for example, name a with value 1 gives a:1;.
    /// </summary>
    private static System.Text.StringBuilder AppendProperty(this System.Text.StringBuilder sb, string name, string value) {
        if (value != null) {
            sb.Append(name).Append(':').Append(value).Append(';');
        }

        return sb;
    }

    /// <summary>
    /// A null field means the value is inherited. Each getter walks up parent links until a value
    /// is found, ending at Default, which has every field set. Each setter stores a value only when
    /// it differs from the inherited one.
    /// </summary>
    private sealed class TextStyle {
        internal static readonly FormattedTextXml.TextStyle Default;
        private readonly FormattedTextXml.TextStyle parent;
        private System.Nullable<TextAlign> alignment;
        private System.Nullable<double> indent;
        private System.Nullable<double> lineHeight;
        private System.Nullable<FontStyle2> fontStyle;
        private System.Nullable<FontWeightValue> fontWeight;
        private string fontFamily;
        private System.Nullable<int> color;
        private string textDecoration;
        private System.Nullable<FontStretchValue> fontStretch;

        private TextStyle() {
        }

        /// <summary>
        /// A null parent is replaced by Default, so every chain built through this constructor ends
        /// at a fully populated style.
        /// </summary>
        internal TextStyle(FormattedTextXml.TextStyle parent = null) {
            this.parent = parent == null ? Default : parent;
        }

        /// <summary>
        /// Default's line height is NaN. Because NaN never equals anything, a style whose chain
        /// reaches Default stores any line height passed to SetLineHeight, even NaN.
        /// </summary>
        static TextStyle() {
            Default = new FormattedTextXml.TextStyle {
                alignment = TextAlign.Left,
                indent = 0.0,
                lineHeight = double.NaN,
                fontStyle = GemBox.Drawing.FontStyles.Normal,
                fontWeight = GemBox.Drawing.FontWeights.Normal,
                fontFamily = string.Empty,
                color = PresetColors.Black.ToArgb() & 0xffffff,
                textDecoration = string.Empty,
                fontStretch = GemBox.Drawing.FontStretches.Normal
            };
        }

        /// <summary>
        /// Alignment is taken only from the paragraph format. Everything else comes from its run
        /// info.
        /// </summary>
        public void Apply(ParagraphFormat paragraphStyle) {
            SetAlignment(paragraphStyle.GetAlignment());
            Apply(paragraphStyle.GetRunInfo());
        }

        /// <summary>
        /// The font size goes into lineHeight, and style, weight and stretch come from the font
        /// key. The family name comes from PdfFontFamily.Name when possible and from ToString
        /// otherwise.
        /// </summary>
        public void Apply(RunFormat characterStyle) {
            SetLineHeight(characterStyle.GetSize());
            var font = characterStyle.GetFont();
            FontKey2 fontKey = font.GetFontKey();
            SetFontStyle(fontKey.GetStyle());
            SetFontWeight(fontKey.GetWeight());
            var fontAppliance = characterStyle.GetEffect();

            var fontFamily = font.GetFontFamily() as GemBox.Pdf.Content.PdfFontFamily;
            SetFontFamily(fontFamily != null ? fontFamily.Name : font.GetFontFamily().ToString());

            // The mask drops the alpha byte, so 0xFF112233 becomes 0x112233.
            SetColor(characterStyle.GetColor().ToArgb() & 0xffffff);

            var decoration = string.Empty;
            // The double kinds get one base token and, when overlined, an extra token appended to
            // it. Every other kind picks one of two tokens depending on whether it is overlined.
            if (characterStyle.GetDecoration() is { } deco) {
                var type = deco.GetKind();
                if (type == DecorationKind.Double || type == DecorationKind.WavyDouble) {
                    decoration = ResourceStrings.ResolveString(1898146157);

                    if (deco.IsOverline()) {
                        decoration += ResourceStrings.ResolveString(1898146146);
                    }
                } else {
                    decoration = deco.IsOverline() ? ResourceStrings.ResolveString(1898146182) : ResourceStrings.ResolveString(1898146198);
                }
            }

            // A non-null effect adds another token, preceded by a separator only when decoration
            // already has text.
            if (fontAppliance != null) {
                decoration += (decoration.Length > 0 ? ResourceStrings.ResolveString(1898437289) : string.Empty) + ResourceStrings.ResolveString(1898146233);
            }

            // An empty decoration equals Default's empty string, so it is stored only when some
            // nearer parent has a different value.
            SetTextDecoration(decoration);
            SetFontStretch(fontKey.GetStretch());
        }

        public void Reset() {
            this.alignment = null;
            this.indent = null;
            this.lineHeight = null;
            this.fontStyle = null;
            this.fontWeight = null;
            this.fontFamily = null;
            this.color = null;
            this.textDecoration = null;
            this.fontStretch = null;
        }

        public TextAlign GetAlignment() {
            return this.alignment ?? this.parent.GetAlignment();
        }
        /// <summary>
        /// A value equal to the inherited one is stored as null, so ToCss leaves it out. With an
        /// inherited Left, setting Left stores null and setting Right stores Right.
        /// </summary>
        public void SetAlignment(TextAlign value) {
            this.alignment = value != this.GetAlignment() ? value : default(System.Nullable<TextAlign>);
        }
        public double GetIndent() {
            return this.indent ?? this.parent.GetIndent();
        }
        public void SetIndent(double value) {
            this.indent = value != this.GetIndent() ? value : default(System.Nullable<double>);
        }
        public double GetLineHeight() {
            return this.lineHeight ?? this.parent.GetLineHeight();
        }
        public void SetLineHeight(double value) {
            this.lineHeight = value != this.GetLineHeight() ? value : default(System.Nullable<double>);
        }
        public FontStyle2 GetFontStyle() {
            return this.fontStyle ?? this.parent.GetFontStyle();
        }
        public void SetFontStyle(FontStyle2 value) {
            this.fontStyle = value != this.GetFontStyle() ? value : default(System.Nullable<FontStyle2>);
        }
        public FontWeightValue GetFontWeight() {
            return this.fontWeight ?? this.parent.GetFontWeight();
        }
        public void SetFontWeight(FontWeightValue value) {
            this.fontWeight = value != this.GetFontWeight() ? value : default(System.Nullable<FontWeightValue>);
        }
        public string GetFontFamily() {
            return this.fontFamily ?? this.parent.GetFontFamily();
        }
        public void SetFontFamily(string value) {
            // String != compares contents, so an equal family name from a different instance is
            // still treated as inherited.
            this.fontFamily = value != this.GetFontFamily() ? value : null;
        }
        public int GetColor() {
            return this.color ?? this.parent.GetColor();
        }
        public void SetColor(int value) {
            this.color = value != this.GetColor() ? value : default(System.Nullable<int>);
        }
        public string GetTextDecoration() {
            return this.textDecoration ?? this.parent.GetTextDecoration();
        }
        public void SetTextDecoration(string value) {
            this.textDecoration = value != this.GetTextDecoration() ? value : null;
        }
        public FontStretchValue GetFontStretch() {
            return this.fontStretch ?? this.parent.GetFontStretch();
        }
        public void SetFontStretch(FontStretchValue value) {
            this.fontStretch = value != this.GetFontStretch() ? value : default(System.Nullable<FontStretchValue>);
        }

        /// <summary>
        /// A null alignment stays null so AppendProperty skips it. Any value not listed falls back
        /// to the same string as Left.
        /// </summary>
        private static string FormatAlignment(System.Nullable<TextAlign> alignment) {
            string alignStr;
            alignStr = alignment switch {
                null => null,
                TextAlign.Left => ResourceStrings.ResolveString(1898146212),
                TextAlign.Right => ResourceStrings.ResolveString(1898146271),
                TextAlign.Center => ResourceStrings.ResolveString(1898146259),
                TextAlign.Justify => ResourceStrings.ResolveString(1898146240),
                _ => ResourceStrings.ResolveString(1898146212)
            };
            return alignStr;
        }

        private static string FormatFontStyle(System.Nullable<FontStyle2> fontStyle) {
            if (fontStyle == null) {
                return null;
            }

            string fontStyleStr;
            // Italic and Oblique share one string. Normal and every other style share another.
            if (fontStyle == GemBox.Drawing.FontStyles.Normal) {
                fontStyleStr = ResourceStrings.ResolveString(1898146294);
            }
            else if (fontStyle == GemBox.Drawing.FontStyles.Italic || fontStyle == GemBox.Drawing.FontStyles.Oblique) {
                fontStyleStr = ResourceStrings.ResolveString(1898187319);
            }
            else {
                fontStyleStr = ResourceStrings.ResolveString(1898146294);
            }

            return fontStyleStr;
        }

        private static string FormatFontWeight(System.Nullable<FontWeightValue> fontWeight) {
            if (fontWeight == null) {
                return null;
            }

            string fontWeightStr;
            if (fontWeight == GemBox.Drawing.FontWeights.Normal) {
                fontWeightStr = ResourceStrings.ResolveString(1898146294);
            }
            else {
                // Bold has its own named string. Any other non-normal weight is written as its
                // number in invariant culture.
                fontWeightStr = fontWeight == GemBox.Drawing.FontWeights.Bold ? ResourceStrings.ResolveString(1898187113) : fontWeight.Value.ToNumber().ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
            }

            return fontWeightStr;
        }

        private static string FormatFontStretch(System.Nullable<FontStretchValue> stretch) {
            if (stretch == null) {
                return null;
            }

            string stretchStr;
            // Stretch numbers 1 to 9 each have their own string. Number 5 and any value outside 1
            // to 9 use the same resource id as the normal style and weight.
            stretchStr = stretch.Value.ToNumber() switch { 1 => ResourceStrings.ResolveString(1898146283),
                2          => ResourceStrings.ResolveString(1898147345),
                3          => ResourceStrings.ResolveString(1898186830),
                4          => ResourceStrings.ResolveString(1898147391),
                5          => ResourceStrings.ResolveString(1898146294),
                6          => ResourceStrings.ResolveString(1898147364),
                7          => ResourceStrings.ResolveString(1898186865),
                8          => ResourceStrings.ResolveString(1898147408),
                9          => ResourceStrings.ResolveString(1898147453),
                _          => ResourceStrings.ResolveString(1898146294)
            };

            return stretchStr;
        }

        private static string FormatColor(System.Nullable<int> color) {
            // The color gets a prefix and is formatted with a format string in invariant culture.
            // Null stays null so the property is skipped.
            return color == null ? null : ResourceStrings.ResolveString(1898374950) + color.Value.ToString(ResourceStrings.ResolveString(1898147434), System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        private static string FormatPoints(System.Nullable<double> num) {
            // Invariant culture keeps the decimal separator the same everywhere. A unit suffix is
            // appended, and NaN formats as NaN.
            return num == null ? null : num.Value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + ResourceStrings.ResolveString(1898346050);
        }

        public string ToCss(System.Text.StringBuilder sb) {
            // Clears the shared builder so output from an earlier call does not leak in.
            sb.Length = 0;
            sb.AppendProperty(ResourceStrings.ResolveString(1898147427), FormatAlignment(this.alignment))
              .AppendProperty(ResourceStrings.ResolveString(1898147468), FormatPoints(this.indent));

            // When all four of style, weight, line height and family are overridden, they are
            // written as one shorthand property with the values separated by spaces. Otherwise
            // each one is written separately and null ones are skipped.
            if (this.fontStyle.HasValue && this.fontWeight.HasValue && this.lineHeight.HasValue && this.fontFamily != null) {
                sb.Append(ResourceStrings.ResolveString(1898323578)).Append(':')
                  .Append(FormatFontStyle(this.fontStyle)).Append(' ')
                  .Append(FormatFontWeight(this.fontWeight)).Append(' ')
                  .Append(FormatPoints(this.lineHeight)).Append(' ')
                  .Append(this.fontFamily).Append(';');
            }
            else {
                sb.AppendProperty(ResourceStrings.ResolveString(1898333088), FormatFontStyle(this.fontStyle))
                  .AppendProperty(ResourceStrings.ResolveString(1898333137), FormatFontWeight(this.fontWeight))
                  .AppendProperty(ResourceStrings.ResolveString(1898323460), FormatPoints(this.lineHeight))
                  .AppendProperty(ResourceStrings.ResolveString(1898333116), this.fontFamily);
            }

            sb.AppendProperty(ResourceStrings.ResolveString(1898322937), FormatColor(this.color))
              .AppendProperty(ResourceStrings.ResolveString(1898323508), this.textDecoration)
              .AppendProperty(ResourceStrings.ResolveString(1898323490), FormatFontStretch(this.fontStretch));

            // Removes the trailing semicolon of the last property. When nothing was written the
            // result is empty, which ToXml uses to leave out the style attribute.
            if (sb.Length > 0) {
                --sb.Length;
            }

            return sb.ToString();
        }
    }
}
