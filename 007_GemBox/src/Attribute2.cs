using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;
internal sealed class Attribute2
{
    private readonly string m_signatureAlgorithm;

    private readonly string m_digestAlgorithm;

    private readonly int m_version;

    private readonly bool m_isPrimary;

    private readonly ICertificateSource m_signer;

    private readonly IList<CmsAttribute> m_certificates;

    private readonly byte[] m_signature;

    private readonly IList<CmsAttribute> m_counterSignatures;

    private readonly byte[] m_timestamp;

    /// <summary>
    /// The arrays are stored as given, not copied.
    /// </summary>
    internal Attribute2(int version, bool isPrimary, ICertificateSource signer, string signatureAlgorithm, CmsAttribute[] certificates, string digestAlgorithm, byte[] signature, CmsAttribute[] counterSignatures, byte[] timestamp)
    {
        m_version = version;
        m_isPrimary = isPrimary;
        m_signer = signer;
        m_signatureAlgorithm = signatureAlgorithm;
        m_certificates = certificates;
        m_digestAlgorithm = digestAlgorithm;
        m_signature = signature;
        m_counterSignatures = counterSignatures;
        m_timestamp = timestamp;
    }

    public int Version()
    {
        return m_version;
    }

    public bool IsPrimary()
    {
        return m_isPrimary;
    }

    public ICertificateSource Signer()
    {
        return m_signer;
    }

    public Oid SignatureAlgorithm()
    {
        // When the name is not found, the Oid falls back to the raw string as both its value and
        // its friendly name.
        return HashAlgorithms.OidMap.GetOidByValue(m_signatureAlgorithm) ?? new Oid(m_signatureAlgorithm, m_signatureAlgorithm);
    }

    public IList<CmsAttribute> Certificates()
    {
        return m_certificates;
    }

    public Oid DigestAlgorithm()
    {
        return SignatureNames.Table.GetOidByValue(m_digestAlgorithm) ?? new Oid(m_digestAlgorithm, m_digestAlgorithm);
    }

    public byte[] Signature()
    {
        return m_signature;
    }

    public IList<CmsAttribute> CounterSignatures()
    {
        return m_counterSignatures;
    }

    public byte[] Timestamp => m_timestamp;

    private CmsAttribute FindAttribute(string name, bool inCertificates)
    {
        // SingleOrDefault returns null when no attribute has this OID and throws
        // InvalidOperationException when more than one does.
        return (inCertificates ? Certificates() : CounterSignatures()).SingleOrDefault(attribute => attribute.GetOid().Value == name);
    }

    public byte[] GetCertificateBytes(string name, bool inCertificates)
    {
        // Only the first value is returned. The result is null when nothing matches or the
        // attribute has no value list.
        CmsAttribute attribute = FindAttribute(name, inCertificates);
        if (attribute?.GetValues() != null)
            return attribute.GetValues()[0];

        return null;
    }
}
