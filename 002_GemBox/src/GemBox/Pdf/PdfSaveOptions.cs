using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Security;

namespace GemBox.Pdf
{
    /// <summary>
    /// Represents save options for the <see cref="PdfDocument"/> class.
    /// </summary>
    public sealed class PdfSaveOptions : SaveOptions, IPdfSaveOptionsSource
    {
        #region Static fields

        /// <summary>
        /// The shared Default instance is mutable, so setting a property on it changes the defaults
        /// for every caller that uses Default.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfSaveOptions instance = new PdfSaveOptions();

        /// <summary>
        /// -1 lies outside the named RenderingMode values, so it serves as a marker that Save
        /// checks for and sends to SaveWithRendering with this raw value.
        /// </summary>
        private const RenderingMode DrawingContextRenderingMode = (RenderingMode)(-1);

        #endregion

        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BufferWriter objectCache;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BufferWriter secondaryObjectCache;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfCrossReferenceType? crossReferenceTypeValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool closeInput = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool closeOutput = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfVersion? version = null;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool updateId = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool updateProducerInformation = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool updateDateInformation = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfEncryption encryption = null;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool optionFlagOne = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool optionFlagTwo = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool optionFlagThree = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool optionFlagFour = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool optionFlagFive = false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool optionFlagSix = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool signatureFlag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfALevel saveMode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDocument documentBeingSaved;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RenderingMode renderingMode = RenderingDefaults.FromRaw(RenderBackend.Internal);

        #endregion

        #region Properties

        /// <summary>
        /// Gets the instance of <see cref="PdfSaveOptions"/> with default values.
        /// </summary>
        public static PdfSaveOptions Default => instance;

        /// <summary>
        /// Gets or sets the file's cross-reference type to be used.
        /// </summary>
        public PdfCrossReferenceType CrossReferenceType
        {
            // When the type was never set, this returns the enum's default value, although the
            // field itself still records that no choice was made.
            get => this.crossReferenceTypeValue.GetValueOrDefault();
            set => this.crossReferenceTypeValue = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the input should be closed after the current saving operation is completed.
        /// </summary>
        public bool CloseInput
        {
            get => this.closeInput;
            set => this.closeInput = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the output should be closed after the current saving operation is completed.
        /// </summary>
        public bool CloseOutput
        {
            get => this.closeOutput;
            set => this.closeOutput = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to persist the document's version.
        /// </summary>
        /// <remarks>
        /// Set this property to <c>null</c> to persist the document's current version.<br/>
        /// Set it to any other value to persist the document in the specified version.
        /// <br/>In this case, the features belonging to a later version could be changed to their equivalents from the earlier version or, if they don't exist, removed.
        /// </remarks>
        public PdfVersion? Version
        {
            get => this.version;
            set => this.version = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to update the first element of the file's ID entry (identifying file's initial state).
        /// </summary>
        public bool UpdateId
        {
            get => this.updateId;
            set => this.updateId = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to update the 'Producer' entry in the document information dictionary.
        /// </summary>
        public bool UpdateProducerInformation
        {
            get => this.updateProducerInformation;
            set => this.updateProducerInformation = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to update the 'ModDate' entry in the document information dictionary.
        /// </summary>
        public bool UpdateDateInformation
        {
            get => this.updateDateInformation;
            set => this.updateDateInformation = value;
        }

        /// <summary>
        /// Gets or sets the encryption to be used for password-based document encryption.
        /// </summary>
        /// <returns>An instance of the <see cref="PdfEncryption"/> class that will be used for the document encryption.</returns>
        public PdfEncryption Encryption
        {
            get => this.encryption;
            set => this.encryption = value;
        }

        /// <summary>
        /// Sets the encryption to be used for password-based document encryption
        /// to the <see cref="PdfPasswordEncryption"/> class configured with appropriate encryption level for the specified PDF version.
        /// </summary>
        /// <returns>An instance of the <see cref="PdfPasswordEncryption"/> class that will be used for the document encryption.</returns>
        /// <remarks>
        /// If the document version is not specified, the AES 128-bit encryption level will be used.
        /// </remarks>
        public PdfPasswordEncryption SetPasswordEncryption()
        {
            // Version pattern: unset gives AES 128, 1.3 and earlier give RC4 40, 1.4 and 1.5 give
            // RC4 128, 1.6 gives AES 128, and any later version gives AES 256. The arm order
            // matters, because the relational arm has to come before the catch-all.
            var encryption = this.Version switch
            {
                null => new PdfPasswordEncryption()
                {
                    EncryptionLevel = PdfEncryptionLevel.AES_128
                },
                var version and <= PdfVersion.PDF_1_3 => new PdfPasswordEncryption()
                {
                    EncryptionLevel = PdfEncryptionLevel.RC4_40
                },
                PdfVersion.PDF_1_4 or PdfVersion.PDF_1_5 => new PdfPasswordEncryption()
                {
                    EncryptionLevel = PdfEncryptionLevel.RC4_128
                },
                PdfVersion.PDF_1_6 => new PdfPasswordEncryption()
                {
                    EncryptionLevel = PdfEncryptionLevel.AES_128
                },
                _ => new PdfPasswordEncryption()
                {
                    EncryptionLevel = PdfEncryptionLevel.AES_256
                },
            };

            // This replaces any encryption set earlier, including encryption that is not password
            // based.
            this.Encryption = encryption;

            return encryption;
        }

        #endregion

        #region Methods

        internal bool GetOptionFlagOne() => this.optionFlagOne;

        internal bool GetOptionFlagTwo() => this.optionFlagTwo;

        internal bool GetOptionFlagThree() => this.optionFlagThree;

        internal bool GetOptionFlagFour() => this.optionFlagFour;

        internal bool GetOptionFlagFive() => this.optionFlagFive;

        internal bool GetOptionFlagSix() => this.optionFlagSix;

        internal bool GetSignatureFlag() => this.signatureFlag;

        internal void SetSignatureFlag(bool value) => this.signatureFlag = value;

        internal PdfALevel GetSaveMode() => this.saveMode;

        internal void SetSaveMode(PdfALevel value) => this.saveMode = value;

        internal RenderingMode GetRenderingMode() => this.renderingMode;

        internal void SetRenderingMode(RenderingMode value) => this.renderingMode = RenderingDefaults.Validate(value);

        internal void SetDrawingContextRenderingMode() => this.renderingMode = DrawingContextRenderingMode;

        internal PdfSaveOptions Clone()
        {
            // The shallow copy shares the encryption object and the document reference, but the
            // buffer writers are cleared so each clone creates its own on first use.
            var clone = (PdfSaveOptions)this.MemberwiseClone();

            clone.objectCache = clone.secondaryObjectCache = null;

            return clone;
        }

        internal ImageDecodeOptions CreateWriterSettings() => new(
            TextCharacters.Standard,
            7,
            true,
            true,
            false,
            true,
            false,
            false,
            this.GetSignatureFlag());

        internal ChangeNotifier CreateObjectContext() => new(
            this.objectCache ??= new BufferWriter(),
            this.secondaryObjectCache ??= new BufferWriter(),
            true,
            true,
            false,
            false,
            true,
            null);

        internal override void Save(PdfDocument document, Stream output, string file)
        {
            // The drawing-context marker is not passed through Normalize, so it reaches the
            // rendering writer unchanged.
            if (this.renderingMode == DrawingContextRenderingMode)
            {
                this.SaveWithRendering(document, output, file, DrawingContextRenderingMode);
            }
            else
            {
                // Every other mode is normalized before use; the second result from Normalize is
                // discarded.
                this.SaveCore(document, output, file, RenderingDefaults.Normalize(this.renderingMode, out bool _));
            }
        }

        private void SaveCore(PdfDocument document, Stream output, string file, RenderingMode renderingMode)
        {
            // Any save mode other than the default goes through the rendering writer, even when
            // the rendering mode is the ordinary one.
            if (this.GetSaveMode() != default)
            {
                this.SaveWithRendering(document, output, file, renderingMode);
            }
            else
            {
                // The document keeps a reference to these options for its own save call; a file
                // path takes priority over the stream when both are given.
                document.SaveOptions = this;
                if (file != null)
                    document.SaveToFile(file);
                else if (output != null)
                    document.Save(output);
            }
        }

        private void SaveWithRendering(PdfDocument document, Stream output, string file, RenderingMode renderingMode)
        {
            try
            {
                // The signature info callback reads this field, so it has to be set before the
                // writer runs and cleared in finally, even if writing throws.
                this.documentBeingSaved = document;

                var pageContext = new PageContext(
                    false,
                    false,
                    new BitmapCache(null, RenderingProfile.ForRenderingMode(renderingMode)),
                    document.Form.GetSignatureField()?.Appearance.SignatureLayer,
                    null,
                    this.GetSaveMode(),
                    false);

                using (new IRenderContext(document, this, renderingMode, FontTableKind.None, BoxKind.Screen, true, false))
                {
                    LayoutHelpers.Write(new PdfDocumentWriter(this, pageContext), document, output, file);
                }
            }
            finally
            {
                this.documentBeingSaved = null;
            }
        }

        #endregion

        #region IPdfSaveOptionsSource explicit implementation

        string IPdfSaveOptionsSource.GetDocumentOpenPassword() => (this.Encryption as PdfPasswordEncryption)?.DocumentOpenPassword;

        string IPdfSaveOptionsSource.GetPermissionsPassword() => (this.Encryption as PdfPasswordEncryption)?.PermissionsPassword;

        /// <summary>
        /// Without password encryption, the shared default permissions are used.
        /// </summary>
        PdfUserAccessPermissions IPdfSaveOptionsSource.GetPermissions() => (this.Encryption as PdfPasswordEncryption)?.Permissions ?? DefaultPermissions.Value;

        DocumentInfo IPdfSaveOptionsSource.GetSignatureInfo()
        {
            // Null when no save is in progress or the document has no signatures, so this only
            // gives data during SaveWithRendering.
            if (this.documentBeingSaved?.HasSignatures() != true)
                return null;

            var documentForm = this.documentBeingSaved.Form;
            var signatureHandler = documentForm.GetSignatureHandler();

            // The signature is looked up for the document's single signature field, and its format
            // name is added after the resolved prefix.
            var signature = signatureHandler.GetSignature(documentForm.GetSignatureField());

            return DefaultPermissions.CreateSignatureInfo(
                new SignatureData(
                    ResourceStrings.ResolveString(1898397001) + EnumHelper.ToStringCached<PdfSignatureFormat>(signature.Format).ToString(),
                    signature.ContentsLength,
                    signatureHandler),
                signature.Location,
                signature.Reason,
                signature.ContactInfo,
                ComponentInfo.Title,
                StringTable.secondaryToken);
        }

        PdfALevel IPdfSaveOptionsSource.GetSaveMode() => this.GetSaveMode();

        PdfVersion? IPdfSaveOptionsSource.GetVersion() => this.Version;

        #endregion

        #region Nested types

        /// <summary>
        /// The handler is kept so that the signature is computed later, over the written stream,
        /// rather than when this object is built.
        /// </summary>
        private sealed class SignatureData : ISignatureData
        {
            private readonly SignatureHandler handler;
            private readonly string name;
            private readonly int contentsLength;

            internal SignatureData(string name, int contentsLength, SignatureHandler handler)
            {
                this.name = name;
                this.contentsLength = contentsLength;
                this.handler = handler;
            }

            public string GetSignatureName() => this.name;

            public int GetContentsLength() => this.contentsLength;

            public byte[] ComputeSignature(Stream stream) => this.handler.ComputeSignature(stream);
        }

        #endregion
    }
}
