/*
 * Lists signature sub-filters; each known member carries its name string through CMapInfo, while
 * Unknown at zero carries null.
 */
using System;

internal enum SignatureSubFilter
{
    [CMapInfo(null, false)]
    Unknown = 0,
    /// <summary>
    /// Obsolete makes any use of PKCS1, and likewise PKCS7_SHA1 below, raise a compiler warning.
    /// </summary>
    [Obsolete("PKCS#1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
    [CMapInfo("adbe.x509.rsa_sha1", false)]
    PKCS1 = 1,
    [CMapInfo("adbe.pkcs7.detached", false)]
    PKCS7 = 2,
    [Obsolete("PKCS#7 SHA-1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
    [CMapInfo("adbe.pkcs7.sha1", false)]
    PKCS7_SHA1 = 3,
    [CMapInfo("ETSI.CAdES.detached", false)]
    CAdES = 4,
    [CMapInfo("ETSI.RFC3161", false)]
    RFC3161 = 5,
}
