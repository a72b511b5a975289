/*
 * Holds the settings of a PDF signature: timestamped, embedded, visible and appended flags, a
 * signing time and a signature level. It also collects the certificates recorded as used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Security;

internal sealed class SignatureState
{
    /// <summary>
    /// GetCertificates hands out this list itself, so changes made by callers are visible here.
    /// </summary>
    private readonly IList<PdfCertificate> certificates;
    private bool isTimestamped;
    private bool isEmbedded;
    private bool isVisible;
    private bool isAppended;
    /// <summary>
    /// Until SetSigningTime is called, this holds default(DateTime).
    /// </summary>
    private DateTime signingTime;
    private PdfSignatureLevel signatureLevel;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HashSet<PdfCertificate> usedCertificates = new HashSet<PdfCertificate>();

    internal IList<PdfCertificate> GetCertificates()
    {
        return certificates;
    }

    internal bool GetIsTimestamped()
    {
        return isTimestamped;
    }

    internal void SetIsTimestamped(bool value)
    {
        isTimestamped = value;
    }

    internal bool GetIsEmbedded()
    {
        return isEmbedded;
    }

    internal void SetIsEmbedded(bool value)
    {
        isEmbedded = value;
    }

    internal bool GetIsVisible()
    {
        return isVisible;
    }

    internal void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    internal bool GetIsAppended()
    {
        return isAppended;
    }

    internal void SetIsAppended(bool value)
    {
        isAppended = value;
    }

    internal DateTime GetSigningTime()
    {
        return signingTime;
    }

    internal void SetSigningTime(DateTime value)
    {
        signingTime = value;
    }

    internal PdfSignatureLevel GetSignatureLevel()
    {
        return signatureLevel;
    }

    internal void SetSignatureLevel(PdfSignatureLevel value)
    {
        signatureLevel = value;
    }

    internal void AddUsedCertificate(PdfCertificate certificate)
    {
        // Adding a certificate already present leaves the set unchanged.
        usedCertificates.Add(certificate);
    }
}
