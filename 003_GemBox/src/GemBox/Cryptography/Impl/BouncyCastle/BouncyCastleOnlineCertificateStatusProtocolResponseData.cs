/*
 * Decodes an OCSP response from raw bytes with BouncyCastle and exposes whether it carries a basic
 * response, along with the encodings of any certificates embedded in it. The constructor decodes
 * the outer response, then casts its response object to BasicOcspResp. A response of any other
 * kind leaves that field null, and IsValid reports this.
 */
using System.Collections.Generic;
using GemBox.Cryptography.Impl.BouncyCastle;
using GemBox.Cryptography.X509;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;

namespace GemBox.Cryptography.Impl.BouncyCastle
{
    internal sealed class BouncyCastleOnlineCertificateStatusProtocolResponseData : OnlineCertificateStatusProtocolResponseData
    {
        private readonly OcspResp ocspResp;
        private readonly BasicOcspResp basicOcspResp;

        internal BouncyCastleOnlineCertificateStatusProtocolResponseData(byte[] rawData)
        {
            ocspResp = new OcspResp(rawData);
            basicOcspResp = ocspResp.GetResponseObject() as BasicOcspResp;
        }

        public override bool IsValid => basicOcspResp != null;

        /// <summary>
        /// Reads basicOcspResp directly, so IsValid must be true first. Returns a new array with
        /// one encoded entry per certificate, or Empty&lt;byte[]&gt;.Array when there are none.
        /// </summary>
        public override IList<byte[]> GetCertificates()
        {
            X509Certificate[] certificates = basicOcspResp.GetCerts();

            if (!(certificates is null) && certificates.Length > 0)
            {
                var array = new byte[certificates.Length][];

                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = certificates[i].GetEncoded();
                }

                return array;
            }

            return Empty<byte[]>.Array;
        }
    }
}
