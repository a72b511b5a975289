/*
 * Wraps a PDF dictionary that describes a signature or document timestamp. Its entries are read
 * and written through static key descriptors built once in the static constructor, which also
 * registers a factory that wraps a PdfDictionary in this class. A parsed form of the Contents
 * entry is cached in signature; SetContents and TryWriteSignature clear it so GetSignature
 * rebuilds it. ApplyTimestamp needs Contents to exist, which ReserveSignatureSpace provides, and
 * leaves an empty ByteRange array behind. ComputeDigest and TryWriteSignature both turn ByteRange
 * into positions in the document's underlying stream and open a SubrangeStream over them: the
 * first hashes those bytes, the second signs them and writes the result back through a second
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class SignatureDictionary : ObjectBase {
#nullable enable
    /// <summary>
    /// These are the only object type values that GetSubFilterKind and SetSubFilterKind accept.
    /// </summary>
    private static readonly PdfObjectType2[] supportedTypes;
    private static readonly VersionedName filterKey;
    private static readonly VersionedName subFilterKey;
    private static readonly VersionedName certificatesKey;
    private static readonly VersionedName byteRangeKey;
    private static readonly VersionedName referencesKey;
    private static readonly VersionedName reasonKey;
    private static readonly VersionedName signingTimeKey;
    private static readonly VersionedName locationKey;
    private static readonly VersionedName signerNameKey;
    private static readonly VersionedName contactInfoKey;
    private static readonly VersionedName buildPropertiesKey;
    internal static readonly VersionedName ContentsKey;
    /// <summary>
    /// Initialize writes this to the filter entry, so dictionaries made by Create start with it.
    /// </summary>
    private static readonly BinarySequence defaultFilter;
    /// <summary>
    /// GetSignature builds this lazily from Contents; null means it is rebuilt on the next call.
    /// </summary>
    private BaseObject? signature;

    /// <summary>
    /// Each key records its name, value type, a numeric argument, the PDF version that introduced
    /// it and whether it is required. The certificates and Contents keys are the required ones, and
    /// the references and build properties keys date from PDF 1.5.
    /// </summary>
    static SignatureDictionary() {
        supportedTypes = [PdfObjectType2.Sig, PdfObjectType2.DocTimeStamp];
        filterKey = new(StringTable.GetString(-1061115891), PdfObjectType.Name, 475, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        subFilterKey = new(StringTable.GetString(-1061115902), PdfObjectType.Name, 475, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        certificatesKey = new(StringTable.GetString(-1060767481), PdfObjectType.StringOrArray, 476, PdfVersion.PDF_1_0, ReferenceFlags.Required, default);
        byteRangeKey = new(StringTable.GetString(-1061115886), PdfObjectType.Array, 476, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        referencesKey = new(StringTable.GetString(-1060772215), PdfObjectType.Array, 476, PdfVersion.PDF_1_5, ReferenceFlags.Optional, default);
        reasonKey = new(StringTable.GetString(-1060955568), PdfObjectType.String, 476, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        signingTimeKey = new(StringTable.GetString(-1060729938), PdfObjectType.String, 476, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        locationKey = new(StringTable.GetString(-1061115806), PdfObjectType.String, 476, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        signerNameKey = new(StringTable.GetString(-1061115791), PdfObjectType.String, 476, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        contactInfoKey = new(StringTable.GetString(-1061115834), PdfObjectType.String, 476, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default);
        buildPropertiesKey = new(StringTable.GetString(-1061115824), PdfObjectType.Dictionary, 477, PdfVersion.PDF_1_5, ReferenceFlags.Optional, default);
        ContentsKey = new(StringTable.GetString(-1060936702), PdfObjectType.String, 476, PdfVersion.PDF_1_0, ReferenceFlags.Required, default);
        defaultFilter = BinarySequence.Intern(StringTable.GetString(-1061115487));
        ObjectSource.Register(PdfObjectFactory.ForDictionary<SignatureDictionary>(static (PdfDictionary a) => new SignatureDictionary(a)));
    }

    private SignatureDictionary(PdfDictionary a) {
        pdfDictionary = a;
        // Sets the dictionary's Owner to this wrapper. GetVerificationResult uses the same Owner
        // property, on the root, to find the PdfDocument.
        pdfDictionary.Owner = this;
    }

    internal override ObjectSource Source => pdfDictionary;

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary GetDictionary() {
        return pdfDictionary;
    }

    internal static SignatureDictionary Create() {
        var result = new SignatureDictionary(PdfDictionary.CreateIndirect(0));
        // Initialize writes the default filter, which the private constructor alone does not.
        result.Initialize();
        return result;
    }

    internal override void Initialize() {
        pdfDictionary.SetValue(filterKey, defaultFilter);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override PdfObjectType2 GetSubFilterKind() {
        return PdfObjectHelper.GetObjectType(this, false, supportedTypes);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override void SetSubFilterKind(PdfObjectType2 a) {
        PdfObjectHelper.SetObjectType(this, a, false, supportedTypes);
    }

    internal void SetSubFilterFormat(SignatureSubFilter a) {
        pdfDictionary.SetValue(subFilterKey, EnumMapper.ToInvCode(a));
    }

    public BaseObject GetSignature() {
        // The result is cached, and its type depends on the subfilter. PKCS1 pairs the bytes with
        // the certificates entry, RFC3161 keeps them as a raw stream object, and any other value
        // gets a plain BaseObject.
        if (signature == null) {
            var data = GetContents().GetSegment().ToArray();
            var subFilter = GetSubFilter();
            if (subFilter == SignatureSubFilter.PKCS1)
                signature = new SignatureVerifier2(data, GetCertificates());
            else if (subFilter == SignatureSubFilter.RFC3161)
                signature = new RawStreamObject(data);
            else
                signature = new BaseObject(data);
        }
        return signature;
    }

    internal void SetSignature(BaseObject a) {
        // Replaces the cache directly without touching Contents, so GetSignature returns a until
        // Contents is reset or a signature is written.
        signature = a;
    }

    public int GetSignatureLength() {
        return GetContents().GetByteCount();
    }

    public void ReserveSignatureSpace(int a) {
        // Fills Contents with a zero-filled byte array of length a, stored as a hexadecimal
        // string. Going through SetContents also drops the cached signature.
        SetContents(PdfString.Create(StringEncoding.Hexadecimal, new byte[a]));
    }

    public DateTimeOffset? GetSigningTime() {
        var value = pdfDictionary.GetValue(signingTimeKey) as PdfString;
        // Returns null when the entry is missing or holds something other than a PdfString.
        if (value == null)
            return null;
        return PdfExtensions.ParseDateOrNull(value);
    }

    public void SetSigningTime(DateTimeOffset? a) {
        pdfDictionary.SetValue(signingTimeKey, PdfExtensions.FromNullableDate(a));
    }

    public string? SignerName {
        get => ((PdfString?)pdfDictionary.GetValue(signerNameKey))?.ToString();
        set => pdfDictionary.SetValue(signerNameKey, PdfString.CreateOrNull(value));
    }

    public string? Location {
        get => ((PdfString?)pdfDictionary.GetValue(locationKey))?.ToString();
        set => pdfDictionary.SetValue(locationKey, PdfString.CreateOrNull(value));
    }

    public string? Reason {
        get => pdfDictionary.GetValue(reasonKey)?.ToString();
        set => pdfDictionary.SetValue(reasonKey, PdfString.CreateOrNull(value));
    }

    public string? ContactInfo {
        get => pdfDictionary.GetValue(contactInfoKey)?.ToString();
        set => pdfDictionary.SetValue(contactInfoKey, PdfString.CreateOrNull(value));
    }

    private void SetContents(PdfString a) {
        pdfDictionary.SetValue(ContentsKey, a);
        // Clearing the cache makes the next GetSignature call parse the new bytes.
        signature = null;
    }

    internal PdfValue GetCertificates() {
        return pdfDictionary.GetValue(certificatesKey);
    }

    internal void SetCertificates(PdfValue a) {
        pdfDictionary.SetValue(certificatesKey, a);
    }

    private bool HasByteRange() {
        return pdfDictionary.ContainsKey(byteRangeKey.GetName());
    }

    private void SetByteRange(PdfArray a) {
        pdfDictionary.SetValue(byteRangeKey, a);
    }

    internal long[] GetByteRange() {
        var obj = GetByteRangeArray();
        // Each element must be a PdfInteger. ComputeDigest and TryWriteSignature read the result
        // as first start, first length, second start, second length.
        var array = new long[obj.Count];
        for (var j = 0; j < array.Length; ++j)
            array[j] = ((PdfInteger)obj[j]).GetValue();
        return array;
    }

    internal PdfArray? GetReferences() {
        return (PdfArray?)pdfDictionary.GetValue(referencesKey);
    }

    internal void SetReferences(PdfArray? a) {
        pdfDictionary.SetValue(referencesKey, a);
    }

    public IList<CertificationSignature>? ReferenceList {
        get;
    }

    /// <summary>
    /// True when any reference entry has a DocMdp level; false when the list is null or empty.
    /// </summary>
    internal bool HasReferenceDigests() {
        var referenceList = ReferenceList;
        if (referenceList == null)
            return false;
        foreach (var item in referenceList) {
            if (item.GetDocMdpLevel().HasValue)
                return true;
        }
        return false;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DataNode? ParentField {
        get => pdfDictionary.GetObjectInfo().Reference?.Node;
    }

    public int GetPageIndex() {
        // Returns the Depth of the node that references this dictionary, or -1 when there is no
        // reference or node.
        return ParentField?.Depth() ?? -1;
    }

    public BoolFlag GetVerificationResult() {
        // A dictionary that is not attached to a PdfDocument reports False instead of being
        // verified.
        var document = Source.Root?.Owner as PdfDocument;
        if (document == null)
            return BoolFlag.False;
        return document.GetEmbeddedFiles().GetVerifier().Verify(this, document);
    }

    public byte[]? ComputeDigest(DigestAlgorithm a) {
        // Returns null unless ByteRange exists, the dictionary belongs to a PdfDocument with a
        // file source, and the first range starts exactly at that source's start offset.
        if (!HasByteRange())
            return null;
        Stream? content;
        var document = Source.Root?.Owner as PdfDocument;
        if (document == null)
            return null;
        var resource = document.FileSource?.RootNode.Context();
        if (resource == null)
            return null;
        var array = GetByteRange();
        // ByteRange values are relative to this offset: the starts are shifted to absolute stream
        // positions and the lengths are kept. For example, offset 100 and ByteRange [0, 1000,
        // 1500, 200] give num 100, num2 1000, num3 1600 and num4 200.
        var offset = resource.GetDictionary().GetStartOffset();
        var num = array[0] + offset;
        var num2 = array[1];
        var num3 = array[2] + offset;
        var num4 = array[3];
        if (num != offset)
            return null;
        var stream = resource.GetBaseStream();
        // The base stream is positioned at the first range before SubrangeStream.Open receives the
        // first length, plus the second range's absolute start and length.
        stream.Position = num;
        content = SubrangeStream.Open(stream, num2, num3, num4);
        try {
            // The algorithm is chosen by the enum value's ToString name. The subrange stream is
            // disposed in finally whether hashing succeeds or throws.
            return DigestAlgorithm2.ComputeHash(a.ToString(), content);
        }
        finally {
            if (content != null)
                content.Dispose();
        }
    }

    internal void SetSigningInfo(string a, string b) {
        // Does nothing when both strings are null or empty. Otherwise it builds the build
        // properties entry anew, replacing any earlier one.
        if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
            return;
        var info = PdfDictionary.CreateDirect(3);
        if (!string.IsNullOrEmpty(a))
            info.Add(BinarySequence.Parse(StringTable.GetString(-1060955568)), BinarySequence.Parse(a));
        if (!string.IsNullOrEmpty(b))
            info.Add(BinarySequence.Parse(StringTable.GetString(-1061115507)), PdfString.Create(b));
        var build = PdfDictionary.CreateDirect(1);
        // The info dictionary is nested one level down under a single key of the build properties
        // dictionary.
        build.Add(BinarySequence.Parse(StringTable.GetString(-1061115513)), info);
        pdfDictionary.SetValue(buildPropertiesKey, build);
    }

    internal void ApplyTimestamp(DateTimeOffset a, SignatureBuilderBase b, ShapeOwner c) {
        // Contents must already exist, for example from ReserveSignatureSpace, and the dictionary
        // must be writable; otherwise InvalidOperationException is thrown.
        if (!pdfDictionary.ContainsKey(ContentsKey.GetName()))
            throw new InvalidOperationException(MessageFormatter2.Format(StringTable.GetString(-1061115495), StringTable.GetString(-1061115418), StringTable.GetString(-1061115407)));
        if (pdfDictionary.IsReadOnly())
            throw new InvalidOperationException(StringTable.GetString(-1061115431));
        // Leaves ByteRange present but empty, creating a new array when none exists and clearing
        // an existing one.
        var byteRange = GetByteRangeArray();
        if (byteRange == null)
            SetByteRange(PdfArray.Create(4));
        else if (byteRange.Count > 0)
            byteRange.Clear();
        // Only a visible SignatureBuilder updates times. The builder's time is replaced only if it
        // already had one, and the dictionary's only if its entry exists. c then receives the
        // builder's time, which may be null, together with a.
        if (b is SignatureBuilder builder && builder.IsVisible()) {
            if (builder.GetSigningTime().HasValue)
                builder.SetSigningTime(a);
            if (pdfDictionary.ContainsKey(signingTimeKey.GetName()))
                SetSigningTime(a);
            c.UpdateSigningTime(builder.GetSigningTime(), a);
        }
    }

    internal SubrangeStream CreateSignatureStream(Stream a, FlaggedByteData b) {
        // The stream gets this dictionary, the Contents and ByteRange key names, the target stream
        // and the flagged data.
        return new(pdfDictionary, ContentsKey.GetName(), byteRangeKey.GetName(), a, b);
    }

    internal bool TryWriteSignature(SignatureBuilderBase a) {
        // Makes the same checks as ComputeDigest but returns false instead of null; true means a
        // signature was computed and written.
        if (!HasByteRange())
            return false;
        Stream? content;
        SubrangeStream? output;
        var document = Source.Root?.Owner as PdfDocument;
        if (document == null)
            return false;
        var resource = document.FileSource?.RootNode.Context();
        if (resource == null)
            return false;
        var array = GetByteRange();
        var offset = resource.GetDictionary().GetStartOffset();
        var num = array[0] + offset;
        var num2 = array[1];
        var num3 = array[2] + offset;
        var num4 = array[3];
        if (num != offset)
            return false;
        Stream stream = resource.GetBaseStream();
        stream.Position = num;
        content = SubrangeStream.Open(stream, num2, num3, num4);
        try {
            output = CreateSignatureStream(stream, document.GetSaveOptions().GetFlaggedData());
            try {
                // Signs what content reads from both ranges and writes the result at offset +
                // num2, the absolute position just past the first range; for offset 100 and length
                // 1000 that is 1100.
                output.WriteAt(a.ComputeSignature(content), offset + num2);
            }
            finally {
                // output is disposed before content, because its try block is nested inside
                // content's.
                if (output != null)
                    output.Dispose();
            }
        }
        finally {
            if (content != null)
                content.Dispose();
        }
        // Drops the cache so the next GetSignature call rebuilds it from Contents.
        signature = null;
        return true;
    }
#nullable disable
}
