/*
 * Wraps raw OCSP response bytes, decoding them and their embedded certificates only on first
 * request and caching both results.
 */
using GemBox.Cryptography.X509;
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Security
{
    internal sealed class PdfOnlineCertificateStatusProtocolResponse
    {
        private readonly byte[] rawData;
        private OnlineCertificateStatusProtocolResponseData data;
        private PdfCertificate[] certificates;

        /// <summary>
        /// Null is rejected, so rawData is never null afterwards.
        /// </summary>
        public PdfOnlineCertificateStatusProtocolResponse(byte[] rawData) { this.rawData = rawData ?? throw new ArgumentNullException(nameof(rawData)); }

        /// <summary>
        /// Hands out the stored array itself, without the copy that GetRawData makes.
        /// </summary>
        internal byte[] RawDataUnsafe => rawData;

        /// <summary>
        /// Parsed on first access through the default crypto service, then cached.
        /// </summary>
        internal OnlineCertificateStatusProtocolResponseData Data => data ?? (data = PdfCryptoService.Default.GetOnlineCertificateStatusProtocolResponseData(rawData));

        internal IList<PdfCertificate> Certificates
        {
            get
            {
                if (certificates == null)
                {
                    var rawCertificates = Data.GetCertificates();
                    // A null or empty certificate list becomes the shared empty array.
                    if (rawCertificates == null || rawCertificates.Count == 0)
                        certificates = Empty<PdfCertificate>.Array;
                    else
                    {
                        var result = new PdfCertificate[rawCertificates.Count];
                        for (var i = 0; i < result.Length; i++)
                            result[i] = new PdfCertificate(rawCertificates[i]);
                        certificates = result;
                    }
                }

                return certificates;
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored bytes.
        /// </summary>
        public byte[] GetRawData() => (byte[])rawData.Clone();
    }
}
