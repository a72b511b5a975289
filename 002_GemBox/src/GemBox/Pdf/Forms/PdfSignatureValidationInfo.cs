using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Security;

// ReSharper disable once CheckNamespace
namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents the PDF signature validation info.
    /// </summary>
    /// <seealso cref="PdfSignaturePolicyIdentifier"/>
    public sealed class PdfSignatureValidationInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IList<PdfCertificate> certificates;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IList<PdfCertificateRevocationList> certificateRevocationLists;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IList<PdfOnlineCertificateStatusProtocolResponse> onlineCertificateStatusProtocolResponses;

        /// <summary>
        /// Gets a list of certificates in the certificate chain that will be added to the signature.
        /// </summary>
        public IList<PdfCertificate> Certificates => this.certificates;

        /// <summary>
        /// Gets a list of X.509 certificate revocation lists that will be added to the signature.
        /// </summary>
        public IList<PdfCertificateRevocationList> CertificateRevocationLists => this.certificateRevocationLists;

        /// <summary>
        /// Gets a list of OCSP responses that will be added to the signature.
        /// </summary>
        public IList<PdfOnlineCertificateStatusProtocolResponse> OnlineCertificateStatusProtocolResponses => this.onlineCertificateStatusProtocolResponses;

        /// <summary>
        /// Returns the string that represents the current object.
        /// </summary>
        /// <returns>String that represents the current object.</returns>
        public override string ToString() => string.Format(null,
            ResourceStrings.ResolveString(1898145516), this.Certificates.Count, this.CertificateRevocationLists.Count, this.OnlineCertificateStatusProtocolResponses.Count);

        /// <summary>
        /// Normalizes a caller-supplied sequence into a read-only snapshot; null and empty input
        /// both map to the shared empty list, so callers never get null.
        /// </summary>
        private static ReadOnlyCollection<T> ReadOnlyList<T>(IEnumerable<T> list, string argumentName)
        {
            if (list == null)
                return EmptyList<T>.Value;

            // Null items are rejected before copying, so a list with any null entry throws even if
            // every other item is valid.
            if (list.Any(item => item == null))
                throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898145588));

            // Copying to an array detaches the result from later changes to the caller's sequence.
            var array = list.ToArray();

            if (array.Length == 0)
                return EmptyList<T>.Value;

            // Array.AsReadOnly wraps the copy, so IList mutators on the returned list throw
            // NotSupportedException.
            return Array.AsReadOnly(array);
        }
    }
}
