/*
 * Serialises a text layout to a rich-text XML string. The formatting of the paragraph from
 * runs.brbc() becomes a property string, returned through the out parameter and placed on the
 * root. Each character or end-of-line run becomes a child element carrying only the properties
 * that differ from that paragraph. InheritedFormat does the comparison: each instance stores a
 * value only where it differs from its parent's effective value, with a static Default at the root
 * of every chain, and ToMarkup turns the stored overrides into a semicolon-separated name:value
 * list. One pooled StringBuilder is reused for every markup string.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using GemBox.Drawing;

internal static class RichTextXml
{
    public static string ToXml(
        this TextLayout layout,
        out string paragraphPropertiesString)
    {
        var runs = layout.GetRuns();
        // Its parent defaults to InheritedFormat.Default, so the paragraph string lists only
        // values that differ from the defaults; spacing is always among them because the NaN
        // default never compares equal.
        RichTextXml.InheritedFormat paragraphFormat = new RichTextXml.InheritedFormat(null);
        paragraphFormat.Apply(runs.brbc());
        StringBuilder stringBuilder = StringBuilderPool.awai(16 /* 0x10 */);
        // ToMarkup returns a copy via ToString, so clearing and reusing the pooled builder for
        // each run leaves this string intact.
        paragraphPropertiesString = paragraphFormat.ToMarkup(stringBuilder);
        StringBuilder sb = new StringBuilder();
        using (XmlWriter xmlWriter = XmlWriter.Create(sb))
        {
            xmlWriter.WriteProcessingInstruction(StringTable.bvwc(-1060852622), StringTable.bvwc(-1061103808));
            xmlWriter.WriteStartElement(string.Empty, StringTable.bvwc(-1060871010), StringTable.bvwc(-1061115732));
            xmlWriter.WriteAttributeString(StringTable.bvwc(-1060669574), string.Empty, (string) null, StringTable.bvwc(-1061115732));
            xmlWriter.WriteAttributeString(StringTable.bvwc(-1060669574), StringTable.bvwc(-1061115761), (string) null, StringTable.bvwc(-1061115775));
            xmlWriter.WriteAttributeString(StringTable.bvwc(-1061115657), StringTable.bvwc(-1061115775), StringTable.bvwc(-1061115712) + Messages2.GetSubtitle());
            xmlWriter.WriteAttributeString(StringTable.bvwc(-1061115694), StringTable.bvwc(-1061115775), StringTable.bvwc(-1061115867));
            // Uses the same attribute name as the per-run property attribute and holds the
            // paragraph's differences from the defaults.
            xmlWriter.WriteAttributeString(StringTable.bvwc(-1060866757), paragraphPropertiesString);
            xmlWriter.WriteStartElement(string.Empty, StringTable.bvwc(-1060729618), StringTable.bvwc(-1061115732));
            // The value depends only on whether the paragraph's bidf() is 0.
            xmlWriter.WriteAttributeString(StringTable.bvwc(-1060856719), runs.brbc().bidf() == 0 ? StringTable.bvwc(-1060913978) : StringTable.bvwc(-1060871599));
            // Child of the paragraph format, so each run's markup lists only what differs from the
            // paragraph, not from the defaults.
            RichTextXml.InheritedFormat parent = new RichTextXml.InheritedFormat(paragraphFormat);
            // The loop stops one short of brbd(), so the last run is never written. Example:
            // brbd() = 3 writes runs 0 and 1; brbd() = 2 writes only run 0 and sets isSingle.
            int index = runs.brbd() - 1;
            bool isSingle = index == 1;
            for (int i = 0; i < index; ++i)
            {
                var run = runs[i];
                var type = run.bxlz();
                // Runs of any other kind produce no output.
                if (type == TextRunKind.Characters || type == TextRunKind.EndOfLine)
                {
                    bool isCharacters = run.bxlz() == TextRunKind.Characters;
                    parent.Apply(run.bxma());
                    var stringProps = parent.ToMarkup(stringBuilder);

                    // When exactly one run is written, it holds characters and it matches the
                    // paragraph format, its text goes straight into the inner element with no
                    // wrapper.
                    if (isSingle && isCharacters && stringProps.Length == 0)
                    {
                        xmlWriter.WriteString(run.ToString());
                    }
                    else
                    {
                        // An end-of-line run becomes an empty element with no text, carrying only
                        // the optional property attribute.
                        xmlWriter.WriteStartElement(string.Empty, isCharacters ? StringTable.bvwc(-1060927467) : StringTable.bvwc(-1060856373), StringTable.bvwc(-1061115732));
                        if (stringProps.Length > 0)
                            xmlWriter.WriteAttributeString(StringTable.bvwc(-1060866757), stringProps);
                        if (isCharacters)
                            xmlWriter.WriteString(run.ToString());
                        xmlWriter.WriteEndElement();
                    }

                    // Clears every override so the next run is compared against the paragraph
                    // format again, not against this run.
                    parent.Reset();
                }
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        // Returns the builder to the pool only after every markup string has been copied out.
        StringBuilderPool.awaj(stringBuilder);
        return sb.ToString();
    }

    private static void WriteRunText(
        XmlWriter writer,
        iyv run,
        bool isCharacters,
        ResourceDictionary2 runs,
        ref int index)
    {
        if (isCharacters)
            writer.WriteString(run.ToString());
        else
            writer.WriteRaw(StringTable.bvwc(-1061115847));

        // Handle trailing '\n'
        run = runs[index + 1];
        if (run.bxlz() != TextRunKind.EndOfLine)
            return;

        for (iyv next; (next = runs[index + 1]).bxlz() == TextRunKind.EndOfLine; ++index)
            writer.WriteRaw(StringTable.bvwc(-1061115847));
    }

    /// <summary>
    /// Appends name:value; only for a non-null value; an empty string is still written, with
    /// nothing after the colon. Example: name a and value b append a:b; and the builder is returned
    /// for chaining.
    /// </summary>
    private static StringBuilder AppendStyle(
        this StringBuilder builder,
        string name,
        string value)
    {
        if (value != null)
            builder.Append(name).Append(':').Append(value).Append(';');
        return builder;
    }

    private sealed class InheritedFormat
    {
        /// <summary>
        /// Root of every chain. The static constructor sets all nine values on it, so getters
        /// recursing through parents stop here and never reach its null parent.
        /// </summary>
        internal static readonly RichTextXml.InheritedFormat Default;
        private readonly RichTextXml.InheritedFormat parent;
        /// <summary>
        /// Each nullable field is an override: null means inherit from the parent, as the getters
        /// do.
        /// </summary>
        private HorizontalAlign? alignment;
        private double? indent;
        private double? spacing;
        private WeightValue? fontStyle;
        private StretchValue? fontWeight;
        private string fontFamily;
        private int? color;
        private string highlight;
        private StyleValue? fontStretch;

        /// <summary>
        /// Used only to build Default, which leaves parent null.
        /// </summary>
        private InheritedFormat()
        { }

        /// <summary>
        /// A null parent is replaced by Default, so every instance built with this constructor has
        /// a chain ending at Default.
        /// </summary>
        internal InheritedFormat(RichTextXml.InheritedFormat parent = null) => this.parent = parent ?? RichTextXml.InheritedFormat.Default;

        static InheritedFormat()
        {
            RichTextXml.InheritedFormat format = new RichTextXml.InheritedFormat();
            format.alignment = new HorizontalAlign?(HorizontalAlign.Left);
            format.indent = new double?(0.0);
            // NaN never equals itself, so SetSpacing against this default always stores the value
            // it gets, even NaN.
            format.spacing = new double?(double.NaN);
            format.fontStyle = new WeightValue?(FontStyles.Normal);
            format.fontWeight = new StretchValue?(FontWeights.Normal);
            format.fontFamily = string.Empty;
            // Masked to the low 24 bits, as Apply masks foreground colours, so a black run under
            // the defaults compares equal and is omitted.
            format.color = new int?(NamedColors.Black.zlj() & 16777215 /*0xFFFFFF*/);
            format.highlight = string.Empty;
            format.fontStretch = new StyleValue?(FontStretches.Normal);
            RichTextXml.InheritedFormat.Default = format;
        }

        /// <summary>
        /// Alignment comes from bidh(); everything else comes from the paragraph's bide() style.
        /// </summary>
        public void Apply(gpq paragraph)
        {
            this.SetAlignment(paragraph.bidh());
            this.Apply(paragraph.bide());
        }

        /// <summary>
        /// Each setter compares only its own field against the inherited value, so the order of the
        /// calls does not matter. The family is the URI path when GetFontStyle() is a ComponentUri,
        /// and its ToString otherwise.
        /// </summary>
        public void Apply(TextRunStyle style)
        {
            this.SetSpacing(style.GetFontSize());
            var font = style.GetFont();
            var fillMode = font.GetFillMode();
            this.SetFontStyle(fillMode.aanj());
            this.SetFontWeight(fillMode.aank());
            var uri = font.GetFontStyle() as ComponentUri;
            this.SetFontFamily(uri != null ? uri.GetPath() : font.GetFontStyle().ToString());
            this.SetColor(style.GetForeground().zlj() & 16777215 /*0xFFFFFF*/);
            // Builds one decoration string, kept in the field named highlight. Double or
            // WavyDouble kinds give one base text, with an extra part appended when spk() is true;
            // other kinds choose between two texts by spk(). Effects append another text, preceded
            // by a separator only when the string is already non-empty; no decorations and no
            // effects leave it empty.
            string textDecorationValue = string.Empty;
            var decorations = style.GetDecorations();
            if (decorations != null)
            {
                var kind = decorations.spj();
                if (kind == dxd.Double || kind == dxd.WavyDouble)
                {
                    textDecorationValue = StringTable.bvwc(-1060927184);
                    if (decorations.spk())
                        textDecorationValue += StringTable.bvwc(-1061103642);
                }
                else
                {
                    textDecorationValue = decorations.spk() ? StringTable.bvwc(-1060851124) : StringTable.bvwc(-1060915537);
                }
            }
            if (style.GetEffects() != null)
                textDecorationValue += (textDecorationValue.Length > 0 ? StringTable.bvwc(-1060707010) : string.Empty) + StringTable.bvwc(-1060915534);
            this.SetHighlight(textDecorationValue);
            this.SetFontStretch(fillMode.aanl());
        }

        /// <summary>
        /// Nulls every override so the instance inherits everything from its parent again; the
        /// parent link is kept.
        /// </summary>
        public void Reset()
        {
            alignment = new HorizontalAlign?();
            indent = new double?();
            spacing = new double?();
            fontStyle = new WeightValue?();
            fontWeight = new StretchValue?();
            fontFamily = (string) null;
            color = new int?();
            highlight = (string) null;
            fontStretch = new StyleValue?();
        }

        /// <summary>
        /// Returns this instance's override if set, else the parent's effective value, recursing up
        /// to Default.
        /// </summary>
        public HorizontalAlign GetAlignment()
        {
            HorizontalAlign? nullable = alignment;
            return !nullable.HasValue ? this.parent.GetAlignment() : nullable.GetValueOrDefault();
        }

        /// <summary>
        /// Like the other setters, stores the value only when it differs from the effective
        /// inherited value, and an equal value clears the override. Example: a left-aligned run
        /// under a left-aligned paragraph stores null, so no alignment is emitted for it.
        /// </summary>
        public void SetAlignment(HorizontalAlign value)
        {
            RichTextXml.InheritedFormat format = this;
            HorizontalAlign? nullable;
            if (value == this.GetAlignment())
            {
                HorizontalAlign? result = new HorizontalAlign?();
                nullable = result;
            }
            else
            {
                HorizontalAlign? result = new HorizontalAlign?(value);
                nullable = result;
            }
            format.alignment = nullable;
        }

        public double GetIndent()
        {
            double? nullable = indent;
            return !nullable.HasValue ? this.parent.GetIndent() : nullable.GetValueOrDefault();
        }

        public void SetIndent(double value)
        {
            RichTextXml.InheritedFormat format = this;
            double? nullable;
            if (value == this.GetIndent())
            {
                double? result = new double?();
                nullable = result;
            }
            else
            {
                double? result = new double?(value);
                nullable = result;
            }
            format.indent = nullable;
        }

        public double GetSpacing()
        {
            double? nullable = spacing;
            return !nullable.HasValue ? this.parent.GetSpacing() : nullable.GetValueOrDefault();
        }

        public void SetSpacing(double value)
        {
            RichTextXml.InheritedFormat format = this;
            double? nullable;
            if (value == this.GetSpacing())
            {
                double? result = new double?();
                nullable = result;
            }
            else
            {
                double? result = new double?(value);
                nullable = result;
            }
            format.spacing = nullable;
        }

        public WeightValue GetFontStyle()
        {
            WeightValue? nullable = fontStyle;
            return !nullable.HasValue ? this.parent.GetFontStyle() : nullable.GetValueOrDefault();
        }

        public void SetFontStyle(WeightValue value)
        {
            RichTextXml.InheritedFormat format = this;
            WeightValue? nullable;
            if (value != this.GetFontStyle())
            {
                WeightValue? result = new WeightValue?(value);
                nullable = result;
            }
            else
            {
                WeightValue? result = new WeightValue?();
                nullable = result;
            }
            format.fontStyle = nullable;
        }

        public StretchValue GetFontWeight()
        {
            StretchValue? nullable = fontWeight;
            return !nullable.HasValue ? this.parent.GetFontWeight() : nullable.GetValueOrDefault();
        }

        public void SetFontWeight(StretchValue value)
        {
            RichTextXml.InheritedFormat format = this;
            StretchValue? nullable;
            if (value != this.GetFontWeight())
            {
                StretchValue? result = new StretchValue?(value);
                nullable = result;
            }
            else
            {
                StretchValue? result = new StretchValue?();
                nullable = result;
            }
            format.fontWeight = nullable;
        }

        public string GetFontFamily()
        {
            return this.fontFamily ?? this.parent.GetFontFamily();
        }

        /// <summary>
        /// C# string inequality compares by value, so an identical family name from a different
        /// string instance still counts as equal and is not stored.
        /// </summary>
        public void SetFontFamily(string value)
        {
            this.fontFamily = value != this.GetFontFamily() ? value : (string) null;
        }

        public int GetColor()
        {
            int? nullable = color;
            return !nullable.HasValue ? this.parent.GetColor() : nullable.GetValueOrDefault();
        }

        public void SetColor(int value)
        {
            RichTextXml.InheritedFormat format = this;
            int? nullable;
            if (value == this.GetColor())
            {
                int? result = new int?();
                nullable = result;
            }
            else
            {
                int? result = new int?(value);
                nullable = result;
            }
            format.color = nullable;
        }

        public string GetHighlight()
        {
            return this.highlight ?? this.parent.GetHighlight();
        }

        /// <summary>
        /// An empty string that differs from a non-empty inherited one is stored, not nulled, so
        /// ToMarkup still writes the name with an empty value; this is how a run without
        /// decorations under a decorated paragraph gets marked.
        /// </summary>
        public void SetHighlight(string value)
        {
            this.highlight = value != this.GetHighlight() ? value : (string) null;
        }

        public StyleValue GetFontStretch()
        {
            StyleValue? nullable = fontStretch;
            return !nullable.HasValue ? this.parent.GetFontStretch() : nullable.GetValueOrDefault();
        }

        public void SetFontStretch(StyleValue value)
        {
            RichTextXml.InheritedFormat format = this;
            StyleValue? nullable;
            if (value != this.GetFontStretch())
            {
                StyleValue? result = new StyleValue?(value);
                nullable = result;
            }
            else
            {
                StyleValue? result = new StyleValue?();
                nullable = result;
            }
            format.fontStretch = nullable;
        }

        /// <summary>
        /// Null maps to null so AppendStyle skips it; unrecognised values fall back to the
        /// left-alignment text.
        /// </summary>
        private static string FormatAlignment(HorizontalAlign? value)
        {
            if (!value.HasValue)
                return (string) null;
            switch (value.GetValueOrDefault())
            {
                case HorizontalAlign.Left:
                    return StringTable.bvwc(-1060920569);
                case HorizontalAlign.Right:
                    return StringTable.bvwc(-1060921057);
                case HorizontalAlign.Center:
                    return StringTable.bvwc(-1060920479);
                case HorizontalAlign.Justify:
                    return StringTable.bvwc(-1061103622);
                default:
                    return StringTable.bvwc(-1060920569);
            }
        }

        /// <summary>
        /// Italic and Oblique share one output text; any other style falls back to the normal text.
        /// </summary>
        private static string FormatFontStyle(WeightValue? value)
        {
            if (!value.HasValue)
                return (string) null;
            WeightValue style = value.GetValueOrDefault();
            if (style == FontStyles.Normal)
                return StringTable.bvwc(-1060920673);
            if (style == FontStyles.Italic)
                return StringTable.bvwc(-1061012032);
            return style == FontStyles.Oblique ? StringTable.bvwc(-1061012032) : StringTable.bvwc(-1060920673);
        }

        /// <summary>
        /// Normal and Bold have fixed texts; any other weight is written as the number from bsys(),
        /// formatted with the invariant culture.
        /// </summary>
        private static string FormatFontWeight(StretchValue? value)
        {
            if (!value.HasValue)
                return (string) null;
            StretchValue weight = value.GetValueOrDefault();
            if (weight == FontWeights.Normal)
                return StringTable.bvwc(-1060920673);
            return weight == FontWeights.Bold ? StringTable.bvwc(-1061015545) : weight.bsys().ToString((IFormatProvider) NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Maps tge() values 1 through 9 to texts. Value 5 and anything outside 1 to 9 share the
        /// normal text also used by FormatFontStyle and FormatFontWeight.
        /// </summary>
        private static string FormatFontStretch(StyleValue? value)
        {
            if (!value.HasValue)
                return (string) null;
            switch (value.GetValueOrDefault().tge())
            {
                case 1:
                    return StringTable.bvwc(-1061103672);
                case 2:
                    return StringTable.bvwc(-1061103658);
                case 3:
                    return StringTable.bvwc(-1061011649);
                case 4:
                    return StringTable.bvwc(-1061103812);
                case 5:
                    return StringTable.bvwc(-1060920673);
                case 6:
                    return StringTable.bvwc(-1061103863);
                case 7:
                    return StringTable.bvwc(-1061011697);
                case 8:
                    return StringTable.bvwc(-1061103851);
                case 9:
                    return StringTable.bvwc(-1061103774);
                default:
                    return StringTable.bvwc(-1060920673);
            }
        }

        /// <summary>
        /// Writes the masked colour after a fixed prefix, using a fixed format string and the
        /// invariant culture.
        /// </summary>
        private static string FormatColor(int? value)
        {
            if (!value.HasValue)
                return (string) null;
            return StringTable.bvwc(-1060658825) + value.GetValueOrDefault().ToString(StringTable.bvwc(-1061103793), (IFormatProvider) NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// The invariant culture keeps the decimal point independent of the current culture, and
        /// the unit suffix follows the number. Example: 10.5 becomes 10.5 followed by the suffix.
        /// </summary>
        private static string FormatLength(double? value)
        {
            if (!value.HasValue)
                return (string) null;
            return value.GetValueOrDefault().ToString((IFormatProvider) NumberFormatInfo.InvariantInfo) + StringTable.bvwc(-1060872060);
        }

        /// <summary>
        /// Reads the fields directly, not through the getters, so only this instance's overrides
        /// are written and inherited values are left out. The builder is cleared first, which
        /// discards any earlier content.
        /// </summary>
        public string ToMarkup(StringBuilder builder)
        {
            builder.Length = 0;
            RichTextXml.AppendStyle(RichTextXml.AppendStyle(builder, StringTable.bvwc(-1060916932), RichTextXml.InheritedFormat.FormatAlignment(this.alignment)), StringTable.bvwc(-1060916350), RichTextXml.InheritedFormat.FormatLength(this.indent));
            // When style, weight, size and family are all overridden, they are written as one
            // shorthand property with the four values separated by spaces; otherwise each one that
            // is present is written on its own.
            if (this.fontStyle.HasValue && this.fontWeight.HasValue && this.spacing.HasValue && this.fontFamily != null)
            {
                builder.Append(StringTable.bvwc(-1060880537)).Append(':').Append(RichTextXml.InheritedFormat.FormatFontStyle(this.fontStyle)).Append(' ').Append(RichTextXml.InheritedFormat.FormatFontWeight(this.fontWeight)).Append(' ').Append(RichTextXml.InheritedFormat.FormatLength(this.spacing))
                    .Append(' ')
                    .Append(this.fontFamily)
                    .Append(';');
            }
            else
            {
                RichTextXml.AppendStyle(RichTextXml.AppendStyle(RichTextXml.AppendStyle(RichTextXml.AppendStyle(builder, StringTable.bvwc(-1060878609), RichTextXml.InheritedFormat.FormatFontStyle(this.fontStyle)), StringTable.bvwc(-1060878600), RichTextXml.InheritedFormat.FormatFontWeight(this.fontWeight)), StringTable.bvwc(-1060880431), RichTextXml.InheritedFormat.FormatLength(this.spacing)), StringTable.bvwc(-1060878709), this.fontFamily);
            }
            RichTextXml.AppendStyle(RichTextXml.AppendStyle(RichTextXml.AppendStyle(builder, StringTable.bvwc(-1060880939), RichTextXml.InheritedFormat.FormatColor(this.color)), StringTable.bvwc(-1060880607), this.highlight), StringTable.bvwc(-1060880625), RichTextXml.InheritedFormat.FormatFontStretch(this.fontStretch));
            // Drops the final semicolon, so a:1;b:2; is returned as a:1;b:2 without it, while an
            // empty builder stays empty.
            if (builder.Length > 0)
                --builder.Length;
            return builder.ToString();
        }
    }
}
