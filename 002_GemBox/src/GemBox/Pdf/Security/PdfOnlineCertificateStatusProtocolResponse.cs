using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Represents a response from an OCSP responder (Online Certificate Status Protocol).
    /// Use it to provide your own logic for retrieving an OCSP response.
    /// </summary>
    public sealed class PdfOnlineCertificateStatusProtocolResponse
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly byte[] rawData;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OcspResponseData2 ocspResp;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfCertificate[] certificates;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOnlineCertificateStatusProtocolResponse"/>.
        /// </summary>
        public PdfOnlineCertificateStatusProtocolResponse(byte[] rawData)
        {
            // Null is rejected here so that GetRawData and the lazy parsing never have to check
            // for it.
            this.rawData = rawData ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898116728));
        }

        internal byte[] GetRawBytes()
        {
            return this.rawData;
        }

        /// <summary>
        /// The response is parsed once on first use and then cached; a parse failure leaves the
        /// cache empty, so the next call parses again.
        /// </summary>
        internal OcspResponseData2 GetParsedResponse()
        {
            if (this.ocspResp == null)
                this.ocspResp = HashAlgorithmRegistry.CertificateInterop.ParseOcspResponse(this.rawData);
            return this.ocspResp;
        }

        internal IList<PdfCertificate> GetCertificates()
        {
            if (this.certificates == null)
            {
                // A response without embedded certificates gives a shared empty array rather than
                // null, so callers can always enumerate the result.
                IList<byte[]> certificates = this.GetParsedResponse().GetCerts();
                if (certificates == null || certificates.Count == 0)
                {
                    this.certificates = Array.Empty<PdfCertificate>();
                }
                else
                {
                    // Each DER blob is wrapped in the order the response lists them, and the array
                    // is built only once.
                    var result = new PdfCertificate[certificates.Count];
                    for (int i = 0; i < result.Length; i++)
                        result[i] = new PdfCertificate(certificates[i]);
                    this.certificates = result;
                }
            }
            return this.certificates;
        }

        internal string GetResponderName()
        {
            // The responder is named by its identifier bytes written as hex, not by a
            // distinguished name.
            return BinaryText.ToHex(this.GetParsedResponse().GetResponderId());
        }

        /// <summary>
        /// Gets a copy of the raw data of the <see cref="PdfOnlineCertificateStatusProtocolResponse"/>.
        /// </summary>
        public byte[] GetRawData()
        {
            // A clone is returned so callers cannot change the bytes that the cached parse came
            // from.
            return ((byte[])this.rawData.Clone());
        }
    }
}
