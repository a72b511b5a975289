/*
 * Holds the settings for writing a PdfDocument, hands them to the document and chooses between
 * saving to a path or to a stream. SetPasswordEncryption picks an encryption level from the target
 * Version and installs a fresh password encryption. CreateWriterSettings and CreateReaderSettings
 * turn the options into file settings. The reader side reuses name and string buffers created on
 * first use, and Clone clears them so copies build their own.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using GemBox.Pdf.Security;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf
{
    internal sealed class PdfSaveOptions : SaveOptions
    {
        /// <summary>
        /// Created by CreateReaderSettings on first call and reused after that; Clone resets them
        /// to null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ByteArrayRefBuilder? nameBuffer, stringBuffer;

        /// <summary>
        /// A single shared instance; changing settable properties through Default affects every
        /// caller that uses it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfSaveOptions @default = new PdfSaveOptions();

        public static PdfSaveOptions Default => @default;


        public bool CloseInput { get; set; } = true;

        public bool UpdateId { get; set; } = true;

        public bool UpdateProducerInformation { get; set; } = true;

        public bool UpdateDateInformation { get; set; } = true;


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool CompressChangedObjects { get; } = true;

        public PdfSaveOptions()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfCrossReferenceType? crossReferenceType;
        /// <summary>
        /// The nullable field records whether a value was set; the getter reports the enum's
        /// default value when it was not.
        /// </summary>
        public PdfCrossReferenceType CrossReferenceType
        {
            get => crossReferenceType.GetValueOrDefault();
            set => crossReferenceType = value;
        }


        public bool CloseOutput { get; set; }

        public PdfVersion? Version { get; set; }


        private PdfEncryption? encryption;
        public PdfEncryption? Encryption
        {
            get => encryption;
            set => encryption = value;
        }


        /// <summary>
        /// PDF 1.4 and 1.5 get RC4 128, no version or 1.6 gets AES 128, 1.3 or lower gets RC4 40,
        /// and any other version gets AES 256. Any existing Encryption is replaced, and the new
        /// object is returned for the caller to configure.
        /// </summary>
        public PdfPasswordEncryption SetPasswordEncryption()
        {
            switch (Version)
            {
                case PdfVersion.PDF_1_4:
                case PdfVersion.PDF_1_5:
                    return SetPasswordEncryption(PdfEncryptionLevel.RC4_128);
                case null:
                case PdfVersion.PDF_1_6:
                    return SetPasswordEncryption(PdfEncryptionLevel.AES_128);
                default:
                    // Reached only for a non-null Version outside the listed cases.
                    return SetPasswordEncryption(Version <= PdfVersion.PDF_1_3 ? PdfEncryptionLevel.RC4_40 : PdfEncryptionLevel.AES_256);
            }
        }

        private PdfPasswordEncryption SetPasswordEncryption(PdfEncryptionLevel encryptionLevel)
        {
            var encryption = new PdfPasswordEncryption() { EncryptionLevel = encryptionLevel };
            Encryption = encryption;
            return encryption;
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool FreeUnreachableObjects { get; } = false;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool FreeUnreachableObjectsIfAllRead { get; } = false;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool UseFreeUnreachableObjects { get; } = false;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool UseFreeCrossReferenceEntries { get; } = false;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool UseUndefinedObjectNumbers { get; } = false;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool DecodeStreams { get; set; }


        /// <summary>
        /// MemberwiseClone is shallow, so the Encryption object is shared by the original and the
        /// clone; only the buffers are cleared.
        /// </summary>
        internal PdfSaveOptions Clone()
        {
            var clone = (PdfSaveOptions)MemberwiseClone();

            clone.nameBuffer = clone.stringBuffer = null;

            return clone;
        }


        /// <summary>
        /// Every argument is fixed except DecodeStreams, so instances differ only in that flag.
        /// </summary>
        internal PdfFileWriterSettings CreateWriterSettings()
        {
            return new PdfFileWriterSettings
            (
                PdfCharInfo.Lf,
                7,
                true,
                true,
                false,
                true,
                false,
                false,
                DecodeStreams
            );
        }

        /// <summary>
        /// The buffers are created on the first call and handed out again on later calls.
        /// </summary>
        internal PdfFileReaderSettings CreateReaderSettings()
        {
            return new PdfFileReaderSettings
            (
                nameBuffer ?? (nameBuffer = new ByteArrayRefBuilder()),
                stringBuffer ?? (stringBuffer = new ByteArrayRefBuilder()),
                true,
                true,
                false,
                false,
                true,
                null
            );
        }


        /// <summary>
        /// The document receives these options before any writing. A path takes priority over a
        /// stream, and when both are null nothing is written.
        /// </summary>
        internal override void Save(PdfDocument document, Stream? stream, string? path)
        {
            document.SaveOptions = this;

            if (path != null)
            {
                document.SavePdf(path);
                return;
            }

            if (stream != null)
                document.Save(stream);
        }
    }
}
