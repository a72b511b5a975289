/*
 * Holds settings used when a PDF file is opened: read-only mode, the document-open password and an
 * event raised for encrypted files. A shared default instance exists, and Clone gives a shallow
 * copy for per-load changes. When encryption is found, OnLoadingEncrypted first lets subscribers
 * supply a password result. It falls back to the Password property only for password-based
 * encryption, and a rejected password ends the load with InvalidPdfPasswordException. The class
 * also builds the reader settings and save options for the loaded document.
 */
namespace GemBox.Pdf
{
    using System;
    using System.Diagnostics;
    using GemBox.Binary;
    using GemBox.Pdf.Objects;
    using GemBox.Pdf.Objects.IO.Serialization;
    using GemBox.Pdf.Security;
    using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

    internal sealed class PdfLoadOptions
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfLoadOptions @default = new();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string password = string.Empty;

        #region Constructors

        public PdfLoadOptions()
        {
        }
        #endregion

        #region Properties
        #region Static

        public static PdfLoadOptions Default => @default;
        #endregion

        public bool ReadOnly { get; set; }

        public string Password
        {
            get => password;
            // Null is rejected; the empty default stands for no password.
            set => password = value ?? throw new ArgumentNullException(nameof(value));
        }

        public bool AuthorizationOnDocumentOpen { get; set; }
        #endregion

        #region Methods
        internal PdfLoadOptions Clone()
        {
            // Shallow copy: the password string and the current LoadingEncrypted delegate are
            // shared. Delegates are immutable, so a later subscription on either instance does not
            // reach the other.
            return (PdfLoadOptions)MemberwiseClone();
        }

        internal PdfSaveOptions CreateSaveOptions(PdfCrossReferenceType? crossReferenceType, PdfEncryption encryption,
            ByteArrayRefBuilder nameBuffer, ByteArrayRefBuilder stringBuffer)
        {
            var saveOptions = PdfSaveOptions.Default.Clone();
            // Fills the cross-reference type only when the default options leave it unset, so a
            // configured default wins over the value passed in.
            saveOptions.crossReferenceType ??= crossReferenceType;
            saveOptions.Encryption = encryption;
            saveOptions.nameBuffer = nameBuffer;
            saveOptions.stringBuffer = stringBuffer;
            return saveOptions;
        }

        internal PdfFileReaderSettings CreateReaderSettings()
        {
            // Fresh name and string buffers are created on each call, so separate loads share no
            // buffer state.
            return new PdfFileReaderSettings(
                new ByteArrayRefBuilder(), new ByteArrayRefBuilder(),
                throwOnMissingReference: true, allowUnexpectedDictionaryEntries: true, allowExtraDataAfterEnd: false,
                useXRefTableLocationOnError: true, useSlowFileObjectsState: true, null);
        }
        #endregion

        #region Events

        public event EventHandler<PdfLoadingEncryptedEventArgs>? LoadingEncrypted;

        internal void OnLoadingEncrypted(PdfString documentId, PdfEncryption encryption)
        {
            var result = PdfSetPasswordResult.NotSet;
            var isConceptual = true;

            if (LoadingEncrypted is { } eventHandler)
            {
                var eventArgs = new PdfLoadingEncryptedEventArgs(documentId, encryption);
                eventHandler(this, eventArgs);
                result = eventArgs.SetPasswordResult;
            }

            // The Password property is used only when no handler set a result and the encryption
            // is password-based. isConceptual then records that the result came from the property,
            // which decides which source the error message names.
            if (result == PdfSetPasswordResult.NotSet && (encryption as PdfPasswordEncryption) is { } passwordEncryption)
            {
                result = passwordEncryption.SetPassword(password, documentId);
                isConceptual = false;
            }

            // Results other than the two invalid cases return without throwing, including NotSet
            // when the encryption is not password-based.
            switch (result)
            {
                case PdfSetPasswordResult.Invalid:
                    throw new InvalidPdfPasswordException(Messages.EncryptionDocumentOpenPasswordInvalid(
                        isConceptual ? nameof(PdfLoadingEncryptedEventArgs) + ".SetPassword method" : nameof(PdfLoadOptions) + "." + nameof(Password) + " property"));

                case PdfSetPasswordResult.InvalidEncoding:
                    throw new InvalidPdfPasswordException(Messages.EncryptionRevision4OrLessPasswordInvalid(
                        "Document Open password (supplied via " + (isConceptual ?
                            nameof(PdfLoadingEncryptedEventArgs) + ".SetPassword method" : nameof(PdfLoadOptions) + "." + nameof(Password) + " property") + ")"));
            }
        }
        #endregion
    }
}
