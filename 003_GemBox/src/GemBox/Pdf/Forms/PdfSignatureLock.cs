/*
 * Wraps a signature reference's lock dictionary, which names a transform method, its parameters,
 * optional data and a digest method. CreateDocMPD builds the DocMDP form from an author permission
 * value. CreateFieldMDP builds the FieldMDP form from a locked-field set plus a reference to the
 * document catalog. The static constructor registers a factory for building this wrapper from a
 * dictionary, and the constructor links each dictionary back to its wrapper. AuthorPermission and
 * LockedFields both read TransformParams, but each answers only for its own transform method and
 * returns null for the other.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents the lock dictionary of a signature.
/// </summary>
/// <example>
/// For an example, see <see cref="PdfSignatureLockedFieldCollection.ChangedFieldNames"/>.
/// </example>
internal sealed class PdfSignatureLock : PdfObject
{
    #region Fields

    /// <summary>
    /// Each entry info binds a key to its value type, minimum PDF version and options;
    /// TransformMethod and DigestMethod are the Required entries.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo TransformMethodEntryInfo = new PdfDictionaryEntryInfo(
        "TransformMethod",
        PdfValueTypes.Name,
        477,
        PdfVersion.PDF_1_0,
        PdfValueOptions.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo TransformParamsEntryInfo = new PdfDictionaryEntryInfo(
        "TransformParams",
        PdfValueTypes.Dictionary,
        477,
        PdfVersion.PDF_1_0,
        PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo DataEntryInfo = new PdfDictionaryEntryInfo(
        "Data",
        PdfValueTypes.Various,
        478,
        PdfVersion.PDF_1_0,
        PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo DigestMethodEntryInfo = new PdfDictionaryEntryInfo(
        "DigestMethod",
        PdfValueTypes.Name,
        478,
        PdfVersion.PDF_1_0,
        PdfValueOptions.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo DigestLocationEntryInfo = new PdfDictionaryEntryInfo(
        "DigestLocation",
        PdfValueTypes.Array,
        -731,
        PdfVersion.PDF_1_0,
        PdfValueOptions.Optional);

    /// <summary>
    /// Internal rather than private, so code outside this class can address the digest value entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo DigestValueEntryInfo = new PdfDictionaryEntryInfo(
        "DigestValue",
        PdfValueTypes.String,
        -731,
        PdfVersion.PDF_1_0,
        PdfValueOptions.Optional);

    /// <summary>
    /// The wrapped dictionary. The factories' collection initializers call Add on it rather than
    /// reassigning the readonly field.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDictionary dictionary;

    #endregion

    #region Construction

    /// <summary>
    /// Lets attached-object lookups build a PdfSignatureLock from a raw dictionary.
    /// </summary>
    static PdfSignatureLock() =>
        PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfSignatureLock(dictionary)));

    /// <summary>
    /// Capacity 3 fits the three entries set here: TransformMethod, TransformParams (built from p)
    /// and DigestMethod.
    /// </summary>
    internal static PdfSignatureLock CreateDocMPD(PdfInteger p) => new PdfSignatureLock(PdfDictionary.Create(3))
    {
        TransformMethod = PdfSignatureReferenceTransformMethod.DocMDP,
        dictionary = { { TransformParamsEntryInfo.Key, PdfSignatureLockedFieldCollection.CreateDocMDPTransformParams(p) } },
        DigestMethod = PdfHashAlgorithm.MD5
    };

    /// <summary>
    /// Capacity 4 covers the same three entries plus Data, which holds the catalog's indirect
    /// object; TransformParams holds the indirect object of the params built from lockedFields.
    /// </summary>
    internal static PdfSignatureLock CreateFieldMDP(PdfSignatureLockedFieldCollection lockedFields, PdfDocument document) => new PdfSignatureLock(PdfDictionary.Create(4))
    {
        TransformMethod = PdfSignatureReferenceTransformMethod.FieldMDP,
        dictionary = { { TransformParamsEntryInfo.Key, lockedFields.CloneToFieldMDPTransformParams().IndirectParent } },
        Data = document.CatalogDictionary.IndirectParent,
        DigestMethod = PdfHashAlgorithm.MD5
    };

    private PdfSignatureLock(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        // Links the dictionary back to this instance, the same link TransformParams checks first
        // for its own dictionary.
        this.dictionary.AttachedObject = this;
    }

    #endregion

    #region Properties

    internal override PdfBasicCollection Source => dictionary;

    internal override PdfDictionary Dictionary => dictionary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfSignatureReferenceTransformMethod TransformMethod
    {
        // Throws when GetEnum yields null, for example when the entry is absent, because the
        // result is unwrapped with Value.
        get => PdfEnum.GetEnum<PdfSignatureReferenceTransformMethod>((PdfName?)dictionary[TransformMethodEntryInfo])!.Value;
        set => dictionary[TransformMethodEntryInfo] = PdfEnum.GetName(value);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfSignatureLockedFieldCollection? TransformParams
    {
        get
        {
            var transformParamsDictionary = (PdfDictionary?)dictionary[TransformParamsEntryInfo];
            if (transformParamsDictionary is null)
                return null;

            // A params dictionary that already has a wrapper is returned as is.
            if (transformParamsDictionary.AttachedObject != null)
                return (PdfSignatureLockedFieldCollection)transformParamsDictionary.AttachedObject;

            // Otherwise the dictionary is made deep read-only before wrapping, so no edits can go
            // through the returned collection.
            transformParamsDictionary.SetDeepReadOnly();
            return transformParamsDictionary.GetOrCreateAttachedObject<PdfSignatureLockedFieldCollection>();
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfBasicObject? Data
    {
        // Accepts any value type; CreateFieldMDP stores the catalog reference here.
        get => dictionary[DataEntryInfo];
        set => dictionary[DataEntryInfo] = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfHashAlgorithm? DigestMethod
    {
        get => PdfEnum.GetEnum<PdfHashAlgorithm>((PdfName?)dictionary[DigestMethodEntryInfo]);
        // A null algorithm stores null in the entry instead of a name.
        set => dictionary[DigestMethodEntryInfo] = value != null ? PdfEnum.GetName(value.GetValueOrDefault()) : null;
    }

    /// <summary>
    /// Gets the permission that the document's original author was granted when using the certification signature.
    /// <c>null</c> when the document contains no certification signature.
    /// </summary>
    public PdfUserAccessPermissions? AuthorPermission => TransformMethod == PdfSignatureReferenceTransformMethod.DocMDP ? TransformParams?.Permission : null;

    /// <summary>
    /// Gets the set of locked fields. <c>null</c> if the signed field is not locked.
    /// </summary>
    public PdfSignatureLockedFieldCollection? LockedFields => TransformMethod == PdfSignatureReferenceTransformMethod.FieldMDP ? TransformParams : null;

    #endregion
}
