/*
 * Holds one set of text-run formatting values, including four script fonts, bold, italic, size,
 * underline, strikethrough, language, fill and outline. Every value is nullable, so an unset value
 * stays distinct from an explicit one. Property setters store through the inherited Assign helper,
 * and the four fill and line fields are the ones handed to the base class's freeze and clone
 * passes. Underline fill and underline stroke each pair with a follow-text flag, and setting one
 * side of a pair resets the other. Static delegate fields wrap property accessors, and Equals and
 * GetHashCode cover all thirty-one fields.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#nullable enable

namespace GemBox.DrawingML;

/// <summary>
/// Formatting container built on FreezableObject; the overrides at the end tell the base class
/// which fields to freeze and clone. Equality is defined over field values rather than identity, so
/// two separately built instances with the same settings compare equal and hash alike.
/// </summary>
internal class TextFormatData : FreezableObject, IEquatable<TextFormatData>
{
    /// <summary>
    /// Backing fields are hidden from the debugger, so the public properties, which expose the same
    /// values, are what appears when inspecting an instance. Each field is nullable, and Equals
    /// treats null as its own state, so an unset flag never equals an explicit false.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Identifier? latinFont;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Identifier? eastAsianFont;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Identifier? complexScriptFont;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Identifier? symbolFont;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? bold;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? italic;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? normalizeHeights;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? dirty;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? spellingError;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? kumimoji;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? noProofing;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? smartTagClean;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? rightToLeft;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? underlineFillFollowText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? underlineStrokeFollowText;

    /// <summary>
    /// Integer-valued measurements; the code stores and compares them as given and applies no unit
    /// conversion or range check.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long? size;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long? spacing;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long? kerning;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private UnderlineStyle? underline;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StrikethroughType? strikethrough;

    /// <summary>
    /// The only floating-point field; Equals compares it through Comparisons.NullableEquals rather
    /// than Nullable.Equals, unlike the other value fields.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double? baseline;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CapitalizationType? capitalization;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? alternativeLanguage;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? language;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint? smartTagId;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorFormat2? highlight;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FillStyleBase? fill;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FillStyleBase? underlineFill;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LineFormatData? outline;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LineFormatData? underlineStroke;

    /// <summary>
    /// Arbitrary attached object compared with object.Equals. Unless the tag's type overrides
    /// Equals, two formats match on this field only when they share the same tag instance or both
    /// have none.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object? tag;

    #region Known lambda expressions

    /// <summary>
    /// Static lambdas capture nothing, so each delegate is created once and shared. Callers can
    /// pass a property accessor as a value: for example, BoldGet(format) gives the same result as
    /// format.Bold.
    /// </summary>
    public static readonly Func<TextFormatData, Identifier?> LatinFontGet = static obj => obj.LatinFont;

    public static readonly Func<TextFormatData, Identifier?> EastAsianFontGet = static obj => obj.EastAsianFont;

    public static readonly Func<TextFormatData, Identifier?> ComplexScriptFontGet = static obj => obj.ComplexScriptFont;

    public static readonly Func<TextFormatData, Identifier?> SymbolFontGet = static obj => obj.SymbolFont;

    /// <summary>
    /// Reads through Font, so it yields only the primary name of the Latin font identifier, or null
    /// when no Latin font is set.
    /// </summary>
    public static readonly Func<TextFormatData, string?> FontGet = static obj => obj.Font;

    public static readonly Func<TextFormatData, string?> LanguageGet = static obj => obj.Language;

    /// <summary>
    /// The null-forgiving operator only silences the nullable warning; a null value still reaches
    /// the Font setter and is wrapped in a new Identifier.
    /// </summary>
    public static readonly Action<TextFormatData, string?> FontSet = static (obj, value) => obj.Font = value!;

    public static readonly Func<TextFormatData, bool?> BoldGet = static obj => obj.Bold;

    public static readonly Func<TextFormatData, bool?> ItalicGet = static obj => obj.Italic;

    public static readonly Func<TextFormatData, bool?> NormalizeHeightsGet = static obj => obj.NormalizeHeights;

    public static readonly Action<TextFormatData, bool?> BoldSet = static (obj, value) => obj.Bold = value;

    public static readonly Action<TextFormatData, bool?> ItalicSet = static (obj, value) => obj.Italic = value;

    public static readonly Action<TextFormatData, bool?> NormalizeHeightsSet = static (obj, value) => obj.NormalizeHeights = value;

    public static readonly Func<TextFormatData, long?> SizeGet = static obj => obj.Size;

    public static readonly Func<TextFormatData, long?> SpacingGet = static obj => obj.Spacing;

    public static readonly Func<TextFormatData, long?> KerningGet = static obj => obj.Kerning;

    public static readonly Action<TextFormatData, long?> SizeSet = static (obj, value) => obj.Size = value;

    public static readonly Action<TextFormatData, long?> SpacingSet = static (obj, value) => obj.Spacing = value;

    public static readonly Action<TextFormatData, long?> KerningSet = static (obj, value) => obj.Kerning = value;

    public static readonly Func<TextFormatData, UnderlineStyle?> UnderlineGet = static obj => obj.Underline;

    public static readonly Action<TextFormatData, UnderlineStyle?> UnderlineSet = static (obj, value) => obj.Underline = value;

    public static readonly Func<TextFormatData, StrikethroughType?> StrikethroughGet = static obj => obj.Strikethrough;

    public static readonly Action<TextFormatData, StrikethroughType?> StrikethroughSet = static (obj, value) => obj.Strikethrough = value;

    public static readonly Func<TextFormatData, double?> BaselineGet = static obj => obj.Baseline;

    public static readonly Action<TextFormatData, double?> BaselineSet = static (obj, value) => obj.Baseline = value;

    public static readonly Func<TextFormatData, CapitalizationType?> CapitalizationGet = static obj => obj.Capitalization;

    public static readonly Action<TextFormatData, CapitalizationType?> CapitalizationSet = static (obj, value) => obj.Capitalization = value;

    public static readonly Func<TextFormatData, FillStyleBase?> FillGet = static obj => obj.Fill;

    public static readonly Action<TextFormatData, FillStyleBase?> FillSet = static (obj, value) => obj.Fill = value;

    public static readonly Action<TextFormatData, FillStyleBase?> UnderlineFillSet = static (obj, value) => obj.UnderlineFill = value;

    public static readonly Func<TextFormatData, LineFormatData?> OutlineGet = static obj => obj.Outline;

    public static readonly Action<TextFormatData, LineFormatData?> OutlineSet = static (obj, value) => obj.Outline = value;

    public static readonly Func<TextFormatData, ColorFormat2?> HighlightColorGet = static obj => obj.Highlight;

    public static readonly Action<TextFormatData, ColorFormat2?> HighlightColorSet = static (obj, value) => obj.Highlight = value;

    public static readonly Func<TextFormatData, object?> TagGet = static obj => obj.Tag;

    public static readonly Action<TextFormatData, object?> TagSet = static (obj, value) => obj.Tag = value;

    #endregion

    /// <summary>
    /// The four font identifiers are stored independently; only LatinFont is reachable through the
    /// Font shortcut below.
    /// </summary>
    public Identifier? LatinFont
    {
        get => this.latinFont;
        set => this.Assign(ref this.latinFont, value);
    }

    public Identifier? EastAsianFont
    {
        get => this.eastAsianFont;
        set => this.Assign(ref this.eastAsianFont, value);
    }

    public Identifier? ComplexScriptFont
    {
        get => this.complexScriptFont;
        set => this.Assign(ref this.complexScriptFont, value);
    }

    public Identifier? SymbolFont
    {
        get => this.symbolFont;
        set => this.Assign(ref this.symbolFont, value);
    }

    /// <summary>
    /// Single-string view of LatinFont. Reading and writing are not symmetric: the getter returns
    /// just the primary entry, while the setter replaces the whole identifier.
    /// </summary>
    public string? Font
    {
        get => this.LatinFont?.GetPrimary();
        // Always builds a fresh Identifier, so any other entries the previous Latin font
        // identifier held are dropped. The assignment runs through the LatinFont setter and its
        // Assign call.
        set => this.LatinFont = new Identifier(value);
    }

    public bool? Bold
    {
        get => this.bold;
        set => this.Assign(ref this.bold, value);
    }

    public bool? Italic
    {
        get => this.italic;
        set => this.Assign(ref this.italic, value);
    }

    public long? Size
    {
        get => this.size;
        set => this.Assign(ref this.size, value);
    }

    public UnderlineStyle? Underline
    {
        get => this.underline;
        set => this.Assign(ref this.underline, value);
    }

    public StrikethroughType? Strikethrough
    {
        get => this.strikethrough;
        set => this.Assign(ref this.strikethrough, value);
    }

    public double? Baseline
    {
        get => this.baseline;
        set => this.Assign(ref this.baseline, value);
    }

    public CapitalizationType? Capitalization
    {
        get => this.capitalization;
        set => this.Assign(ref this.capitalization, value);
    }

    public bool? NormalizeHeights
    {
        get => this.normalizeHeights;
        set => this.Assign(ref this.normalizeHeights, value);
    }

    public long? Spacing
    {
        get => this.spacing;
        set => this.Assign(ref this.spacing, value);
    }

    public long? Kerning
    {
        get => this.kerning;
        set => this.Assign(ref this.kerning, value);
    }

    public string? AlternativeLanguage
    {
        get => this.alternativeLanguage;
        set => this.Assign(ref this.alternativeLanguage, value);
    }

    public bool? Dirty
    {
        get => this.dirty;
        set => this.Assign(ref this.dirty, value);
    }

    public bool? SpellingError
    {
        get => this.spellingError;
        set => this.Assign(ref this.spellingError, value);
    }

    public bool? Kumimoji
    {
        get => this.kumimoji;
        set => this.Assign(ref this.kumimoji, value);
    }

    public string? Language
    {
        get => this.language;
        set => this.Assign(ref this.language, value);
    }

    public bool? NoProofing
    {
        get => this.noProofing;
        set => this.Assign(ref this.noProofing, value);
    }

    public bool? SmartTagClean
    {
        get => this.smartTagClean;
        set => this.Assign(ref this.smartTagClean, value);
    }

    public uint? SmartTagId
    {
        get => this.smartTagId;
        set => this.Assign(ref this.smartTagId, value);
    }

    public ColorFormat2? Highlight
    {
        get => this.highlight;
        set => this.Assign(ref this.highlight, value);
    }

    public bool? RightToLeft
    {
        get => this.rightToLeft;
        set => this.Assign(ref this.rightToLeft, value);
    }

    public FillStyleBase? Fill
    {
        get => this.fill;
        set => this.Assign(ref this.fill, value);
    }

    /// <summary>
    /// Explicit underline fill; it excludes UnderlineFillFollowText, and the two setters keep at
    /// most one of them set.
    /// </summary>
    public FillStyleBase? UnderlineFill
    {
        get => this.underlineFill;
        set
        {
            this.Assign(ref this.underlineFill, value);
            // Written directly rather than through Assign: an explicit fill overrides any earlier
            // follow-text choice, so the flag returns to unset. Example: after
            // UnderlineFillFollowText = true, setting UnderlineFill to some fill f leaves the flag
            // null and f stored.
            this.underlineFillFollowText = null;
        }
    }

    /// <summary>
    /// Picks the effective underline fill. When the follow flag is exactly true, the resolver is
    /// invoked and the stored field is ignored; the resolver is not called otherwise. For false or
    /// null, the stored underlineFill is returned, which may itself be null.
    /// </summary>
    public FillStyleBase? GetUnderlineFill(Func<FillStyleBase?> fillResolver) =>
        this.underlineFillFollowText == true ? fillResolver() : this.underlineFill;

    public LineFormatData? Outline
    {
        get => this.outline;
        set => this.Assign(ref this.outline, value);
    }

    /// <summary>
    /// Same pairing as UnderlineFill: setting an explicit stroke resets UnderlineStrokeFollowText
    /// to null.
    /// </summary>
    public LineFormatData? UnderlineStroke
    {
        get => this.underlineStroke;
        set
        {
            this.Assign(ref this.underlineStroke, value);
            this.underlineStrokeFollowText = null;
        }
    }

    /// <summary>
    /// Assigning this flag with any value, including false or null, discards the stored underline
    /// fill. Switching the flag off therefore does not restore an earlier explicit fill. Example:
    /// UnderlineFill = f, then UnderlineFillFollowText = false leaves underlineFill null, and
    /// GetUnderlineFill returns null.
    /// </summary>
    public bool? UnderlineFillFollowText
    {
        get => this.underlineFillFollowText;
        set
        {
            this.Assign(ref this.underlineFillFollowText, value);
            this.underlineFill = null;
        }
    }

    /// <summary>
    /// Mirrors UnderlineFillFollowText for the stroke: any assignment, whatever its value, clears
    /// underlineStroke.
    /// </summary>
    public bool? UnderlineStrokeFollowText
    {
        get => this.underlineStrokeFollowText;
        set
        {
            this.Assign(ref this.underlineStrokeFollowText, value);
            this.underlineStroke = null;
        }
    }

    public object? Tag
    {
        get => this.tag;
        set => this.Assign(ref this.tag, value);
    }

    /// <summary>
    /// Only the four fields of types FillStyleBase and LineFormatData are passed to FreezeField. A
    /// new field of a mutable formatting type needs a line here and in CloneMutableFields to get
    /// the same handling from the base class.
    /// </summary>
    protected override void FreezeMutableFields(object? context)
    {
        FreezeField(ref this.fill, context);
        FreezeField(ref this.outline, context);
        FreezeField(ref this.underlineFill, context);
        FreezeField(ref this.underlineStroke, context);
    }

    /// <summary>
    /// Lists the same four fields as FreezeMutableFields; keeping the two lists identical means
    /// freezing and cloning act on the same sub-objects.
    /// </summary>
    protected override void CloneMutableFields()
    {
        CloneField(ref this.fill);
        CloneField(ref this.outline);
        CloneField(ref this.underlineFill);
        CloneField(ref this.underlineStroke);
    }

    /// <summary>
    /// Any argument that is not a TextFormatData, null included, yields false; otherwise the typed
    /// overload decides.
    /// </summary>
    public override bool Equals(object? obj) => obj is TextFormatData other && this.Equals(other);

    public bool Equals(TextFormatData? other)
    {
        // Identity short-circuit skips the thirty-one comparisons when an instance is compared
        // with itself.
        if (ReferenceEquals(this, other))
            return true;

        // Compares backing fields, not properties, so derived views such as Font and
        // GetUnderlineFill play no part. Two formats that resolve to the same underline fill still
        // differ if one stores it explicitly and the other sets the follow flag. Strings use
        // ordinal string equality; the fill and line objects go through
        // EqualityExtensions.EqualsSafe; highlight and tag go through object.Equals.
        return other is not null &&
            this.latinFont == other.latinFont &&
            this.eastAsianFont == other.eastAsianFont &&
            this.complexScriptFont == other.complexScriptFont &&
            this.symbolFont == other.symbolFont &&
            Nullable.Equals(this.bold, other.bold) &&
            Nullable.Equals(this.italic, other.italic) &&
            Nullable.Equals(this.size, other.size) &&
            Nullable.Equals(this.underline, other.underline) &&
            Nullable.Equals(this.strikethrough, other.strikethrough) &&
            Comparisons.NullableEquals(this.baseline, other.baseline) &&
            Nullable.Equals(this.capitalization, other.capitalization) &&
            Nullable.Equals(this.normalizeHeights, other.normalizeHeights) &&
            Nullable.Equals(this.spacing, other.spacing) &&
            Nullable.Equals(this.kerning, other.kerning) &&
            this.alternativeLanguage == other.alternativeLanguage &&
            Nullable.Equals(this.dirty, other.dirty) &&
            Nullable.Equals(this.spellingError, other.spellingError) &&
            Nullable.Equals(this.kumimoji, other.kumimoji) &&
            this.language == other.language &&
            Nullable.Equals(this.noProofing, other.noProofing) &&
            Nullable.Equals(this.smartTagClean, other.smartTagClean) &&
            Nullable.Equals(this.smartTagId, other.smartTagId) &&
            Equals(this.highlight, other.highlight) &&
            Nullable.Equals(this.rightToLeft, other.rightToLeft) &&
            Nullable.Equals(this.underlineFillFollowText, other.underlineFillFollowText) &&
            Nullable.Equals(this.underlineStrokeFollowText, other.underlineStrokeFollowText) &&
            EqualityExtensions.EqualsSafe(this.fill, other.fill) &&
            EqualityExtensions.EqualsSafe(this.outline, other.outline) &&
            EqualityExtensions.EqualsSafe(this.underlineFill, other.underlineFill) &&
            EqualityExtensions.EqualsSafe(this.underlineStroke, other.underlineStroke) &&
            Equals(this.tag, other.tag);
    }

    /// <summary>
    /// Hashes the same thirty-one fields that Equals compares, so equal instances produce equal
    /// hashes; any field added to Equals belongs here too. Setters change the fields the hash is
    /// built from, so an instance must not be modified while it serves as a dictionary key.
    /// </summary>
    public override int GetHashCode()
    {
        // Each field contributes one term to the builder, in the same order as the comparisons in
        // Equals.
        HashCodeBuilder hashCode = new();

        hashCode.Add(this.latinFont.GetHashCode());
        hashCode.Add(this.eastAsianFont.GetHashCode());
        hashCode.Add(this.complexScriptFont.GetHashCode());
        hashCode.Add(this.symbolFont.GetHashCode());
        // Nullable value types hash null as zero, so an unset bool and an explicit false add the
        // same term here; Equals still tells them apart.
        hashCode.Add(this.bold.GetHashCode());
        hashCode.Add(this.italic.GetHashCode());
        hashCode.Add(this.size.GetHashCode());
        hashCode.Add(this.underline.GetHashCode());
        hashCode.Add(this.strikethrough.GetHashCode());
        hashCode.Add(this.baseline.GetHashCode());
        hashCode.Add(this.capitalization.GetHashCode());
        hashCode.Add(this.normalizeHeights.GetHashCode());
        hashCode.Add(this.spacing.GetHashCode());
        hashCode.Add(this.kerning.GetHashCode());
        // The strings, highlight, the fill and line objects and the tag are hashed through
        // EqualityExtensions.GetSafeHashCode, matching the EqualsSafe and object.Equals calls used
        // for them in Equals.
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.alternativeLanguage));
        hashCode.Add(this.dirty.GetHashCode());
        hashCode.Add(this.spellingError.GetHashCode());
        hashCode.Add(this.kumimoji.GetHashCode());
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.language));
        hashCode.Add(this.noProofing.GetHashCode());
        hashCode.Add(this.smartTagClean.GetHashCode());
        hashCode.Add(this.smartTagId.GetHashCode());
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.highlight));
        hashCode.Add(this.rightToLeft.GetHashCode());
        hashCode.Add(this.underlineFillFollowText.GetHashCode());
        hashCode.Add(this.underlineStrokeFollowText.GetHashCode());
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.fill));
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.outline));
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.underlineFill));
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.underlineStroke));
        hashCode.Add(EqualityExtensions.GetSafeHashCode(this.tag));

        // The accumulated builder becomes the final int through its explicit conversion.
        return (int)hashCode;
    }
}
