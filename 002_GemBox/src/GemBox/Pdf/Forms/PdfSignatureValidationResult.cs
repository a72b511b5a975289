using System.Diagnostics;

// ReSharper disable once CheckNamespace
namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents the PDF signature validation result.
    /// </summary>
    public sealed class PdfSignatureValidationResult
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isValid;

        /// <summary>
        /// Shared instances; the constructor is private, so every result is one of these two
        /// objects.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfSignatureValidationResult Invalid = new PdfSignatureValidationResult(false);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfSignatureValidationResult Valid = new PdfSignatureValidationResult(true);

        /// <summary>
        /// The only way to set the flag is through the two static instances.
        /// </summary>
        private PdfSignatureValidationResult(bool isValid) => this.isValid = isValid;

        /// <summary>
        /// Gets whether the current signature is <see langword="true"/> or <see langword="false"/>.
        /// </summary>
        public bool IsValid => this.isValid;

        /// <summary>
        /// Returns the string that represents the current object.
        /// </summary>
        /// <returns>String that represents the current object.</returns>
        public override string ToString() =>
            string.Format(null, ResourceStrings.ResolveString(1898145583), this.IsValid);
    }
}
