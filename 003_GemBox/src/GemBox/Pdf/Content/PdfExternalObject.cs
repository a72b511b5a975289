using System;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

/// <summary>
/// A content resource that is stored in an <see cref="PdfObjectType-XObject">external object</see> (XObject) stream.
/// </summary>
internal abstract class PdfExternalObject :
    PdfContentResource,
    IPdfContentObject
{
    /// <summary>
    /// <para>The PDF specification doesn't define any "external object" type or subtype.
    /// Therefore, this property is defined in order to unify all "external objects".</para>
    /// <para> It doesn't check Type entry since the:
    /// "If a Type entry is present in these streams, it shall be XObject".</para>
    /// </summary>
    internal abstract override PdfObjectType Subtype { get; set; }

    internal sealed override PdfBasicCollection Source { get { return dictionary; } }

    internal sealed override PdfDictionary Dictionary { get { return dictionary; } }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly PdfDictionary dictionary;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfAssociatedFileCollection? associatedFiles;

    internal sealed override PdfResourceKey ResourceKey
    {
        get { return base.ResourceKey; }

        // Once the key has a container, the obsolete Name entry is removed from the dictionary.
        set { base.ResourceKey = value; if (this.ResourceKey.Container != null) { this.Name = null; } }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal abstract string ResourceNamePrefix { get; }

    internal static PdfExternalObject? FromDictionary(PdfDictionary dictionary)
    {
        // A dictionary keeps at most one wrapper, so a dictionary that is already attached is
        // returned as-is and never gets a second object.
        if (dictionary.AttachedObject != null) { return (PdfExternalObject)dictionary.AttachedObject; }

        if (dictionary.GetSubtypeValue(true, false, true, expectedSubtypes).WithOut(out PdfObjectType subtype))
        {
            switch (subtype)
            {
                case PdfObjectType.Image:
                    return dictionary.GetOrCreateAttachedObject<PdfImage>();

                case PdfObjectType.Form:
                    // VerifyName's result is compared with true, so a missing or non-matching
                    // Subtype2 (null or false) both leave the dictionary as a regular form.
                    if (dictionary.VerifyName(Subtype2EntryInfo, PdfEnum.GetName(PdfObjectType.PS), false) != true)
                    {
                        return dictionary.GetOrCreateAttachedObject<PdfForm>();
                    }

                    // Fix "Subtype2: PS" entry if existing in regular forms.
                    using (_ = dictionary.SetTemporaryTransparent())
                    {
                        // A form tagged "Subtype2: PS" is rewritten to Subtype PS and its Subtype2
                        // entry is dropped. Later lookups then take the PS case directly, and the
                        // dictionary never holds both entries at once.
                        dictionary.SetSubtypeValue(PdfObjectType.PS, false, false, PdfObjectType.PS);
                        dictionary[Subtype2EntryInfo] = null;
                    }
                    return dictionary.GetOrCreateAttachedObject<PdfPostScript>();

                case PdfObjectType.PS:
                    return dictionary.GetOrCreateAttachedObject<PdfPostScript>();
            }
        }

        // Dictionaries without a recognised subtype, or with a subtype outside Image, Form and PS,
        // yield null rather than a wrapper.
        return null;
    }

    private protected PdfExternalObject(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        // Attaching here is what lets FromDictionary return this same instance for this dictionary
        // later.
        this.dictionary.AttachedObject = this;
    }

    internal sealed override PdfObjectType Type
    {
        get { return this.GetTypeValue(false, PdfObjectType.XObject); }

        set { this.SetTypeValue(value, false, PdfObjectType.XObject); }
    }

    /// <summary>
    /// Gets or sets the name of an <see cref="PdfExternalObject"/>.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [Obsolete("This entry is obsolescent and shall no longer be used.")]
    private PdfName? Name { set { this.dictionary[NameEntryInfo] = value; } }

    /// <summary>
    /// <para>Gets the collection of files that are associated with an <see cref="PdfExternalObject"/>,
    /// as defined by the <c>AF</c> entry in the object dictionary.</para>
    /// <para>This collection can include alternative representations of the
    /// PDF content, source data used to create the PDF content, or other formats suitable for ancillary processing.</para>
    /// </summary>
    public PdfAssociatedFileCollection AssociatedFiles => associatedFiles ??= new(this);

    private protected sealed override PdfContentResource CloneIfNeededCore(PdfDocument document)
    {
        return this.CloneIfNeeded(document);
    }

    internal PdfExternalObject CloneIfNeeded(PdfDocument? document)
    {
        // When the stream already fits the target document, no copy is made and this instance is
        // returned.
        if (VerifyOrSetOrClone(dictionary.ParentStream, document, true, out var other))
        {
            // The copied stream carries the same subtype, so wrapping its dictionary is expected
            // to succeed, and the result is not checked for null.
            return FromDictionary(((PdfStream)other).Dictionary)!;
        }

        return this;
    }

    // Implement IPdfContentObject.

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    PdfSize IPdfContentObject.Size { get { return ContentObjectSize; } }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private protected abstract PdfSize ContentObjectSize { get; }

    void IPdfContentObject.AdjustTransform(ref PdfMatrix transform)
    {
        ContentObjectAdjustTransform(ref transform);
    }

    private protected abstract void ContentObjectAdjustTransform(ref PdfMatrix transform);

    void IPdfContentObject.Draw(PdfContentGroup content, ref PdfMatrix transform)
    {
        ContentObjectDraw(content, ref transform);
    }

    private protected abstract void ContentObjectDraw(PdfContentGroup content, ref PdfMatrix transform);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfObjectType[] expectedSubtypes =
        new PdfObjectType[] { PdfObjectType.Image, PdfObjectType.Form, PdfObjectType.PS };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo Subtype2EntryInfo =
        new("Subtype2", PdfValueTypes.Name, 210, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo NameEntryInfo =
        new("Name", PdfValueTypes.Name, 216, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);
}
