using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Provides data for the <see cref="PdfLoadingOptions.LoadingEncrypted">LoadingEncrypted</see> event.
    /// </summary>
    public sealed class PdfLoadingEncryptedEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfString id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfEncryption encryption;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AuthenticationResult passwordResult;

        /// <summary>
        /// The id is the document identifier, which GetPassword returns and Authenticate takes as
        /// its second argument; despite the method name, it is not a password.
        /// </summary>
        internal PdfLoadingEncryptedEventArgs(PdfString id, PdfEncryption encryption)
        {
            this.id = id;
            this.encryption = encryption;
        }

        internal PdfString GetPassword()
        {
            return this.id;
        }

        internal AuthenticationResult GetResult()
        {
            return this.passwordResult;
        }

        private void SetPasswordResult(AuthenticationResult passwordResult)
        {
            this.passwordResult = passwordResult;
        }

        /// <summary>
        /// Gets the encryption used for decrypting the PDF document.
        /// </summary>
        public PdfEncryption Encryption => this.encryption;

        /// <summary>
        /// Sets the password <em>value</em> for the <see cref="PdfEncryption">encryption</see>.
        /// </summary>
        /// <param name="password">Password.</param>
        /// <returns>
        /// <see langword="true"/> if the password is correct for the <see cref="PdfEncryption">encryption</see>;
        /// <see langword="false" /> otherwise.
        /// </returns>
        public bool SetPassword(string password)
        {
            // When the encryption is not password based, the result falls back to the default
            // AuthenticationResult, so the method returns false without throwing.
            var encryption = this.Encryption as PdfPasswordEncryption;
            // The null check runs before Authenticate, so a null password throws even when the
            // encryption is not password based.
            this.SetPasswordResult(encryption?.Authenticate(password ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898116677)), this.GetPassword()) ?? default(AuthenticationResult));
            return this.GetResult() == AuthenticationResult.Correct;
        }
    }
}
