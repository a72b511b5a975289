/*
 * Holds the settings for loading a PDF: a read-only flag, a password, and an event for encrypted
 * documents. During a load, ValidatePassword first lets LoadingEncrypted subscribers decide the
 * outcome. Only if they leave it undecided and the encryption is password-based is the stored
 * Password checked. A wrong or badly encoded password raises an exception. The class also builds
 * save options from the defaults, builds parse settings, and checks a stream for a PDF header
 * without moving it.
 */
using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    public sealed class PdfLoadOptions
    {
        public PdfLoadOptions()
        {
        }

        /// <summary>
        /// Default returns this one shared instance, so setting a property on it affects every
        /// caller that uses Default.
        /// </summary>
        static readonly PdfLoadOptions defaultValue = new PdfLoadOptions();
        public static PdfLoadOptions Default
        {
            get { return PdfLoadOptions.defaultValue; }
        }

        bool readOnly;
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set { this.readOnly = value; }
        }

        string password = string.Empty;
        public string Password
        {
            get { return this.password; }
            set
            {
                // Null is rejected, so Password is never null; it starts as an empty string.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                this.password = value;
            }
        }

        bool authorizationOnDocumentOpen;
        public bool AuthorizationOnDocumentOpen
        {
            get { return this.authorizationOnDocumentOpen; }
            set { this.authorizationOnDocumentOpen = value; }
        }

        event EventHandler<Security.PdfLoadingEncryptedEventArgs>? loadingEncrypted;
        public event EventHandler<Security.PdfLoadingEncryptedEventArgs> LoadingEncrypted
        {
            add { this.loadingEncrypted += value; }
            remove { this.loadingEncrypted -= value; }
        }

        internal void ValidatePassword(PdfString id, Security.PdfEncryption encryption)
        {
            var validation = PasswordCheckResult.NotSet;
            // This stays true when a handler made the decision and becomes false when the stored
            // Password is checked. It picks which of two labels the error message uses.
            var isUserPassword = true;

            // The pattern copies the delegate to a local, so an unsubscribe after the check cannot
            // leave a null to invoke.
            if (this.loadingEncrypted is { } loadingEncryptedHandler)
            {
                var e = new Security.PdfLoadingEncryptedEventArgs(id, encryption);
                loadingEncryptedHandler(this, e);
                validation = e.GetValidation();
            }

            // With no decision from a handler and encryption that is not password-based,
            // validation stays NotSet and the method returns without throwing.
            if (validation == PasswordCheckResult.NotSet && encryption is Security.PdfPasswordEncryption passwordEncryption)
            {
                validation = passwordEncryption.Validate(this.Password, id);
                isUserPassword = false;
            }

            // Only these two results throw; any other result returns normally.
            switch (validation)
            {
                case PasswordCheckResult.Invalid:
                    throw new Security.InvalidPdfPasswordException(MessageFormatter.InvalidPasswordFormat(isUserPassword ? StringLookup.GetString(446527829) : StringLookup.GetString(446527884)));

                case PasswordCheckResult.InvalidEncoding:
                    throw new Security.InvalidPdfPasswordException(MessageFormatter.InvalidPasswordEncodingFormat(StringLookup.GetString(446527791) + (isUserPassword ? StringLookup.GetString(446527829) : StringLookup.GetString(446527884)) + StringLookup.GetString(446238374)));
            }
        }

        internal PdfLoadOptions Clone()
        {
            // This is a shallow copy. The clone starts with the same event subscribers, but
            // because delegates are immutable, later subscriptions on one do not reach the other.
            return (PdfLoadOptions)this.MemberwiseClone();
        }

        internal PdfSaveOptions CreateSaveOptions(PdfCrossReferenceType? crossReferenceType, Security.PdfEncryption encryption, ObjectSelection idFirst, ObjectSelection idSecond)
        {
            // Cloning keeps the shared default untouched. A cross-reference type already set there
            // wins over the one passed in.
            var saveOptions = PdfSaveOptions.Default.Clone();
            if (!saveOptions.crossReferenceType.HasValue)
                saveOptions.crossReferenceType = crossReferenceType;
            saveOptions.Encryption = encryption;
            saveOptions.idFirst = idFirst;
            saveOptions.idSecond = idSecond;

            return saveOptions;
        }

        internal static ParseSettings CreateParseOptions()
        {
            return new ParseSettings(new ObjectSelection(), new ObjectSelection(), true, true, false, true, true, null);
        }

        internal bool IsPdfFile(System.IO.Stream stream)
        {
            // The position is restored in finally, so the caller's stream is put back even if Scan
            // throws. The stream must support seeking.
            var position = stream.Position;
            try
            {
                return PdfHeaderReader.Scan(stream, true, out _);
            }
            finally
            {
                stream.Position = position;
            }
        }
    }
}
