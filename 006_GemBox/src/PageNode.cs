/*
 * Wraps a PDF dictionary as the root node of a page-level tree and implements IXRefHost over that
 * same dictionary and document. Static key descriptors define the entries it reads and writes, and
 * each descriptor has a type, a minimum version and requirement flags. The node can attach to an
 * existing document or create its own PdfDocument around a new dictionary. Execute loads the
 * entries in KnownKeys. The dimension array is checked more strictly when an attributes dictionary
 * is present, so ResolveAttributes runs before the dimension check in ResolveDimensions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

internal sealed partial class PageNode : ComponentBase, IXRefHost
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDocument document;
    /// <summary>
    /// Links the existing dictionary back to this node through cyty and registers it with the given
    /// document through cqdw.
    /// </summary>
    internal PageNode(PdfDictionary alloc, PdfDocument coder)
    {
        dictionary = alloc;
        dictionary.cyty = this;

        document = coder;
        document.cqdw(dictionary);
    }

    /// <summary>
    /// Builds a fresh empty dictionary and a new PdfDocument that owns it, instead of registering
    /// with an existing document.
    /// </summary>
    internal PageNode(DocumentHandle ioEntries)
    {
        dictionary = PdfDictionary.Create();
        dictionary.cyty = this;

        document = new PdfDocument(ioEntries, dictionary, false);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor Count = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922898), PdfObjectType2.Number, 0x33, PdfVersion.PDF_1_0, PdfRequirement.Required | PdfRequirement.Direct);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor Duration = new PdfKeyDescriptor(ResourceStrings.GetString(-1864724299), PdfObjectType2.Number, 0x33, PdfVersion.PDF_1_0, PdfRequirement.Direct);
    /// <summary>
    /// Dimensions and OptionalDimensions are built from the same resource string but have different
    /// requirement flags. ResolveDimensions chooses between them depending on whether attributes
    /// exist.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor Dimensions = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708453), PdfObjectType2.Array, 0x33, PdfVersion.PDF_1_1, PdfRequirement.Required | PdfRequirement.Direct);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor StreamOffset = new PdfKeyDescriptor(ResourceStrings.GetString(-1864724234), PdfObjectType2.Number, 0x3b, PdfVersion.PDF_1_5, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor Resources = new PdfKeyDescriptor(ResourceStrings.GetString(-1864713067), PdfObjectType2.Dictionary, 0x33, PdfVersion.PDF_1_0, PdfRequirement.Required | PdfRequirement.Indirect);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor Attributes = new PdfKeyDescriptor(ResourceStrings.GetString(-1864724232), PdfObjectType2.Dictionary, 0x33, PdfVersion.PDF_1_1, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor Metadata = new PdfKeyDescriptor(ResourceStrings.GetString(-1864905397), PdfObjectType2.Dictionary, 0x33, PdfVersion.PDF_1_0, PdfRequirement.Indirect);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor OptionalDimensions = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708453), PdfObjectType2.Array, 0x33, PdfVersion.PDF_1_1, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper RequiredDimensionEntry = new RequirementWrapper(PdfObjectType2.String, 0x33, PdfRequirement.Required | PdfRequirement.Direct);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RequirementWrapper DimensionEntry = new RequirementWrapper(PdfObjectType2.String, 0x33, PdfRequirement.Required);

    /// <summary>
    /// Holds the resolved keys of the five descriptors from EnumerateKnownKeys. The set is built
    /// once and passed to LoadKeys by Execute.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ICollection<Utf8Sequence> KnownKeys = new HashSet<Utf8Sequence>(EnumerateKnownKeys().Select(key => key.cgpn()));

    static IEnumerable<PdfKeyDescriptor> EnumerateKnownKeys()
    {
        yield return Count;
        yield return Duration;
        yield return Attributes;
        yield return OptionalDimensions;
        yield return StreamOffset;
    }

    internal override DataSource2 Source { get { return dictionary; } }

    internal override PdfDictionary GetDictionary() { return dictionary; }

    private protected override bool IsRootNode() { return true; }

    internal override PdfDocument GetDocument() { return document; }

    internal void SetCount(int count)
    {
        // Zero is accepted and only negative counts throw. For example, 3 is stored as
        // CachedNumber.FromInt32(3).
        if (count < 0) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864724246), count, ResourceStrings.GetString(-1864961970));
        dictionary.SetInheritableValue(Count, CachedNumber.FromInt32(count));
    }

    internal void SetDuration(long? duration)
    {
        // A null duration compares as not less than zero, so it passes the check and clears the
        // value. A negative value throws.
        if (duration < 0) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864724257), duration, ResourceStrings.GetString(-1864961970));
        dictionary.SetInheritableValue(Duration, duration.HasValue ? CachedNumber.FromInt64(duration.Value) : null);
    }

    public PdfDictionary GetResources() { return (PdfDictionary)dictionary.GetInheritableValue(Resources); }

    public PdfDictionary GetAttributes() { return ResolveAttributes(dictionary); }

    public PdfDictionary GetMetadata() { return (PdfDictionary)dictionary.GetInheritableValue(Metadata); }

    public PdfArray GetDimensions() { return ResolveDimensions(this, dictionary); }

    internal override void Execute()
    {
        // cptu runs before the known keys are loaded.
        dictionary.cptu();
        dictionary.LoadKeys(KnownKeys);
    }

    public override string ToString() => StringFormatter.amed(ResourceStrings.GetString(-1864724284), __nb895ec34fe6101546bbe5978());

    internal static PdfDictionary ResolveAttributes(PdfDictionary ioEntries)
    {
        Operand baseEntry;
        // An indirect attributes entry whose value has not been read yet is loaded inside a raw
        // scope taken from the owning document. The scope is disposed right after loading, and
        // only then is the inheritable value read.
        if (ioEntries.TryGetValue(Attributes.cgpn(), out baseEntry) && baseEntry.IsIndirect())
        {
            IndirectObject entry = (IndirectObject)baseEntry;
            if (entry.HasValue() == false)
                using (var rawScope = entry.Document.czfr.comm().ccox().BeginRawScope())
                    entry.EnsureValueLoaded();
        }

        return (PdfDictionary)ioEntries.GetInheritableValue(Attributes);
    }

    internal static PdfArray ResolveDimensions(IXRefHost host, PdfDictionary ioEntries)
    {
        PdfDictionary actualEntry = host.GetAttributes();
        // When no attributes dictionary exists, the optional descriptor and the looser entry rule
        // are used. When one exists, the required descriptor is used and true is passed as the
        // encrypted flag.
        return ValidateDimensions((PdfArray)ioEntries.GetInheritableValue(actualEntry == null ? OptionalDimensions : Dimensions), actualEntry != null, ioEntries);
    }
    internal static PdfArray ValidateDimensions(PdfArray id, bool encrypted, PdfDictionary ioEntries)
    {
        if (id != null)
        {
            // A null array passes unchecked. Any other array must hold exactly two entries, so an
            // array of three throws InvalidFieldValueException naming the descriptor that was
            // selected.
            if (id.Count != 2)
                throw new InvalidFieldValueException(ErrorMessages2.cemp(2), (encrypted ? Dimensions : OptionalDimensions), ioEntries, id);

            // Each of the two entries is checked by crgt against the chosen wrapper. The encrypted
            // case uses the wrapper that also demands direct values.
            RequirementWrapper str = encrypted ? RequiredDimensionEntry : DimensionEntry;
            crgt(id, 0, str);
            crgt(id, 1, str);
        }

        return id;
    }

    #region IXRefHost Members

    /// <summary>
    /// The explicit IXRefHost members expose the same dictionary and document as the class members,
    /// and Execute forwards to the override.
    /// </summary>
    PdfDictionary IXRefHost.GetEntries()
    {
        return dictionary;
    }

    PdfDocument IXRefHost.GetDocument()
    {
        return document;
    }

    void IXRefHost.Execute()
    {
        Execute();
    }

    #endregion
}
