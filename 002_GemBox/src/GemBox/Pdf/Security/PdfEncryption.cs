/*
 * Wraps a PDF encryption dictionary and reads or writes its entries: filter and subfilter names,
 * version, key length, and the crypt filter names for streams, strings and embedded files.
 * FromDictionary maps each dictionary to one wrapper, cached in the dictionary's State. It picks
 * the password subclass when the filter is the standard one. A missing stream or string filter
 * name falls back to the identity name, and the setters store null when a value equals its
 * fallback, so default values are left unwritten. The Uses… methods and GetRequiredVersion use the
 * version and these names to decide what is encrypted and the lowest PDF version the settings
 * need.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Represents a document encryption dictionary.
    /// </summary>
    public partial class PdfEncryption : PdfObject
    {
        /// <summary>
        /// This is the one Filter value that makes FromDictionary create a PdfPasswordEncryption;
        /// subclasses can see it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected static readonly PdfName standardFilterName = PdfName.Create("Standard");

        /// <summary>
        /// Returned when StmF or StrF is missing, and compared against by their setters so the
        /// entry is omitted.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName IdentityFilterName = PdfName.Create(ResourceStrings.ResolveString(1898210565));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor FilterKey = new PdfEntryDescriptor("Filter", PdfObjectType2.Name, 0x0040, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor SubFilterKey = new PdfEntryDescriptor("SubFilter", PdfObjectType2.Name, 0x0040, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor VersionKey = new PdfEntryDescriptor("V", PdfObjectType2.Number, 0x0040, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor LengthKey = new PdfEntryDescriptor("Length", PdfObjectType2.Number, 0x0040, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CryptFilterDictionaryKey = new PdfEntryDescriptor("CF", PdfObjectType2.Dictionary, 0x0040, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CryptStreamFilterKey = new PdfEntryDescriptor("StmF", PdfObjectType2.Name, 0x0040, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CryptStringFilterKey = new PdfEntryDescriptor("StrF", PdfObjectType2.Name, 0x41, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CryptEmbeddedFileFilterKey = new PdfEntryDescriptor("EFF", PdfObjectType2.Name, 0x41, PdfVersion.PDF_1_6, PdfRequirement.Optional, null);

        /// <summary>
        /// Returns the wrapper already held in State, so repeated calls on one dictionary give the
        /// same object. Only the first call reads the Filter entry.
        /// </summary>
        internal static PdfEncryption FromDictionary(PdfDictionary dict)
        {
            if (dict.State == null)
            {
                var filter = dict.GetEntry(FilterKey);

                // Standard security handler or other.
                return filter.Equals(standardFilterName)
                    ? new PdfPasswordEncryption(dict)
                    : new PdfEncryption(dict);
            }

            return (PdfEncryption)dict.State;
        }

        /// <summary>
        /// Storing this in State is what lets FromDictionary return the same instance later.
        /// </summary>
        internal PdfEncryption(PdfDictionary dict)
        {
            dataDictionary = dict;
            dataDictionary.State = this;
        }

        internal sealed override PdfBasicCollection Source => dataDictionary;

        internal sealed override PdfDictionary GetDictionary() => dataDictionary;

        private protected PdfName GetFilterName() => (PdfName)dataDictionary.GetEntry(FilterKey);

        private protected void SetFilterName(PdfName value) => dataDictionary.SetEntry(FilterKey, value);

        private PdfName GetSubFilterName() => (PdfName)dataDictionary.GetEntry(SubFilterKey);

        /// <summary>
        /// A missing V entry reads as 0, and SetVersion(0) removes the entry, so 0 and absent mean
        /// the same thing.
        /// </summary>
        internal double GetVersion() => ((PdfNumber)dataDictionary.GetEntry(VersionKey))?.Value ?? 0;

        internal void SetVersion(double value) => dataDictionary.SetEntry(VersionKey, value == 0 ? null : PdfNumber.Create(value));

        /// <summary>
        /// When GetLengthValue has no value, the key length is taken as 40.
        /// </summary>
        private protected int GetKeyLength() => GetLengthValue().GetValueOrDefault(40);

        private protected void SetKeyLength(int value) => dataDictionary.SetEntry(LengthKey, PdfInteger.Create(value));

        private PdfDictionary GetCryptFilterDictionary() => (PdfDictionary)dataDictionary.GetEntry(CryptFilterDictionaryKey);

        private void SetCryptFilterDictionary(PdfDictionary value) => dataDictionary.SetEntry(CryptFilterDictionaryKey, value);

        private PdfName GetStreamFilterName() => (PdfName)dataDictionary.GetEntry(CryptStreamFilterKey) ?? IdentityFilterName;

        private void SetStreamFilterName(PdfName value) => dataDictionary.SetEntry(CryptStreamFilterKey, IdentityFilterName.Equals(value) ? null : value);

        private PdfName GetStringFilterName() => (PdfName)dataDictionary.GetEntry(CryptStringFilterKey) ?? IdentityFilterName;

        private void SetStringFilterName(PdfName value) => dataDictionary.SetEntry(CryptStringFilterKey, IdentityFilterName.Equals(value) ? null : value);

        /// <summary>
        /// Embedded files fall back to the stream filter name rather than identity, and the setter
        /// omits EFF when it matches the current stream filter. Set the stream filter first, or EFF
        /// is written or dropped against the old value.
        /// </summary>
        private PdfName GetEmbeddedFileFilterName() => (PdfName)dataDictionary.GetEntry(CryptEmbeddedFileFilterKey) ?? GetStreamFilterName();

        private void SetEmbeddedFileFilterName(PdfName value) => dataDictionary.SetEntry(CryptEmbeddedFileFilterKey, GetStreamFilterName().Equals(value) ? null : value);

        /// <summary>
        /// These convert the enum to its PDF name and pass it to the name setters, which apply the
        /// default-omission rules above.
        /// </summary>
        private protected void SetStreamCryptFilter(PdfCryptFilterName value) => SetStreamFilterName(EnumHelper.ToPdfName<PdfCryptFilterName>(value));

        private protected void SetStringCryptFilter(PdfCryptFilterName value) => SetStringFilterName(EnumHelper.ToPdfName<PdfCryptFilterName>(value));

        private protected void SetEmbeddedFileCryptFilter(PdfCryptFilterName value) => SetEmbeddedFileFilterName(EnumHelper.ToPdfName<PdfCryptFilterName>(value));

        /// <summary>
        /// Below version 4 every kind is encrypted, whatever the crypt filters say; for example,
        /// V=2 returns true without reading StmF. From version 4 on, each kind is encrypted unless
        /// its filter is Identity.
        /// </summary>
        internal bool UsesEncryptedStreams() => GetVersion() < 4 || GetStreamCryptFilter() != PdfCryptFilterName.Identity;

        internal bool UsesEncryptedStrings() => GetVersion() < 4 || GetStringCryptFilter() != PdfCryptFilterName.Identity;

        internal bool UsesEncryptedEmbeddedFiles() => GetVersion() < 4 || GetEmbeddedFileCryptFilter() != PdfCryptFilterName.Identity;

        /// <summary>
        /// Returns true for versions below 4. Otherwise it returns the flag of the crypt filter
        /// named by StmF, where a missing filter counts as true, and false when streams are not
        /// encrypted.
        /// </summary>
        internal virtual bool RequiresCryptFilterInfo()
        {
            if (UsesEncryptedStreams())
                if (GetVersion() < 4)
                    return true;
                else
                    return GetCryptFilter(GetStreamFilterName())?.GetFlag() ?? true;

            return false;
        }

        internal bool IsDictionaryReadOnly() => dataDictionary.IsReadOnly;

        /// <summary>
        /// Builds a new CF dictionary holding only this entry and replaces any existing CF, so
        /// filters added earlier are dropped.
        /// </summary>
        internal void AddCryptFilter(PdfName name, PdfTypedDictionary handler)
        {
            var cryptFilter = PdfDictionary.Create(1);
            cryptFilter.Add(name, handler.GetDictionary());

            SetCryptFilterDictionary(cryptFilter);
        }

        /// <summary>
        /// A read-only dictionary is how this type marks a document that may only be read; write
        /// paths call this first.
        /// </summary>
        private protected void ThrowIfReadOnly()
        {
            if (dataDictionary.IsReadOnly)
                throw new InvalidOperationException("There're encrypted objects in this document. You can only read from this document.");
        }

        /// <summary>
        /// The base type throws NotSupportedException naming the filter; a handler can only come
        /// from an override.
        /// </summary>
        internal virtual CryptHandler EncryptString(PdfString id, PdfVersion? version) => throw new NotSupportedException(MessageFormatter.FormatFailure(GetFilterName()));

        /// <summary>
        /// Starts at PDF 1.1 and only ever raises it through Max, so the order of the checks does
        /// not change the result. For example, V=4 with an AESV2 crypt filter gives 1.6, and V=3
        /// with a SubFilter gives 1.4. The out values stay null and 0 unless V is 5.
        /// </summary>
        internal PdfVersion GetRequiredVersion(out PdfName additionalSecurityNameAdbe, out int additionalSecurityLevelAdbe)
        {
            additionalSecurityNameAdbe = null;
            additionalSecurityLevelAdbe = 0;

            var version = PdfVersion.PDF_1_1;
            if (GetSubFilterName() != null)
                version = PdfVersionCodec.Max(version, PdfVersion.PDF_1_3);

            var security = GetVersion();

            switch (security)
            {
                case 2:
                case 3:
                    version = PdfVersionCodec.Max(version, PdfVersion.PDF_1_4);

                    break;

                case 4:
                    version = PdfVersionCodec.Max(version, PdfVersion.PDF_1_5);

                    // An EFF filter that differs from the stream filter raises the minimum to 1.6.
                    if (!GetStreamFilterName().Equals(GetEmbeddedFileFilterName()))
                        version = PdfVersionCodec.Max(version, PdfVersion.PDF_1_6);

                    if (GetCryptFilterDictionary() != null)
                    foreach (PdfName key in GetCryptFilterDictionary().Keys)
                    {
                        // The loop stops at the first AESV2 filter, since this branch cannot go
                        // above 1.6.
                        if (GetCryptFilter(key).GetMethod() == CryptFilterMethod.AESV2)
                        {
                            version = PdfVersionCodec.Max(version, PdfVersion.PDF_1_6);

                            break;
                        }
                    }

                    break;

                case 5:
                    version = PdfVersionCodec.Max(version, PdfVersion.PDF_1_7);

                    // For V=5 the out values are PdfVersionObject.typeName and level 8; callers
                    // get them only through these parameters.
                    additionalSecurityNameAdbe = PdfVersionObject.typeName;
                    additionalSecurityLevelAdbe = 8;

                    break;
            }

            return version;
        }
    }
}
