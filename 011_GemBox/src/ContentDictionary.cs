/*
 * Wraps a PDF dictionary together with the Document4 it belongs to. Static VersionedName and
 * TypedEntry descriptors give each key's expected object type, a PDF version and reference flags.
 * Both constructors store the dictionary in sdv and point its cfcv back at this wrapper. The first
 * constructor takes an existing dictionary and hands it to the document's pgt; the second builds
 * both around a DataNode. Setters check and write numeric entries, getters read typed entries, and
 * GetBounds uses a stricter rule for the bounds array when extra data is present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class ContentDictionary : PendingOperation2, NodeDescriptor {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Document4 document;

    internal ContentDictionary(
        PdfDictionary dictionary,
        Document4 document
    ) {
        // Links both ways: the wrapper reaches the dictionary through sdv, and the dictionary
        // reaches the wrapper through cfcv.
        this.sdv = dictionary;
        this.sdv.cfcv = this;
        this.document = document;
        this.document.pgt(this.sdv);
    }

    /// <summary>
    /// Used when no dictionary exists yet: the dictionary comes from PdfDictionary.bika, and a new
    /// Document4 is made from the node with false as its third argument.
    /// </summary>
    internal ContentDictionary(DataNode node) {
        this.sdv = PdfDictionary.bika();
        this.sdv.cfcv = this;
        this.document = new Document4(node, this.sdv, false);
    }

    /// <summary>
    /// Descriptor for a required, direct numeric entry; SetIndex writes it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName IndexKey = new VersionedName(
        StringTable.bvwc(-1060905710),
        PdfObjectType.Number,
        51,
        PdfVersion.PDF_1_0,
        ReferenceFlags.Required | ReferenceFlags.Direct
    );
    /// <summary>
    /// Direct numeric entry that is not marked required; SetPosition writes it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName PositionKey = new VersionedName(
        StringTable.bvwc(-1061112499),
        PdfObjectType.Number,
        51,
        PdfVersion.PDF_1_0,
        ReferenceFlags.Direct
    );
    /// <summary>
    /// Uses the same StringTable entry as OptionalBounds but is required and direct. GetBounds
    /// picks it only when extra data is present.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName RequiredBounds = new VersionedName(
        StringTable.bvwc(-1061105768),
        PdfObjectType.Array,
        51,
        PdfVersion.PDF_1_1,
        ReferenceFlags.Required | ReferenceFlags.Direct
    );
    /// <summary>
    /// Optional numeric entry from PDF 1.5. It is listed in KeyNames but has no accessor here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName ExtendedKey = new VersionedName(
        StringTable.bvwc(-1061112180),
        PdfObjectType.Number,
        59,
        PdfVersion.PDF_1_5,
        ReferenceFlags.Optional
    );

    /// <summary>
    /// Required and indirect. GetResources casts whatever biky returns for it to PdfDictionary.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName Resources = new VersionedName(
        StringTable.bvwc(-1061105399),
        PdfObjectType.Dictionary,
        51,
        PdfVersion.PDF_1_0,
        ReferenceFlags.Required | ReferenceFlags.Indirect
    );
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName ExtraData = new VersionedName(
        StringTable.bvwc(-1061112190),
        PdfObjectType.Dictionary,
        51,
        PdfVersion.PDF_1_1,
        ReferenceFlags.Optional
    );
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName Contents = new VersionedName(
        StringTable.bvwc(-1061112176),
        PdfObjectType.Dictionary,
        51,
        PdfVersion.PDF_1_0,
        ReferenceFlags.Indirect
    );
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName OptionalBounds = new VersionedName(
        StringTable.bvwc(-1061105768),
        PdfObjectType.Array,
        51,
        PdfVersion.PDF_1_1,
        ReferenceFlags.Optional
    );

    /// <summary>
    /// ValidateBounds checks both bounds items against this descriptor, which needs a direct
    /// string, when extra data exists. Otherwise it uses RequiredName, which does not demand a
    /// direct string.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly TypedEntry StrictName = new TypedEntry(
        PdfObjectType.String,
        51,
        ReferenceFlags.Required | ReferenceFlags.Direct
    );
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TypedEntry RequiredName = new TypedEntry(
        PdfObjectType.String,
        51,
        ReferenceFlags.Required
    );

    /// <summary>
    /// This field is declared after the descriptors it reads, and static initializers run in
    /// textual order. Moving it above them would make GetKeys yield nulls, and GetName would then
    /// be called on null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly System.Collections.Generic.ICollection<BinarySequence> KeyNames = new HashSet<BinarySequence>(GetKeys().Select(key => key.GetName()));

    /// <summary>
    /// Resources, Contents and RequiredBounds are not among the yielded keys.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<VersionedName> GetKeys() {
        yield return IndexKey;
        yield return PositionKey;
        yield return ExtraData;
        yield return OptionalBounds;
        yield return ExtendedKey;
    }

    internal override ObjectSource Source => this.sdv;

    internal override PdfDictionary GetDictionary() => this.sdv;

    private protected override bool SupportsIndirect() => true;

    internal override Document4 GetWriter() => this.document;

    /// <summary>
    /// Negative values throw; zero is accepted.
    /// </summary>
    internal void SetIndex(int value) {
        if (value < 0)
            throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061112085), value, StringTable.bvwc(-1060900555));

        this.sdv.bikz(IndexKey, PdfInteger.bqgf(value));
    }

    /// <summary>
    /// A null long? compared with 0L gives false, so null skips the check and is passed on as null;
    /// a negative value throws.
    /// </summary>
    internal void SetPosition(long? value) {
        if (value < 0L)
            throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061112066), value, StringTable.bvwc(-1060900555));

        this.sdv.bikz(PositionKey, (value == null) ? null : (PdfInteger.bqgf(value.Value)));
    }

    public PdfDictionary GetResources() => (PdfDictionary)this.sdv.biky(Resources);
    public PdfDictionary GetExtraData() => GetExtraData(this.sdv);
    public PdfDictionary GetContents() => (PdfDictionary)this.sdv.biky(Contents);
    public PdfArray GetBounds() => GetBounds(this, this.sdv);

    /// <summary>
    /// Locks the dictionary's children shallowly before passing KeyNames to bilb.
    /// </summary>
    internal override void __n4e8699a0dfbe73540fa270f3() {
        var dictionary = this.sdv;

        dictionary.LockChildrenShallow();
        dictionary.bilb(KeyNames);
    }

    public override string ToString() => RangeFormatter.bqkn(StringTable.bvwc(-1061112079), __nbaf4282cbf1f4735f7606ee7());

    /// <summary>
    /// When the entry exists and its value passes __naf5656e6cf3187def325bf9a, the value is cast to
    /// IndirectObject. If it has no value yet, it is resolved inside an EnterRawMode scope that is
    /// disposed right afterwards. The entry is then read through biky and cast.
    /// </summary>
    internal static PdfDictionary GetExtraData(PdfDictionary dictionary) {
        if (dictionary.TryGetValue(ExtraData.GetName(), out var value) && value.__naf5656e6cf3187def325bf9a()) {
            var reference = (IndirectObject)value;

            if (!reference.HasValue())
                using (var scope = reference.Document.cfbk.Context().uym().EnterRawMode())
                    reference.EnsureResolved();
        }

        return (PdfDictionary)dictionary.biky(ExtraData);
    }

    /// <summary>
    /// Example: if node.GetExtraData returns a dictionary, the array is read with RequiredBounds
    /// and checked with StrictName; if it returns null, OptionalBounds and RequiredName are used
    /// instead.
    /// </summary>
    internal static PdfArray GetBounds(NodeDescriptor node, PdfDictionary dictionary) {
        var extraData = node.GetExtraData();

        return ValidateBounds((PdfArray)dictionary.biky(extraData is not null ? RequiredBounds : OptionalBounds), (extraData is not null), dictionary);
    }

    /// <summary>
    /// A null array is returned unchanged. Any other array must hold exactly two items; a
    /// three-item array, for example, throws SchemaLink naming the descriptor that hasExtraData
    /// selects. Items 0 and 1 are then each checked by see.
    /// </summary>
    internal static PdfArray ValidateBounds(PdfArray bounds, bool hasExtraData, PdfDictionary dictionary) {
        if (bounds is not null) {
            if (bounds.Count != 2)
                throw new SchemaLink(MessageFormatter2.nza((object)2), (hasExtraData ? RequiredBounds : OptionalBounds), dictionary, bounds);

            var entry = hasExtraData ? StrictName : RequiredName;

            see(bounds, 0, entry);
            see(bounds, 1, entry);
        }

        return bounds;
    }

    /// <summary>
    /// The explicit interface members forward to the same dictionary, document and lock method as
    /// the class members.
    /// </summary>
    PdfDictionary NodeDescriptor.__n0d8e5e3c3b12b1168780a410() => sdv;
    Document4 NodeDescriptor.GetWriter() => document;
    void NodeDescriptor.__n4e8699a0dfbe73540fa270f3() => __n4e8699a0dfbe73540fa270f3();
}
