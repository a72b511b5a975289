/*
 * Wraps a PDF dictionary and exposes typed setters and getters for a fixed set of entries. The
 * static constructor registers a factory with ObjectSource, so an existing dictionary can be
 * wrapped through the private constructor, and that constructor makes the dictionary point back to
 * its wrapper through Owner. Each setter writes under one of the key descriptors below. A setter
 * that receives its default value stores null for that key, so no entry is written for the
 * default.
 */
using System.Diagnostics;

internal sealed class FormFieldSettings : ObjectBase
{
    /// <summary>
    /// Key descriptors used by the setters; each pairs an entry name with the PdfObjectType its
    /// value is written as.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName flagsKey = new VersionedName("JBIG2Globals", PdfObjectType.Name, 76, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName alignmentKey = new VersionedName("DecodeParms", PdfObjectType.Name, 76, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName maxLengthKey = new VersionedName(StringTable.bvwc(-1060757490), PdfObjectType.Number, 76, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName visibleKey = new VersionedName("EmbeddedFile", PdfObjectType.Boolean, 77, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    /// <summary>
    /// Registering a dictionary factory lets ObjectSource produce a FormFieldSettings whenever it
    /// needs to wrap a matching dictionary.
    /// </summary>
    static FormFieldSettings()
    {
        ObjectSource.Register(PdfObjectFactory.ForDictionary<FormFieldSettings>(static (source) => new FormFieldSettings(source)));
    }

    /// <summary>
    /// The Owner back-reference ties the dictionary to this wrapper, so code that holds only the
    /// dictionary can reach its wrapper.
    /// </summary>
    private FormFieldSettings(PdfDictionary source)
    {
        base.dictionary = source;
        this.dictionary.Owner = this;
    }

    /// <summary>
    /// Starts from a newly created dictionary rather than wrapping an existing one.
    /// </summary>
    public FormFieldSettings()
        : this(PdfDictionary.Create(3))
    {
    }

    internal sealed override ObjectSource Source => this.dictionary;

    internal sealed override PdfDictionary GetContext() => this.dictionary;

    internal override PdfObjectType2 GetCryptFilter() =>
        PdfObjectHelper
            .GetTypedEntry(this.dictionary, false, true, PdfObjectType2.CryptFilter)
            .Value;

    internal override void SetCryptFilter(PdfObjectType2 value) =>
        PdfObjectHelper.SetTypedEntry(this.dictionary, value, false, PdfObjectType2.CryptFilter);

    /// <summary>
    /// CryptMethod.None stores null and so drops the entry. Any other value is written as the code
    /// EnumMapper.ToInvCode returns for it.
    /// </summary>
    public void SetFlags(CryptMethod value) =>
        this.dictionary.SetValue(flagsKey, value == CryptMethod.None ? null : EnumMapper.ToInvCode<CryptMethod>(value));

    /// <summary>
    /// Same pattern as SetFlags: FieldAlignment.None stores null, and other values are mapped
    /// through EnumMapper.
    /// </summary>
    public void SetAlignment(FieldAlignment value) =>
        this.dictionary.SetValue(alignmentKey, value == FieldAlignment.None ? null : EnumMapper.ToInvCode<FieldAlignment>(value));

    public void SetMaxLength(int? value) =>
        this.dictionary.SetValue(maxLengthKey, PdfInteger.FromNullable(value));

    /// <summary>
    /// A missing entry, or one that is not a BooleanValue, reads as true.
    /// </summary>
    public bool IsVisible() =>
        (this.dictionary.GetValue(visibleKey) as BooleanValue)?.GetBoolValue() ?? true;

    /// <summary>
    /// Only false is written. Setting true stores null, so a visible field carries no entry and
    /// IsVisible falls back to its default of true.
    /// </summary>
    public void SetVisible(bool value) =>
        this.dictionary.SetValue(visibleKey, value ? null : BooleanValue.GetFalse());
}
