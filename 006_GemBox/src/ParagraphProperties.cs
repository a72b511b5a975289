/*
 * Stores paragraph formatting where every value is nullable and null means the property is not set
 * here, so it can come from a style, a list definition or a merged source instead. Sixteen
 * tri-state booleans share one int and are reached by index through GetFlag and SetFlag. Setters
 * call ThrowIfFrozen before writing, except SetExtraFlags. Clone and CloneFrom build copies, and
 * MergeFrom fills unset values from another instance. IsEqualTo underlies both Equals and
 * IsEquivalent, which differ only in how style and source are matched.
 */
using GemBox.Document;

internal sealed class ParagraphProperties : SelfBound<ParagraphProperties>
{
    /// <summary>
    /// Each index from 0 to 15 holds null, true or false for one property, and the Get/Set pairs
    /// below fix the mapping: for example, 0 is contextual spacing, 8 is suppress overlap and 12 is
    /// AutoSpaceDE.
    /// </summary>
    private int flags;
    private ParagraphStyle paragraphStyle;
    private HorizontalAlignment? alignment;
    private OutlineLevel? outlineLevel;
    private double? leftIndent;
    private double? rightIndent;
    private double? specialIndent;
    private double? spaceBefore;
    private double? spaceAfter;
    private double? lineSpacing;
    private LineSpacingRule? lineSpacingRule;
    private BorderSet2 tabs;
    private TabStopCollection2 borders;
    private PatternBrush2? textDirection;
    private bool? extraFlags;
    /// <summary>
    /// Arbitrary object that IsEqualTo compares with its own Equals, and that Clone, CloneFrom and
    /// MergeFrom copy by reference.
    /// </summary>
    private object tag;
    private double? leftIndentChars;
    private double? rightIndentChars;
    private double? specialIndentChars;
    private double? spaceBeforeLines;
    private double? spaceAfterLines;
    /// <summary>
    /// Clone, CloneFrom and MergeFrom clone this rather than share it, and GetListParent and
    /// HasListDefinition read it.
    /// </summary>
    private AlternateContent listDefinition;

    public ParagraphProperties()
    {
    }

    public ParagraphStyle GetParagraphStyle() => paragraphStyle;

    public void SetParagraphStyle(ParagraphStyle value)
    {
        // Writing to a frozen instance throws here, and the other setters follow the same rule.
        ThrowIfFrozen();
        paragraphStyle = value;
    }

    public object GetTag() => tag;

    public void SetTag(object value)
    {
        ThrowIfFrozen();
        tag = value;
    }

    protected override Style GetStyle() => GetParagraphStyle();

    /// <summary>
    /// The cast throws InvalidCastException when style is not a ParagraphStyle, while a null style
    /// passes through.
    /// </summary>
    protected override void SetStyle(Style style) => SetParagraphStyle((ParagraphStyle)style);

    public HorizontalAlignment? GetAlignment() => alignment;

    public void SetAlignment(HorizontalAlignment? value)
    {
        ThrowIfFrozen();
        alignment = value;
    }

    public OutlineLevel? GetOutlineLevel() => outlineLevel;

    public void SetOutlineLevel(OutlineLevel? value)
    {
        ThrowIfFrozen();
        outlineLevel = value;
    }

    public double? GetLeftIndent() => leftIndent;

    public void SetLeftIndent(double? value)
    {
        ThrowIfFrozen();
        leftIndent = value;
    }

    public double? GetRightIndent() => rightIndent;

    public void SetRightIndent(double? value)
    {
        ThrowIfFrozen();
        rightIndent = value;
    }

    public double? GetSpecialIndent() => specialIndent;

    public void SetSpecialIndent(double? value)
    {
        ThrowIfFrozen();
        specialIndent = value;
    }

    public double? GetLeftIndentChars() => leftIndentChars;

    public void SetLeftIndentChars(double? value)
    {
        ThrowIfFrozen();
        leftIndentChars = value;
    }

    public double? GetRightIndentChars() => rightIndentChars;

    public void SetRightIndentChars(double? value)
    {
        ThrowIfFrozen();
        rightIndentChars = value;
    }

    public double? GetSpecialIndentChars() => specialIndentChars;

    public void SetSpecialIndentChars(double? value)
    {
        ThrowIfFrozen();
        specialIndentChars = value;
    }

    public bool? GetContextualSpacing() => GetFlag(0);

    public void SetContextualSpacing(bool? value) => SetFlag(value, 0);

    public double? GetSpaceBefore() => spaceBefore;

    public void SetSpaceBefore(double? value)
    {
        ThrowIfFrozen();
        spaceBefore = value;
    }

    public double? GetSpaceAfter() => spaceAfter;

    public void SetSpaceAfter(double? value)
    {
        ThrowIfFrozen();
        spaceAfter = value;
    }

    public double? GetSpaceBeforeLines() => spaceBeforeLines;

    public void SetSpaceBeforeLines(double? value)
    {
        ThrowIfFrozen();
        spaceBeforeLines = value;
    }

    public double? GetSpaceAfterLines() => spaceAfterLines;

    public void SetSpaceAfterLines(double? value)
    {
        ThrowIfFrozen();
        spaceAfterLines = value;
    }

    public bool? GetSuppressOverlap() => GetFlag(8);

    public void SetSuppressOverlap(bool? value) => SetFlag(value, 8);

    public bool? GetSuppressLineNumbers() => GetFlag(9);

    public void SetSuppressLineNumbers(bool? value) => SetFlag(value, 9);

    public double? GetLineSpacing() => lineSpacing;

    public void SetLineSpacing(double? value)
    {
        ThrowIfFrozen();
        lineSpacing = value;
    }

    public LineSpacingRule? GetLineSpacingRule() => lineSpacingRule;

    public void SetLineSpacingRule(LineSpacingRule? value)
    {
        ThrowIfFrozen();
        lineSpacingRule = value;
    }

    public bool? GetKeepWithNext() => GetFlag(1);

    public void SetKeepWithNext(bool? value) => SetFlag(value, 1);

    public bool? GetKeepTogether() => GetFlag(2);

    public void SetKeepTogether(bool? value) => SetFlag(value, 2);

    public bool? GetPageBreakBefore() => GetFlag(3);

    public void SetPageBreakBefore(bool? value) => SetFlag(value, 3);

    public bool? GetWidowControl() => GetFlag(4);

    public void SetWidowControl(bool? value) => SetFlag(value, 4);

    public bool? GetHyphenation() => GetFlag(5);

    public void SetHyphenation(bool? value) => SetFlag(value, 5);

    public bool? GetSuppressAutoHyphens() => GetFlag(6);

    public void SetSuppressAutoHyphens(bool? value) => SetFlag(value, 6);

    public bool? GetBidi() => GetFlag(7);

    public void SetBidi(bool? value) => SetFlag(value, 7);

    public BorderSet2 GetTabs() => tabs;

    public void SetTabs(BorderSet2 value)
    {
        ThrowIfFrozen();
        tabs = value;
    }

    public TabStopCollection2 GetBorders() => borders;

    public void SetBorders(TabStopCollection2 value)
    {
        ThrowIfFrozen();
        borders = value;
    }

    public PatternBrush2? GetTextDirection() => textDirection;

    public void SetTextDirection(PatternBrush2? value)
    {
        ThrowIfFrozen();
        textDirection = value;
    }

    public bool? GetKeepLines() => GetFlag(10);

    public void SetKeepLines(bool? value) => SetFlag(value, 10);

    public bool? GetSnapToGrid() => GetFlag(11);

    public void SetSnapToGrid(bool? value) => SetFlag(value, 11);

    public AlternateContent GetListDefinition() => listDefinition;

    public void SetListDefinition(AlternateContent value)
    {
        ThrowIfFrozen();
        listDefinition = value;
    }

    public bool? GetAutoSpaceDE() => GetFlag(12);

    public void SetAutoSpaceDE(bool? value) => SetFlag(value, 12);

    public bool? GetAutoSpaceDN() => GetFlag(13);

    public void SetAutoSpaceDN(bool? value) => SetFlag(value, 13);

    /// <summary>
    /// The two flag-backed values at indexes 8 and 9 also count as spacing values. An explicit
    /// false still counts: after only SetSuppressLineNumbers(false), this returns true.
    /// </summary>
    internal bool HasSpacingValues()
    {
        return lineSpacing.HasValue || lineSpacingRule.HasValue || spaceBefore.HasValue || spaceBeforeLines.HasValue ||
            spaceAfter.HasValue || spaceAfterLines.HasValue || GetSuppressOverlap().HasValue || GetSuppressLineNumbers().HasValue;
    }

    /// <summary>
    /// Covers both the plain and the Chars indent values, and a value of 0 still counts because
    /// only HasValue is tested.
    /// </summary>
    internal bool HasIndentValues()
    {
        return leftIndent.HasValue || rightIndent.HasValue || specialIndent.HasValue ||
            leftIndentChars.HasValue || rightIndentChars.HasValue || specialIndentChars.HasValue;
    }

    /// <summary>
    /// Indexes 14 and 15 have no named accessor, so they are reached through these, while IsEqualTo
    /// and MergeFrom include them through the raw flags.
    /// </summary>
    internal bool? GetFlag14() => GetFlag(14);

    internal void SetFlag14(bool? value) => SetFlag(value, 14);

    internal bool? GetFlag15() => GetFlag(15);

    internal void SetFlag15(bool? value) => SetFlag(value, 15);

    internal bool? GetExtraFlags() => extraFlags;

    /// <summary>
    /// Unlike the other setters, this one skips ThrowIfFrozen, so it also writes to a frozen
    /// instance.
    /// </summary>
    internal void SetExtraFlags(bool? value)
    {
        extraFlags = value;
    }

    protected override StyleDescriptor<ParagraphProperties> GetBaseInfo()
    {
        // GetSource must not return null here, because the descriptor is taken from the source's
        // descriptor set.
        return GetSource().GetDescriptors().GetParagraphDescriptor();
    }

    public override ParagraphProperties GetListParent()
    {
        // Returns null when no list definition is set; otherwise the list definition's own
        // paragraph properties act as the parent.
        return GetListDefinition()?.GetParagraphProperties();
    }

    public override bool HasListDefinition()
    {
        return GetListDefinition() != null;
    }

    private bool? GetFlag(int index)
    {
        // Each read builds a fresh BitFlagSet view over the current int, so nothing is cached.
        return new BitFlagSet(flags).Get(index);
    }

    private void SetFlag(bool? value, int index)
    {
        ThrowIfFrozen();
        // The updated set is cast back to int and replaces the whole field, with the given value,
        // null included, stored at index.
        flags = (int)new BitFlagSet(flags).Set(index, value);
    }

    public override bool Equals(ParagraphProperties other)
    {
        // Stricter than IsEquivalent: style and source must be the very same instances, not just
        // equally formatted ones.
        return IsEqualTo(other) &&
            ReferenceEquals(GetParagraphStyle(), other.GetParagraphStyle()) &&
            ReferenceEquals(GetSource(), other.GetSource());
    }

    internal bool IsEquivalent(ParagraphProperties other)
    {
        // Source is ignored here. Styles match when they are the same instance, or when this style
        // is non-null and HasSameFormatting with the other's; a null style here against a non-null
        // one fails.
        return IsEqualTo(other) &&
            (ReferenceEquals(GetParagraphStyle(), other.GetParagraphStyle()) ||
                GetParagraphStyle() != null && GetParagraphStyle().HasSameFormatting(other.GetParagraphStyle()));
    }

    internal bool IsEqualTo(ParagraphProperties other)
    {
        // Comparing the whole int checks all sixteen flag values at once and exits early on any
        // difference.
        if (other == null || flags != other.flags)
            return false;

        // Doubles go through AreClose rather than ==, so tiny rounding differences still compare
        // equal. Enums and nullable structs use ==, tag uses its own Equals with null handled, and
        // the list definition uses object.Equals.
        return GetAlignment() == other.GetAlignment() &&
            GetOutlineLevel() == other.GetOutlineLevel() &&
            GeometryExtensions.AreClose(GetLeftIndent(), other.GetLeftIndent()) &&
            GeometryExtensions.AreClose(GetRightIndent(), other.GetRightIndent()) &&
            GeometryExtensions.AreClose(GetSpecialIndent(), other.GetSpecialIndent()) &&
            GeometryExtensions.AreClose(GetLeftIndentChars(), other.GetLeftIndentChars()) &&
            GeometryExtensions.AreClose(GetRightIndentChars(), other.GetRightIndentChars()) &&
            GeometryExtensions.AreClose(GetSpecialIndentChars(), other.GetSpecialIndentChars()) &&
            GeometryExtensions.AreClose(GetSpaceBefore(), other.GetSpaceBefore()) &&
            GeometryExtensions.AreClose(GetSpaceAfter(), other.GetSpaceAfter()) &&
            GeometryExtensions.AreClose(GetSpaceBeforeLines(), other.GetSpaceBeforeLines()) &&
            GeometryExtensions.AreClose(GetSpaceAfterLines(), other.GetSpaceAfterLines()) &&
            GeometryExtensions.AreClose(GetLineSpacing(), other.GetLineSpacing()) &&
            GetLineSpacingRule() == other.GetLineSpacingRule() &&
            GetTabs() == other.GetTabs() &&
            GetBorders() == other.GetBorders() &&
            GetTextDirection() == other.GetTextDirection() &&
            extraFlags == other.extraFlags &&
            (tag != null ? tag.Equals(other.tag) : other.tag == null) &&
            object.Equals(GetListDefinition(), other.GetListDefinition());
    }

    public override int GetHashCode()
    {
        // Hashes source and style as Equals compares them, then every member in the order
        // IsEqualTo checks them; null references add null through ?.
        var hash = default(HashBuilder);
        hash.Add(GetSource()?.GetHashCode());
        hash.Add(GetParagraphStyle()?.GetHashCode());
        hash.Add(flags.GetHashCode());
        hash.Add(GetAlignment().GetHashCode());
        hash.Add(GetOutlineLevel().GetHashCode());
        hash.Add(GetLeftIndent().GetHashCode());
        hash.Add(GetRightIndent().GetHashCode());
        hash.Add(GetSpecialIndent().GetHashCode());
        hash.Add(GetLeftIndentChars().GetHashCode());
        hash.Add(GetRightIndentChars().GetHashCode());
        hash.Add(GetSpecialIndentChars().GetHashCode());
        hash.Add(GetSpaceBefore().GetHashCode());
        hash.Add(GetSpaceAfter().GetHashCode());
        hash.Add(GetSpaceBeforeLines().GetHashCode());
        hash.Add(GetSpaceAfterLines().GetHashCode());
        hash.Add(GetLineSpacing().GetHashCode());
        hash.Add(GetLineSpacingRule().GetHashCode());
        hash.Add(GetTabs().GetHashCode());
        hash.Add(GetBorders()?.GetHashCode());
        hash.Add(GetTextDirection().GetHashCode());
        hash.Add(extraFlags.GetHashCode());
        hash.Add(tag?.GetHashCode());
        hash.Add(GetListDefinition()?.GetHashCode());
        return (int)hash;
    }

    public override ParagraphProperties Clone()
    {
        var clone = new ParagraphProperties();
        // Copying the int carries all sixteen flag values in one step.
        clone.flags = flags;
        clone.SetParagraphStyle(GetParagraphStyle());
        clone.SetAlignment(GetAlignment());
        clone.SetOutlineLevel(GetOutlineLevel());
        clone.SetLeftIndent(GetLeftIndent());
        clone.SetRightIndent(GetRightIndent());
        clone.SetSpecialIndent(GetSpecialIndent());
        clone.SetLeftIndentChars(GetLeftIndentChars());
        clone.SetRightIndentChars(GetRightIndentChars());
        clone.SetSpecialIndentChars(GetSpecialIndentChars());
        clone.SetSpaceBefore(GetSpaceBefore());
        clone.SetSpaceAfter(GetSpaceAfter());
        clone.SetSpaceBeforeLines(GetSpaceBeforeLines());
        clone.SetSpaceAfterLines(GetSpaceAfterLines());
        clone.SetLineSpacing(GetLineSpacing());
        clone.SetLineSpacingRule(GetLineSpacingRule());
        clone.SetTabs(GetTabs());
        clone.SetBorders(GetBorders());
        clone.SetTextDirection(GetTextDirection());
        clone.SetExtraFlags(extraFlags);
        clone.SetTag(tag);
        // Style, tabs, borders, tag and source are shared by reference with this instance. Only
        // the list definition below is cloned, and it becomes null if its Clone does not return an
        // AlternateContent.
        clone.SetSource(GetSource());
        clone.SetListDefinition(GetListDefinition()?.Clone() as AlternateContent);
        return clone;
    }

    /// <summary>
    /// With useFormat false this is Clone. Otherwise, alignment, outline level, indents, spacing,
    /// keep lines, snap to grid, list definition and line spacing come from format, and every other
    /// member comes from this instance.
    /// </summary>
    public ParagraphProperties CloneFrom(bool useFormat, ParagraphFormat format)
    {
        if (!useFormat)
            return Clone();

        var clone = new ParagraphProperties();
        // Raw flags are copied first, so the flag-backed values set below from the format take
        // precedence.
        clone.flags = flags;
        clone.SetAlignment(format.Alignment);
        clone.SetOutlineLevel(format.OutlineLevel);
        clone.SetLeftIndent(format.GetLeftIndentation());
        clone.SetRightIndent(format.RightIndentation);
        clone.SetSpecialIndent(format.SpecialIndentation);
        clone.SetLeftIndentChars(format.LeftIndentationChars);
        clone.SetRightIndentChars(format.RightIndentationChars);
        clone.SetSpecialIndentChars(format.SpecialIndentationChars);
        clone.SetSpaceBefore(format.SpaceBefore);
        clone.SetSpaceAfter(format.SpaceAfter);
        clone.SetSpaceBeforeLines(format.SpaceBeforeLines);
        clone.SetSpaceAfterLines(format.SpaceAfterLines);
        clone.SetKeepLines(format.GetKeepLines());
        clone.SetSnapToGrid(format.SuppressLineNumbers);
        clone.SetListDefinition(format.GetListDefinition()?.Clone() as AlternateContent);
        clone.SetLineSpacing(format.LineSpacing);
        clone.SetLineSpacingRule(format.LineSpacingRule);
        // From here on, values come from this instance rather than from format.
        clone.SetParagraphStyle(GetParagraphStyle());
        clone.SetSource(GetSource());
        clone.SetSuppressOverlap(GetSuppressOverlap());
        clone.SetSuppressLineNumbers(GetSuppressLineNumbers());
        clone.SetTabs(GetTabs());
        clone.SetBorders(GetBorders());
        clone.SetTextDirection(GetTextDirection());
        clone.SetExtraFlags(extraFlags);
        clone.SetTag(tag);
        clone.SetAutoSpaceDE(GetAutoSpaceDE());
        clone.SetFlag14(GetFlag14());
        clone.SetAutoSpaceDN(GetAutoSpaceDN());
        return clone;
    }

    internal void MergeFrom(ParagraphProperties other)
    {
        // A frozen instance is left unchanged without throwing, and so is any call with a null
        // other.
        if (other == null || IsFrozen())
            return;

        // All sixteen flag indexes are merged in one call instead of through the flag setters.
        flags = (int)BitFlagSet.Merge(flags, other.flags, 16);
        // Each value already set here is kept, and only null values take the other's. Example: a
        // left indent of 10 here and 20 in other stays 10, while an unset right indent takes
        // other's 5.
        if (!GetAlignment().HasValue)
            SetAlignment(other.GetAlignment());
        if (!GetOutlineLevel().HasValue)
            SetOutlineLevel(other.GetOutlineLevel());
        if (!GetLeftIndent().HasValue)
            SetLeftIndent(other.GetLeftIndent());
        if (!GetRightIndent().HasValue)
            SetRightIndent(other.GetRightIndent());
        if (!GetSpecialIndent().HasValue)
            SetSpecialIndent(other.GetSpecialIndent());
        if (!GetLeftIndentChars().HasValue)
            SetLeftIndentChars(other.GetLeftIndentChars());
        if (!GetRightIndentChars().HasValue)
            SetRightIndentChars(other.GetRightIndentChars());
        if (!GetSpecialIndentChars().HasValue)
            SetSpecialIndentChars(other.GetSpecialIndentChars());
        if (!GetSpaceBefore().HasValue)
            SetSpaceBefore(other.GetSpaceBefore());
        if (!GetSpaceAfter().HasValue)
            SetSpaceAfter(other.GetSpaceAfter());
        if (!GetSpaceBeforeLines().HasValue)
            SetSpaceBeforeLines(other.GetSpaceBeforeLines());
        if (!GetSpaceAfterLines().HasValue)
            SetSpaceAfterLines(other.GetSpaceAfterLines());
        if (!GetLineSpacing().HasValue)
            SetLineSpacing(other.GetLineSpacing());
        if (!GetLineSpacingRule().HasValue)
            SetLineSpacingRule(other.GetLineSpacingRule());

        // Tabs are combined through MergeWith instead of being filled only when unset. GetTabs
        // must be non-null here, because MergeWith is called on it.
        SetTabs(GetTabs().MergeWith(other.GetTabs()));

        if (GetBorders() is null)
            SetBorders(other.GetBorders());
        if (!GetTextDirection().HasValue)
            SetTextDirection(other.GetTextDirection());
        // Written to the field directly, since the frozen check already ran at the top.
        if (!extraFlags.HasValue)
            extraFlags = other.extraFlags;
        if (GetTag() == null)
            SetTag(other.tag);
        if (GetSource() == null)
            SetSource(other.GetSource());
        if (GetListDefinition() == null)
            SetListDefinition(other.GetListDefinition()?.Clone() as AlternateContent);
    }
}
