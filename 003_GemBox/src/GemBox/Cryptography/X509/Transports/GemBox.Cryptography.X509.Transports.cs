/*
 * Declares four transport contracts that return raw bytes for certificates, certificate revocation
 * lists, OCSP responses and time-stamp responses. Only the OCSP and time-stamp calls send request
 * bytes, and the time-stamp call takes no URL.
 */
namespace GemBox.Cryptography.X509.Transports {
    using System.IO.Compression;
    using System.Net.Sockets;
    using System.Net.NetworkInformation;

    internal interface ICertificateClient {

        // Methods.
        byte[] GetCertificates(string url);
    }

    internal interface ICertificateRevocationListClient {

        // Methods.
        byte[] GetCertificateRevocationList(string url);
    }

    internal interface IOnlineCertificateStatusProtocolClient {

        // Methods.
        byte[] GetOnlineCertificateStatusProtocolResponse(string url, byte[] onlineCertificateStatusProtocolRequestBytes);
    }

    internal interface ITimeStampClient {

        // Methods.
        byte[] GetTimeStampResponse(byte[] timeStampRequestBytes);
    }
}
