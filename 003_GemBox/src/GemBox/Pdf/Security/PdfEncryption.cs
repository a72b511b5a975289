/*
 * Wraps a PDF encryption dictionary, reading and writing its entries (filter, version, key length,
 * crypt filters) through typed properties and deciding which kinds of content get encrypted.
 * FromDictionary reuses the object already attached to a dictionary or builds one, and the
 * constructor attaches each new instance so later lookups find it. Crypt filter names fall back to
 * Identity, which the code treats as no encryption. The base CreateSecurityHandler throws, so only
 * a subclass override yields a handler. GetPdfVersion works out the lowest PDF version the
 * settings need.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Security;

internal class PdfEncryption : PdfObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected readonly PdfDictionary dictionary;

    internal PdfEncryption(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        // Attaching this wrapper makes FromDictionary return this same instance for the dictionary
        // instead of building a second one.
        this.dictionary.AttachedObject = this;
    }

    internal static PdfEncryption FromDictionary(PdfDictionary dictionary)
    {
        if (dictionary.AttachedObject is null)
        {
            // Filter is required, so its value is used without a null check; a Standard filter
            // gets the password subclass, any other filter the base class.
            return dictionary[FilterEntryInfo]!.Equals(StandardName) ? new PdfPasswordEncryption(dictionary) : new PdfEncryption(dictionary);
        }
        else
        {
            return (PdfEncryption)dictionary.AttachedObject;
        }
    }

    internal sealed override PdfBasicCollection Source => this.dictionary;

    internal sealed override PdfDictionary Dictionary => this.dictionary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo FilterEntryInfo = new("Filter", PdfValueTypes.Name, 64, PdfVersion.PDF_1_0, PdfValueOptions.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected PdfName Filter
    {
        get => (PdfName)this.dictionary[FilterEntryInfo]!;
        set => this.dictionary[FilterEntryInfo] = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo SubFilterEntryInfo = new("SubFilter", PdfValueTypes.Name, 64, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfName? SubFilter => (PdfName?)this.dictionary[SubFilterEntryInfo];

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo VEntryInfo = new("V", PdfValueTypes.Number, 64, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double V
    {
        // A missing V reads as 0 and writing 0 removes the entry, so 0 and absence mean the same.
        get => ((PdfNumber?)this.dictionary[VEntryInfo])?.Value ?? 0;
        set => this.dictionary[VEntryInfo] = value == 0 ? null : PdfNumber.Create(value);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo LengthEntryInfo = new("Length", PdfValueTypes.Number, 64, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected int Length
    {
        // An absent Length reads as 40, the same key length as the RC4_40 level.
        get => this.dictionary.GetValue<PdfInteger>(LengthEntryInfo)?.Value ?? 40;
        set => this.dictionary[LengthEntryInfo] = PdfInteger.Create(value);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo CFEntryInfo = new("CF", PdfValueTypes.Dictionary, 64, PdfVersion.PDF_1_5, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionary? CF
    {
        get => (PdfDictionary?)this.dictionary[CFEntryInfo];
        set => this.dictionary[CFEntryInfo] = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo StmFEntryInfo = new("StmF", PdfValueTypes.Name, 64, PdfVersion.PDF_1_5, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfName StmF
    {
        // A missing StmF reads as Identity and setting Identity deletes the entry, so only
        // non-default names are stored; StrF follows the same rule.
        get => (PdfName?)this.dictionary[StmFEntryInfo] ?? IdentityName;
        set => this.dictionary[StmFEntryInfo] = IdentityName.Equals(value) ? null : value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo StrFEntryInfo = new("StrF", PdfValueTypes.Name, 65, PdfVersion.PDF_1_5, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfName StrF
    {
        get => (PdfName?)this.dictionary[StrFEntryInfo] ?? IdentityName;
        set => this.dictionary[StrFEntryInfo] = IdentityName.Equals(value) ? null : value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo EFFEntryInfo = new("EFF", PdfValueTypes.Name, 65, PdfVersion.PDF_1_6, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfName EFF
    {
        // EFF falls back to the current StmF rather than to Identity, and setting it equal to StmF
        // removes it, so a later change to StmF also changes the EFF value that is read.
        get => (PdfName?)this.dictionary[EFFEntryInfo] ?? StmF;
        set => this.dictionary[EFFEntryInfo] = StmF.Equals(value) ? null : value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected PdfCryptFilterName StreamFilterName
    {
        // A name with no matching PdfCryptFilterName yields the enum's default value.
        get => PdfEnum.GetEnum<PdfCryptFilterName>(StmF).GetValueOrDefault();
        set => StmF = PdfEnum.GetName<PdfCryptFilterName>(value);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected PdfCryptFilterName StringFilterName
    {
        get => PdfEnum.GetEnum<PdfCryptFilterName>(StrF).GetValueOrDefault();
        set => StrF = PdfEnum.GetName<PdfCryptFilterName>(value);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected PdfCryptFilterName EmbeddedFileFilterName
    {
        get => PdfEnum.GetEnum<PdfCryptFilterName>(EFF).GetValueOrDefault();
        set => EFF = PdfEnum.GetName<PdfCryptFilterName>(value);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected static readonly PdfName StandardName = PdfName.Intern("Standard");

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName IdentityName = PdfName.Intern("Identity");

    /// <summary>
    /// Below V 4 crypt filters are not consulted and everything is encrypted; from V 4 up, an
    /// Identity filter turns that kind of encryption off.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool EncryptStreams => this.V < 4 || this.StreamFilterName is not PdfCryptFilterName.Identity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool EncryptStrings => this.V < 4 || this.StringFilterName is not PdfCryptFilterName.Identity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool EncryptEmbeddedFiles => this.V < 4 || this.EmbeddedFileFilterName is not PdfCryptFilterName.Identity;

    /// <summary>
    /// Metadata is encrypted only when streams are; from V 4 up the stream crypt filter's
    /// EncryptMetadata decides, and a null result counts as true.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal virtual bool EncryptMetadataStreams =>
        this.EncryptStreams
            && (this.V < 4 || (this.GetCryptFilter(this.StmF)?.EncryptMetadata ?? true));

    /// <summary>
    /// Once the dictionary is read-only, VerifyCanChange rejects edits.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsSealed => this.dictionary.IsReadOnly;

    internal PdfCryptFilter? GetCryptFilter(PdfName key)
    {
        // Identity needs no CF entry, so it returns null instead of an error.
        if (IdentityName.Equals(key))
        {
            return null;
        }

        var cfDictionary = this.CF;
        if (cfDictionary is null)
        {
            throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
        }

        if (!cfDictionary.TryGetValue(key, out var cryptFilterDictionary))
        {
            throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
        }

        // Direct resolves an entry that may be a reference; a value that is not a dictionary gives
        // null and throws below, and a dictionary reuses or creates its attached crypt filter.
        var cryptFilter = ((cryptFilterDictionary as PdfBasicContainer)?.Direct as PdfDictionary)?.GetOrCreateAttachedObject<PdfCryptFilter>();
        if (cryptFilter is null)
        {
            throw new InvalidOperationException("Encryption information specified in the PDF file is not according to PDF standard.");
        }

        return cryptFilter;
    }

    internal void SetCryptFilter(PdfName key, PdfCryptFilter value)
    {
        // The whole CF dictionary is replaced by a one-entry dictionary, so any other filters
        // defined before are dropped.
        var cfDictionary = PdfDictionary.Create(1);
        cfDictionary.Add(key, value.Dictionary);
        this.CF = cfDictionary;
    }

    private protected void VerifyCanChange()
    {
        if (this.dictionary.IsReadOnly)
        {
            throw new InvalidOperationException("Current encryption information is used to read or write an encrypted PDF file and cannot be changed. Set new encryption information instead.");
        }
    }

    internal virtual PdfSecurityHandler CreateSecurityHandler(PdfString? documentId, PdfVersion? version)
    {
        throw new NotSupportedException(Messages.EncryptionFilterNotSupported(this.Filter));
    }

    internal PdfVersion GetPdfVersion(out PdfName? developerExtensionsKey, out int extensionLevel)
    {
        (developerExtensionsKey, extensionLevel) = (null, default);
        // Starts at PDF 1.1 and is raised for each feature the settings use.
        var pdfVersion = PdfVersion.PDF_1_1;

        if (this.SubFilter is not null)
        {
            pdfVersion = pdfVersion.ToHigher(PdfVersion.PDF_1_3);
        }

        // Example: V 4 with StmF different from EFF, or with any AESV2 filter, gives 1.6; V 1
        // gives 1.1, or 1.3 with a SubFilter.
        switch (this.V)
        {
            case 2 or 3:
                pdfVersion = pdfVersion.ToHigher(PdfVersion.PDF_1_4);
                break;
            case 4:
                pdfVersion = pdfVersion.ToHigher(PdfVersion.PDF_1_5);
                if (!this.StmF.Equals(this.EFF))
                {
                    pdfVersion = pdfVersion.ToHigher(PdfVersion.PDF_1_6);
                }

                // Each key is resolved through GetCryptFilter, which throws
                // InvalidOperationException when an entry is not a dictionary.
                foreach (var key in this.CF!.Keys)
                {
                    var filter = this.GetCryptFilter(key)!;

                    if (filter.CFM is PdfCryptFilterMethod.AESV2)
                    {
                        pdfVersion = pdfVersion.ToHigher(PdfVersion.PDF_1_6);
                        // One AESV2 filter is enough to require 1.6, so the other filters are not
                        // checked.
                        break;
                    }
                }
                break;
            case 5:
                pdfVersion = pdfVersion.ToHigher(PdfVersion.PDF_1_7);
                // V 5 also needs the ADBE developer extension at level 8, reported through the out
                // parameters; for any other V they stay null and 0.
                developerExtensionsKey = PdfDeveloperExtensions.ADBEName;
                extensionLevel = 8;
                break;
        }

        return pdfVersion;
    }
}
