/*
 * Wraps a PDF stream dictionary as a typed object. It has required Type and Ordering entries and
 * optional Supplement and DW2 entries, each described by a static descriptor. A static constructor
 * registers a factory so that an existing dictionary can be mapped onto this wrapper, and each
 * instance links itself to its dictionary in both directions. Setters write entries through the
 * descriptors, and three getters fill one of two caches on first use. WriteStream serializes a
 * held GradientFunction into the stream data and compresses larger outputs.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed partial class CMapStreamObject : ObjectBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName NameKeyDescriptor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName DictionaryKeyDescriptor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName NumberKeyDescriptor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName ContentKeyDescriptor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CharacterMapBase content;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<CharacterMapBase> lazyContent;

    /// <summary>
    /// Runs once before the type is first used; the registered lambda lets ObjectSource.tnn turn an
    /// existing dictionary into a new wrapper.
    /// </summary>
    static CMapStreamObject()
    {
        NameKeyDescriptor = new VersionedName("Type", PdfObjectType.Name, 285, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
        DictionaryKeyDescriptor = new VersionedName("Ordering", PdfObjectType.Dictionary, 285, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
        NumberKeyDescriptor = new VersionedName("Supplement", PdfObjectType.Number, 285, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
        ContentKeyDescriptor = new VersionedName("DW2", PdfObjectType.NameOrStream, 285, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<CMapStreamObject>(dictionary => new CMapStreamObject(dictionary)));
    }

    private CMapStreamObject(PdfDictionary dictionary)
    {
        // Stores the dictionary and sets its cfcv back-reference to this wrapper, so the
        // dictionary and the wrapper point at each other.
        ajad = dictionary;
        ajad.cfcv = this;
    }

    internal sealed override ObjectSource Source
    {
        get
        {
            return ajad;
        }
    }

    internal sealed override PdfDictionary GetPdfObject()
    {
        return ajad;
    }

    /// <summary>
    /// Builds a fresh stream and stamps its object type as CMap; the overload that takes a
    /// GradientFunction skips that step and only seeds the content cache.
    /// </summary>
    internal static CMapStreamObject Create()
    {
        var cmap = new CMapStreamObject(PdfStream.Create().GetDictionary());
        cmap.ResetObjectType();
        return cmap;
    }

    internal static CMapStreamObject Create(GradientFunction function)
    {
        // Because content is set here, GetOrCreateContent and GetOrCreateContentStream return this
        // function instead of reading the stream.
        return new CMapStreamObject(PdfStream.Create().GetDictionary()) { content = function, lazyContent = (CharacterMapBase)null };
    }

    internal void WriteStream()
    {
        // The content is written to memory first so its size is known before the filter decision
        // below.
        using (var buffer = new MemoryStream())
        {
            // Only a GradientFunction is serialized; any other content, or none, leaves the buffer
            // empty and the stream is written with no data.
            if (content is GradientFunction function)
            {
                using (var writer = new hnb(buffer))
                {
                    writer.boge(function);
                }
            }

            PdfStream stream = ajad.bikd();
            // FlateDecode is added only when the output exceeds 256 bytes and the stream has no
            // filters yet. For example, 300 bytes with no filters adds FlateDecode, 200 bytes adds
            // none, and an existing filter list is left as it is.
            if (buffer.Length > 256L && stream.GetPrimaryAccessor().Count == 0)
                stream.GetPrimaryAccessor().akfu(FilterName.FlateDecode);

            // The writer leaves the position at the end of the buffer; without this rewind, CopyTo
            // would copy nothing.
            buffer.Position = 0L;
            using (Stream output = stream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
            {
                buffer.CopyTo(output);
            }

            stream.SetDecodedLength(default(int?));
        }
    }

    internal override void ResetObjectType()
    {
        SetObjectType(PdfObjectType2.CMap);
    }

    internal sealed override PdfObjectType2 GetObjectType()
    {
        return PdfObjectHelper.aolx(this, true, PdfObjectType2.CMap);
    }

    internal sealed override void SetObjectType(PdfObjectType2 type)
    {
        PdfObjectHelper.aolz(this, type, true, PdfObjectType2.CMap);
    }

    internal void SetType(dei name)
    {
        ajad.bikz(NameKeyDescriptor, name.alth());
    }

    internal void SetDictionary(dks dictionary)
    {
        // A null argument writes null; otherwise the editable version of the argument's PDF object
        // is stored under Ordering.
        ajad.bikz(DictionaryKeyDescriptor, dictionary != null ? dictionary.GetPdfObject().GetEditableVersion(false) : null);
    }

    internal void SetNumber(int number)
    {
        // Zero is passed as null rather than as an integer entry.
        ajad.bikz(NumberKeyDescriptor, number != 0 ? PdfInteger.bqgf(number) : null);
    }

    private PdfValue GetContentValue()
    {
        return ajad.biky(ContentKeyDescriptor);
    }

    internal CharacterMapBase GetOrCreateContent()
    {
        // Shares the content field with GetOrCreateContentStream, so whichever runs first decides
        // how the stream is read, and later calls to either method return that cached object.
        if (content == null)
            content = dfx.amaj(ajad.bikd(), cffq);
        return content;
    }

    internal CharacterMapBase GetOrCreateContentStream()
    {
        if (content == null)
            content = GradientPresets.catr(ajad.bikd(), cffq);
        return content;
    }

    internal CharacterMapBase GetLazyContent()
    {
        // Uses a cache separate from content, filled from the DW2 entry's value through dfx.amai
        // only while bkcx() returns false.
        if (!lazyContent.bkcx())
            lazyContent = (CharacterMapBase)dfx.amai(GetContentValue());
        return (CharacterMapBase)lazyContent;
    }
}
