using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Represents an encrypted payload dictionary, specified in PDF 2.0.
    /// </summary>
    public sealed partial class PdfEncryptedPayload : PdfObject
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CryptographicFilterVersionKey = new PdfEntryDescriptor("CFV", PdfObjectType2.Name, 0, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

        /// <summary>
        /// The static constructor registers the wrapper factory, so dictionaries of this kind are
        /// wrapped as PdfEncryptedPayload. It runs on first use of the type.
        /// </summary>
        static PdfEncryptedPayload() => PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfEncryptedPayload>(PdfEncryptedPayload.Wrap));

        private static PdfEncryptedPayload Wrap(PdfDictionary dict) => new PdfEncryptedPayload(dict);

        /// <summary>
        /// Setting State links the dictionary back to this wrapper.
        /// </summary>
        private PdfEncryptedPayload(PdfDictionary dict)
        {
            dataDictionary = dict;
            dataDictionary.State = this;
        }

        internal override PdfBasicCollection Source => dataDictionary;

        internal override PdfDictionary GetDictionary() => dataDictionary;

        internal static PdfEncryptedPayload CreateWithFilterName(string cryptographicFilterName) => new PdfEncryptedPayload(PdfDictionary.Create(1)) { CryptographicFilterName = cryptographicFilterName };

        /// <summary>
        /// Gets or sets the crypt filter name used to decode the Data entry in this structure.
        /// </summary>
        public string CryptographicFilterName
        {
            get => dataDictionary.GetEntry(PdfDictionary.SubtypeRule).ToString();
            // A null or empty name is rejected, because the name entry must always hold a value.
            set => dataDictionary.SetEntry(PdfDictionary.SubtypeRule, !String.IsNullOrEmpty(value) ? PdfName.Create(value) : throw new ArgumentNullException(nameof(CryptographicFilterName), "name begins with '%'"));
        }

        /// <summary>
        /// Gets or sets the crypt filter version.
        /// </summary>
        public string CryptographicFilterVersion
        {
            get => dataDictionary.GetEntry(CryptographicFilterVersionKey)?.ToString();
            // Setting null removes the entry, and the getter then returns null.
            set => dataDictionary.SetEntry(CryptographicFilterVersionKey, value != null ? PdfName.Create(value) : null);
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="PdfEncryptedPayload"/> object.
        /// </summary>
        public override string ToString()
        {
            // Appends the version after a space when one is set. For example, a name with version
            // "1" prints as "name 1", and without a version only the name is printed.
            var str = CryptographicFilterName;
            var version = CryptographicFilterVersion;
            if (!String.IsNullOrEmpty(version))
                str += " " + version;

            return str;
        }
    }
}
