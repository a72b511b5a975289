/// <summary>
/// Wraps a PdfDictionary2 store holding two entries, written through static ValueDescriptors: a
/// name converted from a PdfVersion, and a number. The static constructor registers a factory, so
/// existing stores can be wrapped without the public constructor.
/// </summary>
internal sealed class PdfDictionaryEntry : EncodingBase
{
    /// <summary>
    /// Links the store back to this wrapper through its Parent property.
    /// </summary>
    private PdfDictionaryEntry(PdfDictionary2 store)
    {
        bwwj = store;
        bwwj.Parent = this;
    }

    /// <summary>
    /// Creates a fresh store with PdfDictionary2.araa(2), then writes both entries.
    /// </summary>
    public PdfDictionaryEntry(PdfVersion version, int number) : this(PdfDictionary2.araa(2))
    {
        SetVersion(version);
        SetNumber(number);
    }

    internal override ObjectCollectionBase Source
    {
        get => bwwj;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary2 GetStore() => bwwj;

    public void SetVersion(PdfVersion version)
    {
        bwwj.araz(nameEntry, ColorConverter.aroc<PdfVersion>(version));
    }

    public void SetNumber(int number)
    {
        bwwj.araz(numberEntry, CachedNumber.ValueOf(number));
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfName TypeName = PdfName.buvp(StringTable.GetLabel(-535546525));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor nameEntry = new ValueDescriptor(StringTable.GetLabel(-535546722), ObjectType.Name, 116, PdfVersion.PDF_1_0, PdfRequirement.FDF_PDF, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor numberEntry = new ValueDescriptor(StringTable.GetLabel(-535546752), ObjectType.Number, 116, PdfVersion.PDF_1_0, PdfRequirement.FDF_PDF, null);

    static PdfDictionaryEntry()
    {
        // The registered factory wraps an existing store through the private constructor and
        // writes no entries.
        ObjectCollectionBase.RegisterHelper(ControlFactories.shx<PdfDictionaryEntry>(store => new PdfDictionaryEntry(store)));
    }
}
