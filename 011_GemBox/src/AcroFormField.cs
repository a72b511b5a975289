/*
 * Wraps the document's interactive form dictionary. The constructor binds it to the dictionary
 * found under the catalog's form key. Typed accessors then read and write its entries through
 * PdfObjectHelper, keyed by the static VersionedName descriptors, and the children and array views
 * are built on first request. Form data comes in through Import, which sniffs the first characters
 * of the stream to choose FDF or XFDF, and goes out through Export, which takes the format from
 * the file extension or as an argument. Signing state is a source/data pair set by
 * SetSigningContext, and UpdateSignatureState recomputes the signature flags entry from the child
 * signature controls.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed partial class AcroFormField : ObjectBase, ItemOwner
{
    /// <summary>
    /// Key descriptors for the form dictionary entries; the static constructor assigns each one
    /// once, and every getter and setter below goes through them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName BooleanEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName SignatureFlagsEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName DictionaryEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName StringEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName IntegerEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName FlagsEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName ArrayEntry;
    /// <summary>
    /// Document whose catalog supplied the form dictionary; GetOwner returns it unchanged.
    /// </summary>
    private readonly PdfDocument owner;
    /// <summary>
    /// Backs the Dictionary, Source and ValueObject overrides; the last two cast the same factory
    /// result to two different types.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly NodeFactory nodeFactory;
    /// <summary>
    /// Set and cleared together with the signature source by SetSigningContext.
    /// </summary>
    private SignatureBuilderBase signingData;
    /// <summary>
    /// Created by the first GetDictionaryView call and reused after that.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private OwnedItemCollection2 dictionaryView;

    /// <summary>
    /// The object stays unbound when the catalog lacks the form key or the entry resolves through
    /// atsj to anything other than a dictionary; only a dictionary is handed to aomb.
    /// </summary>
    internal AcroFormField(PdfDocument document, NodeFactory factory)
    {
        this.owner = document;
        this.nodeFactory = factory;
        PdfValue value;
        if (document.GetCatalog().TryGetValue(PdfDocument.AcroFormKey.GetName(), out value))
        {
            var resolved = value.atsj();
            if (resolved.__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary)
                PdfObjectHelper.aomb(this, (PdfDictionary) resolved);
        }
    }

    internal PdfDocument GetOwner() => this.owner;

    /// <summary>
    /// Returns the control registered by SetSigningContext; UpdateSignatureState compares children
    /// against it by reference.
    /// </summary>
    internal ShapeOwner GetSignatureSource() => this.afxj;

    private void SetSignatureSource(ShapeOwner value)
    {
        this.afxj = value;
    }

    internal SignatureBuilderBase GetSigningData() => this.signingData;

    private void SetSigningData(SignatureBuilderBase value)
    {
        this.signingData = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override NodeFactory Dictionary => this.nodeFactory;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override ObjectSource Source => (ObjectSource) this.nodeFactory.__n134d211ec1f5141df25a11ca();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override PdfDictionary ValueObject => (PdfDictionary) this.nodeFactory.__n134d211ec1f5141df25a11ca();

    /// <summary>
    /// Writes PdfArray.bbxq() into the array entry instead of null; this entry's descriptor is the
    /// only one marked Required.
    /// </summary>
    internal override void ClearValue() => this.SetArrayEntry(PdfArray.bbxq());

    /// <summary>
    /// Created on first call and reused on later calls.
    /// </summary>
    public AnnotationCollection2 GetChildren()
    {
        return this.afxl ?? (this.afxl = new AnnotationCollection2(this));
    }

    internal OwnedItemCollection2 GetDictionaryView()
    {
        return this.dictionaryView ?? (this.dictionaryView = new OwnedItemCollection2(this, CollectionBinding.Create((ObjectBase) this, AcroFormField.ArrayEntry)));
    }

    public void SetBooleanValue(bool value)
    {
        PdfObjectHelper.aomd((ItemOwner) this, AcroFormField.BooleanEntry, BooleanValue.FromBoolOrNull(value));
    }

    /// <summary>
    /// A zero flag set is written as null instead of an integer, so 0 is never stored as a number;
    /// any other value is stored as its int value.
    /// </summary>
    internal void SetSignatureState(hr value)
    {
        PdfObjectHelper.aomd((ItemOwner) this, AcroFormField.SignatureFlagsEntry, value != 0 ? PdfInteger.bqgf((int) value) : null);
    }

    internal void SetDictionaryEntry(PdfResourceDictionary value)
    {
        // Stores the editable version of the resource's dictionary, obtained with
        // GetEditableVersion(true), instead of the resource object itself; null stays null.
        PdfObjectHelper.aomd((ItemOwner) this, AcroFormField.DictionaryEntry, value != null ? value.GetDictionary().GetEditableVersion(true) : null);
    }

    internal void SetArrayEntry(PdfArray value)
    {
        PdfObjectHelper.aomd((ItemOwner) this, AcroFormField.ArrayEntry, value);
    }

    /// <summary>
    /// Returns null when aomc yields no dictionary; the cast throws InvalidCastException if the
    /// stored value is not a PdfString.
    /// </summary>
    internal PdfString GetStringEntry()
    {
        return (PdfString) PdfObjectHelper.aomc((ItemOwner) this)?.biky(AcroFormField.StringEntry);
    }

    internal void SetStringEntry(PdfString value)
    {
        PdfObjectHelper.aomd((ItemOwner) this, AcroFormField.StringEntry, value);
    }

    internal void SetIntegerEntry(int? value)
    {
        PdfObjectHelper.aomd((ItemOwner) this, AcroFormField.IntegerEntry, PdfInteger.bqgf(value));
    }

    internal DataNode2 GetFlagsEntry()
    {
        return (DataNode2) PdfObjectHelper.aomc((ItemOwner) this)?.biky(AcroFormField.FlagsEntry);
    }

    internal void SetFlagsEntry(DataNode2 value)
    {
        PdfObjectHelper.aomd((ItemOwner) this, AcroFormField.FlagsEntry, value);
    }

    /// <summary>
    /// The form has no parent group, and ItemOwner lookups of the owning form resolve to this
    /// object itself.
    /// </summary>
    ParentGroup ItemOwner.__nade9748c53ec478ac79e2076() => (ParentGroup) null;

    AcroFormField ItemOwner.__n2e9edfaaf4736c0ad5a388d4() => this;

    /// <summary>
    /// Path-only import; the private overload opens the file and closes it again.
    /// </summary>
    internal void Import(string fileName)
    {
        this.Import((Stream) null, fileName);
    }

    /// <summary>
    /// Rejects a null stream here, because the private overload treats a null stream as a request
    /// to open fileName, which is null on this path.
    /// </summary>
    internal void Import(Stream stream)
    {
        Guard2.NotNull((object) stream, StringTable.bvwc(-1060723926));
        this.Import(stream, (string) null);
    }

    /// <summary>
    /// The format comes from the extension of fileName; a missing or unknown extension throws
    /// ArgumentException before any file is created.
    /// </summary>
    public void Export(string fileName)
    {
        this.Export((Stream) null, fileName, AcroFormField.InferFormat(fileName));
    }

    internal void Export(string fileName, jci format)
    {
        this.Export((Stream) null, fileName, format);
    }

    /// <summary>
    /// The caller keeps ownership of the stream; it stays open after the export.
    /// </summary>
    public void Export(Stream stream, jci format)
    {
        Guard2.NotNull((object) stream, StringTable.bvwc(-1060723926));
        this.Export(stream, (string) null, format);
    }

    /// <summary>
    /// With no stream, fileName must be non-null; the file is opened for reading, its format is
    /// sniffed, and the using block closes it even on failure. A caller's stream is read from its
    /// current position and left open.
    /// </summary>
    private void Import(Stream stream, string fileName)
    {
        if (stream == null)
        {
            Guard2.NotNull((object) fileName, StringTable.bvwc(-1060724560));
            using (var file = (Stream) File.OpenRead(fileName))
            {
                stream = file;
                DocumentWriter.Create(this, stream, AcroFormField.InferFormat(stream)).Export();
            }
        }
        else
        {
            DocumentWriter.Create(this, stream, AcroFormField.InferFormat(stream)).Export();
        }
    }

    /// <summary>
    /// Reads at most five characters with byte-order-mark detection and matches them by ordinal
    /// prefix against one FDF marker and two XFDF markers. Position is read and then set, so the
    /// stream must be seekable.
    /// </summary>
    private static jci InferFormat(Stream stream)
    {
        var position = stream.Position;
        // The reader is not disposed, because disposing it would close the caller's stream; it can
        // buffer past the five characters, which is why the position is restored afterwards.
        var streamReader = new StreamReader(stream, true);
        var buffer = new char[5];
        // Read can return fewer than five characters, and a short or empty stream yields a short
        // header that matches no marker.
        var header = new string(buffer, 0, streamReader.Read(buffer, 0, buffer.Length));
        jci format;
        // An unrecognised header throws InvalidDataException before the position is restored, so
        // the stream is left advanced.
        if (header.StartsWith(StringTable.bvwc(-1061104208), StringComparison.Ordinal))
            format = jci.FDF;
        else if (header.StartsWith(StringTable.bvwc(-1061104252), StringComparison.Ordinal) || header.StartsWith(StringTable.bvwc(-1061104232), StringComparison.Ordinal))
            format = jci.XFDF;
        else
            throw new InvalidDataException(StringTable.bvwc(-1061104148));
        // Rewinds to the saved position so the writer reads from the same byte the sniffing
        // started at.
        stream.Position = position;
        return format;
    }

    /// <summary>
    /// Path.GetExtension includes the leading dot, and upper-casing with the invariant culture
    /// makes the match case-insensitive. A name with no extension or an unknown one throws
    /// ArgumentException.
    /// </summary>
    private static jci InferFormat(string fileName)
    {
        var extension = Path.GetExtension(fileName);
        if (string.IsNullOrEmpty(extension))
            throw new ArgumentException(StringTable.bvwc(-1061104185), StringTable.bvwc(-1061103898));
        var upperExtension = extension.ToUpperInvariant();
        if (upperExtension == StringTable.bvwc(-1061103879))
            return jci.FDF;
        if (upperExtension == StringTable.bvwc(-1061103924))
            return jci.XFDF;
        throw new ArgumentException(StringTable.bvwc(-1061103936), StringTable.bvwc(-1061103737));
    }

    /// <summary>
    /// File.Create creates or overwrites the target file, and the using block disposes it even if
    /// the writer throws. A caller's stream is written at its current position and is not closed.
    /// </summary>
    private void Export(Stream stream, string fileName, jci format)
    {
        if (stream == null)
        {
            Guard2.NotNull((object) fileName, StringTable.bvwc(-1060724560));
            using (var file = (Stream) File.Create(fileName))
            {
                stream = file;
                FormDataWriter.Create(this, stream, format).__ndedc25c5681b5216d27157b1();
            }
        }
        else
        {
            FormDataWriter.Create(this, stream, format).__ndedc25c5681b5216d27157b1();
        }
    }

    /// <summary>
    /// Starts from None. The first Signature control sets SignaturesExist; a signature whose cfnp
    /// is set and which is not the registered source adds AppendOnly and ends the scan. Example: A
    /// (Signature, cfnp set) plus B (the registered source) gives SignaturesExist|AppendOnly; B
    /// alone gives SignaturesExist; no signature controls gives None.
    /// </summary>
    internal void UpdateSignatureState()
    {
        var flags = hr.None;
        using (var enumerator = GetChildren().CreateAnnotationEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                if (current.__na37158945a09ce9fc6f37356() == ControlKind.Signature)
                {
                    flags = hr.SignaturesExist;
                    // Object casts force reference comparison, so the registered source is skipped
                    // even when its cfnp is set.
                    if (current.cfnp != null && (object)current != (object)GetSignatureSource())
                    {
                        flags |= hr.AppendOnly;
                        break;
                    }
                }
            }
        }

        // Writes only when the computed flags differ from afxw(), leaving the entry untouched
        // otherwise.
        if (flags != this.afxw())
            this.SetSignatureState(flags);
    }

    /// <summary>
    /// A non-null source can be registered only while none is set; a second one throws
    /// InvalidOperationException with a message built from the existing source's awdc(). Passing
    /// null clears both source and data and ignores data, so callers must clear before registering
    /// another source.
    /// </summary>
    internal void SetSigningContext(ShapeOwner source, SignatureBuilderBase data)
    {
        if (source != null)
        {
            if (GetSignatureSource() != null)
                throw new System.InvalidOperationException(MessageFormatter2.nzo(GetSignatureSource().awdc()));
            this.SetSignatureSource(source);
            this.SetSigningData(data);
        }
        else
        {
            this.SetSignatureSource((ShapeOwner) null);
            this.SetSigningData((SignatureBuilderBase) null);
        }
    }

    /// <summary>
    /// Each descriptor gets a name, an expected object type, the shared number 439, a PDF version
    /// and Optional or Required. SignatureFlagsEntry carries PDF 1.3 and FlagsEntry PDF 1.5, the
    /// rest 1.0; only ArrayEntry is Required.
    /// </summary>
    static AcroFormField()
    {
        AcroFormField.BooleanEntry = new VersionedName(StringTable.bvwc(-1061104568), PdfObjectType.Boolean, 439, PdfVersion.PDF_1_0, ReferenceFlags.Optional, new ReferenceFlags?());
        AcroFormField.SignatureFlagsEntry = new VersionedName(StringTable.bvwc(-1061104554), PdfObjectType.Number, 439, PdfVersion.PDF_1_3, ReferenceFlags.Optional, new ReferenceFlags?());
        AcroFormField.DictionaryEntry = new VersionedName(StringTable.bvwc(-1061104219), PdfObjectType.Dictionary, 439, PdfVersion.PDF_1_0, ReferenceFlags.Optional, new ReferenceFlags?());
        AcroFormField.StringEntry = new VersionedName(StringTable.bvwc(-1060961494), PdfObjectType.String, 439, PdfVersion.PDF_1_0, ReferenceFlags.Optional, new ReferenceFlags?());
        AcroFormField.IntegerEntry = new VersionedName(StringTable.bvwc(-1060729970), PdfObjectType.Number, 439, PdfVersion.PDF_1_0, ReferenceFlags.Optional, new ReferenceFlags?());
        AcroFormField.FlagsEntry = new VersionedName(StringTable.bvwc(-1061104194), PdfObjectType.DictionaryOrStream, 439, PdfVersion.PDF_1_5, ReferenceFlags.Optional, new ReferenceFlags?());
        AcroFormField.ArrayEntry = new VersionedName(StringTable.bvwc(-1061104805), PdfObjectType.Array, 439, PdfVersion.PDF_1_0, ReferenceFlags.Required, new ReferenceFlags?());
    }
}
