/*
 * Holds the stored data for character formatting and the public view of paragraph formatting for
 * presentation text. TextCharacterFormatData is a comparable record of character settings, and its
 * static getter and setter delegates let generic code read or write one property at a time. Its
 * equality, hashing, freezing and cloning also cover the bookmark target and the two hyperlink
 * actions. TextParagraphFormat keeps no values of its own: each property reads through its
 * ITextParagraph handle with a getter delegate, falling back to a default when nothing is stored,
 * and writes with a setter delegate after any range check. CreateData reads every property back
 * into a new TextParagraphFormatData.
 */
namespace GemBox.Presentation
{
    using System;
    using System.Diagnostics;
    using GemBox.DrawingML;

    /// <summary>
    /// Character formatting record that adds a bookmark link target and click and mouse-over
    /// hyperlink actions to the settings it inherits, and includes all three in Equals and
    /// GetHashCode.
    /// </summary>
    internal sealed class TextCharacterFormatData : TextFormatData, IEquatable<TextCharacterFormatData>
    {
        /// <summary>
        /// Compared with ordinal string equality and hashed ordinally, so two records differing
        /// only in the letter case of the target are not equal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string bookmarkLinkTarget;

        /// <summary>
        /// Mutable action data, so unlike the string field it is passed to the freeze and clone
        /// helpers below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ActionData clickHyperlink;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ActionData mouseOverHyperlink;

        // Static getters and setters used for property access.
        public static readonly Func<TextCharacterFormatData, CharacterFormat?> LatinFontGet = (format) => format.LatinFont;
        public static readonly Func<TextCharacterFormatData, CharacterFormat?> EastAsianFontGet = (format) => format.EastAsianFont;
        public static readonly Func<TextCharacterFormatData, CharacterFormat?> ComplexScriptFontGet = (format) => format.ComplexScriptFont;
        public static readonly Func<TextCharacterFormatData, CharacterFormat?> SymbolFontGet = (format) => format.SymbolFont;
        /// <summary>
        /// Among the font members, only Font has a matching setter delegate; the four
        /// script-specific font values and Language can only be read through these delegates.
        /// </summary>
        public static readonly Func<TextCharacterFormatData, string?> FontGet = (format) => format.Font;
        public static readonly Func<TextCharacterFormatData, string?> LanguageGet = (format) => format.Language;
        public static readonly Action<TextCharacterFormatData, string?> FontSet = (format, value) => format.Font = value;

        /// <summary>
        /// Each pair wraps one property so a caller can pass the accessor as a value, the same way
        /// TextParagraphFormat passes TextParagraphFormatData's delegates to its handle's GetValue
        /// and SetValue.
        /// </summary>
        public static readonly Func<TextCharacterFormatData, bool?> BoldGet = (format) => format.Bold;
        public static readonly Func<TextCharacterFormatData, bool?> ItalicGet = (format) => format.Italic;
        public static readonly Func<TextCharacterFormatData, bool?> NormalizeHeightsGet = (format) => format.NormalizeHeights;
        public static readonly Action<TextCharacterFormatData, bool?> BoldSet = (format, value) => format.Bold = value;
        public static readonly Action<TextCharacterFormatData, bool?> ItalicSet = (format, value) => format.Italic = value;
        public static readonly Action<TextCharacterFormatData, bool?> NormalizeHeightsSet = (format, value) => format.NormalizeHeights = value;
        public static readonly Func<TextCharacterFormatData, long?> SizeGet = (format) => format.Size;
        public static readonly Func<TextCharacterFormatData, long?> SpacingGet = (format) => format.Spacing;
        public static readonly Func<TextCharacterFormatData, long?> KerningGet = (format) => format.Kerning;
        public static readonly Action<TextCharacterFormatData, long?> SizeSet = (format, value) => format.Size = value;
        public static readonly Action<TextCharacterFormatData, long?> SpacingSet = (format, value) => format.Spacing = value;
        public static readonly Action<TextCharacterFormatData, long?> KerningSet = (format, value) => format.Kerning = value;
        public static readonly Func<TextCharacterFormatData, UnderlineType?> UnderlineGet = (format) => format.UnderlineStyle;
        public static readonly Action<TextCharacterFormatData, UnderlineType?> UnderlineSet = (format, value) => format.UnderlineStyle = value;
        public static readonly Func<TextCharacterFormatData, StrikeType?> StrikethroughGet = (format) => format.StrikethroughStyle;
        public static readonly Action<TextCharacterFormatData, StrikeType?> StrikethroughSet = (format, value) => format.StrikethroughStyle = value;
        public static readonly Func<TextCharacterFormatData, double?> BaselineGet = (format) => format.Baseline;
        public static readonly Action<TextCharacterFormatData, double?> BaselineSet = (format, value) => format.Baseline = value;
        public static readonly Func<TextCharacterFormatData, OutlineVisibility?> CapitalizationGet = (format) => format.Capitalization;
        public static readonly Action<TextCharacterFormatData, OutlineVisibility?> CapitalizationSet = (format, value) => format.Capitalization = value;
        public static readonly Func<TextCharacterFormatData, FillFormat2> FillGet = (format) => format.Fill;
        public static readonly Action<TextCharacterFormatData, FillFormat2> FillSet = (format, value) => format.Fill = value;
        public static readonly Action<TextCharacterFormatData, FillFormat2> UnderlineFillSet = (format, value) => format.UnderlineFill = value;
        public static readonly Func<TextCharacterFormatData, LineFormatData?> OutlineGet = (format) => format.Outline;
        public static readonly Action<TextCharacterFormatData, LineFormatData?> OutlineSet = (format, value) => format.Outline = value;
        public static readonly Func<TextCharacterFormatData, ActionData?> ClickHyperlinkGet = (format) => format.ClickHyperlink;
        public static readonly Func<TextCharacterFormatData, ActionData?> MouseOverHyperlinkGet = (format) => format.MouseOverHyperlink;
        public static readonly Action<TextCharacterFormatData, ActionData?> ClickHyperlinkSet = (format, value) => format.ClickHyperlink = value;
        public static readonly Action<TextCharacterFormatData, ActionData?> MouseOverHyperlinkSet = (format, value) => format.MouseOverHyperlink = value;
        public static readonly Func<TextCharacterFormatData, BulletFormat> HighlightColorGet = (format) => format.HighlightColor;
        public static readonly Action<TextCharacterFormatData, BulletFormat> HighlightColorSet = (format, value) => format.HighlightColor = value;

        public string? BookmarkLinkTarget {
            get => bookmarkLinkTarget;
            // Writes go through PropertyHelper.SetValue with this record, like the other two
            // setters below.
            set => PropertyHelper.SetValue(this, ref bookmarkLinkTarget, value);
        }

        public ActionData? ClickHyperlink {
            get => clickHyperlink;
            set => PropertyHelper.SetValue(this, ref clickHyperlink, value);
        }

        public ActionData? MouseOverHyperlink {
            get => mouseOverHyperlink;
            set => PropertyHelper.SetValue(this, ref mouseOverHyperlink, value);
        }

        protected override void FreezeMutableFields(object context)
        {
            // The base part is frozen first, then the two action fields this class adds.
            base.FreezeMutableFields(context);

            // The bookmark target is not passed to the helper because a .NET string cannot be
            // modified after creation.
            MutableFieldHelper.Freeze(ref clickHyperlink, context);
            MutableFieldHelper.Freeze(ref mouseOverHyperlink, context);
        }

        protected override void CloneMutableFields()
        {
            // Mirrors FreezeMutableFields: the base fields first, then only the two ActionData
            // fields, since the string can be shared by the copy.
            base.CloneMutableFields();

            MutableFieldHelper.Clone(ref clickHyperlink);
            MutableFieldHelper.Clone(ref mouseOverHyperlink);
        }

        public override bool Equals(object? obj)
        {
            // The as cast turns null or any other type into null, which the typed overload then
            // treats as not equal.
            return Equals(obj as TextCharacterFormatData);
        }

        public bool Equals(TextCharacterFormatData? other)
        {
            // Same reference returns true at once; otherwise every part must match, with the
            // static object.Equals treating two null actions as equal and one null as unequal.
            return ReferenceEquals(this, other) || (
                other != null &&
                base.Equals(other) &&
                bookmarkLinkTarget == other.bookmarkLinkTarget &&
                Equals(clickHyperlink, other.clickHyperlink) &&
                Equals(mouseOverHyperlink, other.mouseOverHyperlink)
            );
        }

        public override int GetHashCode()
        {
            // Null parts hash as 0, and the ordinal string hash matches the ordinal == used in
            // Equals, so equal records always get equal hash codes.
            return HashCode.Combine(
                base.GetHashCode(),
                bookmarkLinkTarget?.GetHashCode(StringComparison.Ordinal) ?? 0,
                clickHyperlink?.GetHashCode() ?? 0,
                mouseOverHyperlink?.GetHashCode() ?? 0
            );
        }
    }

    /// <summary>
    /// Specifies the paragraph formatting applied to a text.
    /// </summary>
    public sealed class TextParagraphFormat
    {
        /// <summary>
        /// Lower limit used only by IndentationSpecial; the before-text indentation and the right
        /// margin use zero as their lower limit instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Length MinIndentation = new Length(-51206400L);

        /// <summary>
        /// Upper limit shared by IndentationBeforeText, SetRightMargin and IndentationSpecial.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Length MaxIndentation = new Length(51206400L);

        /// <summary>
        /// Every property read and write goes through this handle; the class has no value fields of
        /// its own besides the lazily created wrappers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ITextParagraph DataHandle;

        /// <summary>
        /// These three wrappers are created on first access and cached, so repeated reads of Tabs,
        /// List or Character return the same instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TabStopCollection? tabs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TextListFormat? list;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TextCharacterFormat? character;

        internal TextParagraphFormat(ITextParagraph data)
        {
            DataHandle = data;
        }

        /// <summary>
        /// Stores a whole TextParagraphFormatData through the handle in one call instead of
        /// property by property.
        /// </summary>
        internal void ApplyData(TextParagraphFormatData value)
        {
            DataHandle.SetValue(value);
        }

        /// <summary>
        /// Specifies the <see cref="HorizontalAlignment"/> applied to a paragraph.
        /// </summary>
        public HorizontalAlignment Alignment {
            // A null stored value means the alignment is unset and reads as the enum's default
            // value.
            get => DataHandle.GetValue(TextParagraphFormatData.AlignmentGet) ?? default;
            set => DataHandle.SetValue(TextParagraphFormatData.AlignmentSet, (HorizontalAlignment?)value);
        }

        /// <summary>
        /// Specifies the indentation for the text from left side when the text is a left to right text (or from right side when the text is a right to left text).
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If set value is negative or too large.
        /// </exception>
        public Length IndentationBeforeText {
            get => DataHandle.GetValue(TextParagraphFormatData.LeftMarginGet) ?? default;
            set {
                // Both ends are inclusive: zero and MaxIndentation itself are accepted, while any
                // negative length throws.
                if (value < (Length)0d || value > MaxIndentation)
                    throw new ArgumentOutOfRangeException(nameof(value), StringJoiner.FormatRange(0, MaxIndentation));

                DataHandle.SetValue(TextParagraphFormatData.LeftMarginSet, (Length?)value);
            }
        }

        /// <summary>
        /// Internal pair with the same default and range rules as IndentationBeforeText, without a
        /// public property.
        /// </summary>
        internal Length GetRightMargin()
        {
            return DataHandle.GetValue(TextParagraphFormatData.RightMarginGet) ?? default;
        }

        internal void SetRightMargin(Length value)
        {
            // Same inclusive range of zero to MaxIndentation as IndentationBeforeText.
            if (value < (Length)0d || value > MaxIndentation)
                throw new ArgumentOutOfRangeException(nameof(value), StringJoiner.FormatRange(0, MaxIndentation));

            DataHandle.SetValue(TextParagraphFormatData.RightMarginSet, (Length?)value);
        }

        /// <summary>
        /// Specifies the special indentation for the text from IndentationBeforeText when the text is a left to right text (or from IndentationBeforeText when the text is a right to left text).
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If set value is out of the allowed range.
        /// </exception>
        public Length IndentationSpecial {
            get => DataHandle.GetValue(TextParagraphFormatData.IndentGet) ?? default;
            set {
                // Unlike the before-text indentation, negative values are accepted, down to
                // MinIndentation inclusive.
                if (value < MinIndentation || value > MaxIndentation)
                    throw new ArgumentOutOfRangeException(nameof(value), StringJoiner.FormatRange(MinIndentation, MaxIndentation));

                DataHandle.SetValue(TextParagraphFormatData.IndentSet, (Length?)value);
            }
        }

        /// <summary>
        /// Specifies the spacing between the last line in a preceding paragraph and the first line in an applied paragraph.
        /// </summary>
        public TextSpacing SpacingBefore {
            // When nothing is stored the spacing reads as TextSpacing.None.
            get => DataHandle.GetValue(TextParagraphFormatData.SpaceBeforeGet) ?? TextSpacing.None;
            // NormalizeSpacing may turn the value into null, which clears the stored spacing so
            // the getter falls back to None.
            set => DataHandle.SetValue(TextParagraphFormatData.SpaceBeforeSet, NormalizeSpacing(value));
        }

        /// <summary>
        /// Specifies the spacing between the last line of a paragraph and the first line of the paragraph that follows.
        /// </summary>
        public TextSpacing SpacingAfter {
            get => DataHandle.GetValue(TextParagraphFormatData.SpaceAfterGet) ?? TextSpacing.None;
            set => DataHandle.SetValue(TextParagraphFormatData.SpaceAfterSet, NormalizeSpacing(value));
        }

        /// <summary>
        /// Specifies the spacing between the lines in a paragraph.
        /// </summary>
        public TextSpacing SpacingLine {
            // The fallback here is TextSpacing.Single, not None as for the spacing before and
            // after.
            get => DataHandle.GetValue(TextParagraphFormatData.LineSpacingGet) ?? TextSpacing.Single;
            set => DataHandle.SetValue(TextParagraphFormatData.LineSpacingSet, NormalizeSpacing(value));
        }

        /// <summary>
        /// Specifies whether the text is a right to left text block.
        /// </summary>
        public bool RightToLeft {
            get => DataHandle.GetValue(TextParagraphFormatData.RightToLeftGet) ?? false;
            set => DataHandle.SetValue(TextParagraphFormatData.RightToLeftSet, (bool?)value);
        }

        /// <summary>
        /// Gets the collection of <see cref="TabStop"/> objects.
        /// </summary>
        public TabStopCollection Tabs {
            // The collection wraps the handle's mutable list, so adding or removing tab stops
            // changes the paragraph data directly.
            get => tabs ??= new TabStopCollection(DataHandle.GetMutableList());
        }

        /// <summary>
        /// Gets the <see cref="TextListFormat"/> instance that specifies how text lists in this text are formatted.
        /// </summary>
        public TextListFormat List {
            // The list format shares this paragraph's handle rather than holding separate data.
            get => list ??= new TextListFormat(DataHandle);
        }

        /// <summary>
        /// Gets the <see cref="TextCharacterFormat"/> instance that specifies default character formatting for this paragraph.
        /// </summary>
        public TextCharacterFormat Character {
            // Built from the handle's GetSpacing result, and cached like Tabs and List.
            get => character ??= new TextCharacterFormat(DataHandle.GetSpacing());
        }

        internal TextParagraphFormatData CreateData(CloneContext context)
        {
            // Reads every public value through its getter, so unset values are written as their
            // defaults, for example an unset line spacing becomes TextSpacing.Single. An empty tab
            // collection stores a null TabList rather than an empty list, and the default text run
            // comes from Character.GetValue with the same clone context.
            var format = List.ApplyTo(new TextParagraphFormatData() {

                Alignment = Alignment,
                LeftMargin = IndentationBeforeText,
                RightMargin = GetRightMargin(),
                Indent = IndentationSpecial,
                SpaceBefore = SpacingBefore,
                SpaceAfter = SpacingAfter,
                LineSpacing = SpacingLine,

                TabList = Tabs.Count > 0 ? new ReadOnlyList2<TabStop>(Tabs) : null,
                DefaultTextRun = Character.GetValue(context),
                RightToLeft = RightToLeft

            });

            // The object returned by List.ApplyTo is the result, not necessarily the instance
            // created above.
            return format;
        }

        private static TextSpacing? NormalizeSpacing(TextSpacing spacing)
        {
            // A percent spacing whose Percent is NaN becomes null; for example setting SpacingLine
            // to such a value clears it, and reading SpacingLine then returns TextSpacing.Single.
            // Any other spacing is stored unchanged.
            return spacing.IsPercent && double.IsNaN(spacing.Percent) ? null : spacing;
        }
    }
}
