/*
 * Gathers the chain certificates, revocation lists and OCSP responses for one certificate, caching
 * every download and result in the instance's dictionaries. Validate calls Collect, which walks up
 * the chain through FindIssuer and asks GetStatus for each certificate that is not self-issued.
 * GetStatus tries a CRL or an OCSP response first, depending on a flag, and falls back to the
 * other. A failed or non-HTTP fetch is cached as null, so each URL is tried once per instance,
 * while FatalException always propagates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Security;

sealed class CertificateChainValidator
{
    /// <summary>
    /// Certificates keyed by subject name, filled from downloaded issuer batches and from validated
    /// certificates, so FindIssuer can match an issuer name without fetching again.
    /// </summary>
    private readonly Dictionary<DistinguishedName, PdfCertificate> certificatesBySubject = new();
    /// <summary>
    /// Issuer certificate downloads per URL, compared case-insensitively; a null value records a
    /// failed or skipped fetch.
    /// </summary>
    private readonly Dictionary<string, PdfCertificate[]> issuerCertificates = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// CRL downloads per URL, with the same null-for-failure rule as the issuer cache.
    /// </summary>
    private readonly Dictionary<string, PdfCertificateRevocationList> revocationLists = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Revocation status per certificate; the first lookup fixes it, so a later call with the other
    /// preferCrl value gets the cached one.
    /// </summary>
    private readonly Dictionary<PdfCertificate, CertificateStatus> statuses = new();
    private readonly Dictionary<PdfCertificate, PdfSignatureValidationInfo> validationInfos = new();
    private readonly IFontDataLoader dataLoader = InlineDataDecoder.abef;
    private readonly IDataCipher ocspClient = StreamFilterCodec.Instance;
    private readonly CrlLoader crlLoader = EncodingDecoder.Instance;

    public CertificateChainValidator()
    {
    }

    private PdfCertificate[] GetIssuerCertificates(string issuerUrl)
    {
        // Only the first request for a URL reaches the loader; repeats return the cached array, or
        // null when a URL was skipped as non-HTTP or failed.
        if (!issuerCertificates.TryGetValue(issuerUrl, out var result))
        {
            try
            {
                if (HttpRequestHelper.IsHttpScheme(issuerUrl))
                {
                    CertificateInfo[] certs = HashAlgorithmRegistry.CertificateInterop.__na20eb7daf4bb65dda813ac55(dataLoader.LoadFontData(issuerUrl));

                    result = new PdfCertificate[certs.Length];

                    for (int i = 0; i < result.Length; i++)
                        result[i] = new(certs[i]);
                }
            }
            catch (FatalException)
            {
                throw;
            }
            catch
            {
                result = null;
            }

            issuerCertificates.Add(issuerUrl, result);
        }

        return result;
    }

    private PdfCertificate FindIssuer(PdfCertificate certificate)
    {
        var issuerDN = certificate.GetHandle().GetIssuer();
        // On a miss, each listed URL is downloaded in turn, stopping after the first batch that
        // holds a certificate whose subject equals the issuer name.
        if (!certificatesBySubject.TryGetValue(issuerDN, out var certificateIssuer))
        {
            var issuerUris = certificate.GetDistributionPoints();
            for (int i = 0; i < issuerUris.Length; i++)
            {
                var certs = GetIssuerCertificates(issuerUris[i]);

                if (certs is not null)
                    for (int j = 0; j < certs.Length; j++)
                    {
                        var cert = certs[j];

                        var subjectDN = cert.GetHandle().GetSubject();
                        // Every downloaded certificate is registered, not only the match; TryAdd
                        // keeps the first one seen for a subject.
                        certificatesBySubject.TryAdd(subjectDN, cert);

                        if (subjectDN.Equals(issuerDN))
                            certificateIssuer = cert;
                    }

                if (certificateIssuer is not null)
                    break;
            }
        }

        return certificateIssuer;
    }

    private PdfCertificateRevocationList LoadRevocationList(string crlUrl)
    {
        if (!revocationLists.TryGetValue(crlUrl, out var result))
        {
            try
            {
                if (HttpRequestHelper.IsHttpScheme(crlUrl))
                    result = new(crlLoader.DecodeBytes(crlUrl));
            }
            catch (FatalException)
            {
                throw;
            }
            catch
            {
                result = null;
            }

            revocationLists.Add(crlUrl, result);
        }

        return result;
    }

    private PdfCertificateRevocationList LoadRevocationList(PdfCertificate certificate)
    {
        // The CRL URLs come from GetKeyUsages; the first that yields a list wins, and null means
        // none did.
        var crlUris = certificate.GetKeyUsages();

        for (int i = 0; i < crlUris.Length; i++)
        {
            var crl = LoadRevocationList(crlUris[i]);

            if (crl is not null)
                return crl;
        }

        return null;
    }

    private PdfOnlineCertificateStatusProtocolResponse RequestOcspResponse(PdfCertificate certificate)
    {
        // Without the issuer no request can be built, so null is returned before any responder is
        // contacted.
        var certificateIssuer = FindIssuer(certificate);

        if (certificateIssuer is null)
            return null;

        foreach (string ocspUri in certificate.GetAccessLocations())
        {
            try
            {
                if (HttpRequestHelper.IsHttpScheme(ocspUri))
                {
                    var response = new PdfOnlineCertificateStatusProtocolResponse(HashAlgorithmRegistry.CertificateInterop.__n16d7b1e39721d9c4621a240f(ocspClient, ocspUri, certificate, certificateIssuer, ResourceStrings.ResolveString(1898328172)));

                    // A response is kept only when its parsed form passes this check; otherwise,
                    // or on a non-fatal error, the next responder URL is tried.
                    if (response.GetParsedResponse().__nab25bc65a0fc78c037fc415d())
                        return response;
                }
            }
            catch (FatalException)
            {
                throw;
            }
            catch { }
        }

        return null;
    }

    private CertificateStatus GetStatus(PdfCertificate certificate, bool preferCrl)
    {
        if (!statuses.TryGetValue(certificate, out var data))
        {
            // A self-issued certificate gets an empty status with neither OCSP nor CRL.
            if (certificate.GetHandle().GetSubject().Equals(certificate.GetHandle().GetIssuer()))
                statuses.Add(certificate, data = new(null, null));

            else if (preferCrl)
            {
                var crl = LoadRevocationList(certificate);

                if (crl is not null)
                    statuses.Add(certificate, data = new(null, crl));

                else
                    statuses.Add(certificate, data = new(RequestOcspResponse(certificate), null));
            }
            else
            {
                var ocsp = RequestOcspResponse(certificate);

                if (ocsp is not null)
                    statuses.Add(certificate, data = new(ocsp, null));

                else
                    statuses.Add(certificate, data = new(null, LoadRevocationList(certificate)));
            }
        }
        return data;
    }

    public PdfSignatureValidationInfo Validate(PdfCertificate certificate)
    {
        if (!validationInfos.TryGetValue(certificate, out var signatureValidationInfo))
        {
            var subjectDN = certificate.GetHandle().GetSubject();

            // A self-issued certificate forms a chain of itself alone, with null CRL and OCSP
            // sets.
            if (subjectDN.Equals(certificate.GetHandle().GetIssuer()))
                validationInfos.Add(certificate, signatureValidationInfo = new(new[] { certificate }, null, null));
            else
            {
                var certificates = new HashSet<PdfCertificate>();
                var crls = new HashSet<PdfCertificateRevocationList>();
                var ocsps = new List<PdfOnlineCertificateStatusProtocolResponse>();

                Collect(certificate, certificates, crls, ocsps, false);

                validationInfos.Add(certificate, signatureValidationInfo = new(certificates, crls, ocsps));
            }

            // Registering the certificate by subject lets later validations of certificates it
            // issued find it without a download.
            certificatesBySubject.TryAdd(subjectDN, certificate);
        }

        return signatureValidationInfo;
    }

    private void Collect(PdfCertificate certificate, HashSet<PdfCertificate> certificates, HashSet<PdfCertificateRevocationList> crls, List<PdfOnlineCertificateStatusProtocolResponse> ocsps, bool preferCrl)
    {
        if (certificate is null)
            return;

        if (certificate.GetHandle().GetSubject().Equals(certificate.GetHandle().GetIssuer()))
        {
            certificates.Add(certificate);
            return;
        }

        // Add returns false for a certificate already gathered, which stops repeats and cycles
        // through OCSP responder certificates.
        if (certificates.Add(certificate))
        {
            // The issuer is walked first and always in OCSP-first order, so its responses precede
            // this certificate's in the list.
            Collect(FindIssuer(certificate), certificates, crls, ocsps, false);

            var data = GetStatus(certificate, preferCrl);

            if (data.GetOcspResponse() is not null)
            {
                ocsps.Add(data.GetOcspResponse());

                foreach (PdfCertificate containingCertificate in data.GetOcspResponse().GetCertificates())
                {
                    // Certificates embedded in an OCSP response are walked too, CRL first; any
                    // with a private key are left out.
                    if (!containingCertificate.HasPrivateKey())
                        Collect(containingCertificate, certificates, crls, ocsps, true);
                }
            }

            if (data.GetRevocationList() is not null)
                crls.Add(data.GetRevocationList());
        }
    }

    /// <summary>
    /// Pair of revocation sources for one certificate; either or both may be null.
    /// </summary>
    private readonly struct CertificateStatus
    {
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfOnlineCertificateStatusProtocolResponse ocspResponse;

        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfCertificateRevocationList revocationList;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal CertificateStatus(PdfOnlineCertificateStatusProtocolResponse ocsp, PdfCertificateRevocationList crl)
        {
            ocspResponse = ocsp;
            revocationList = crl;
        }

        public PdfOnlineCertificateStatusProtocolResponse GetOcspResponse() => ocspResponse;

        public PdfCertificateRevocationList GetRevocationList() => revocationList;
    }
}
