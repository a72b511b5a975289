/*
 * Produces an XML report document and a hash over its body. WriteSignature emits two wrapper
 * elements, then the body (report data followed by system and owner data), and finally the
 * certificates listed in signatures. ComputeSignature writes the same body again into a separate
 * buffer with two extra attributes and cuts it out of a temporary wrapper. It then passes the text
 * through TextNormalizer3.apjj and hashes its UTF-8 bytes, so the embedded body and the hashed
 * body come from the same WriteBodyXml code. Optional parts are left out when their fields are
 * null, or when serviceState is 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

internal sealed class XmlManifestWriter : KeyEntry
{
    /// <summary>
    /// Supplies the report value, the reporter certificate, the hash algorithm name, and the lookup
    /// that turns signatures into certificates.
    /// </summary>
    readonly KeyMaterialSource report;
    readonly string comment;

    readonly string technicalContactName, technicalContactPhone, technicalContactMail, technicalContactWeb;

    readonly string owner;

    readonly din serviceState;

    /// <summary>
    /// Each entry is written as one base64 certificate element; an empty list writes no signatures
    /// section.
    /// </summary>
    readonly IList<ICertificateProvider> signatures;

    public XmlManifestWriter(KeyMaterialSource report, string owner, string technicalContactName, string technicalContactPhone, string technicalContactMail, string technicalContactWeb, string comment, din serviceState, IList<ICertificateProvider> signatures)
    {
        this.report = report;
        this.comment = comment;

        this.technicalContactName = technicalContactName;
        this.technicalContactPhone = technicalContactPhone;
        this.technicalContactMail = technicalContactMail;
        this.technicalContactWeb = technicalContactWeb;

        this.owner = owner;

        this.serviceState = serviceState;
        this.signatures = signatures;
    }

    public bool IsOptional
    {
        get { return false; }
    }

    public string ContentType
    {
        get { return StringTable.GetLabel(-535778932); }
    }

    public string RelationshipType
    {
        get { return StringTable.GetLabel(-535778851); }
    }

    public void WriteSignature(XmlWriter output)
    {
        output.WriteStartElement(StringTable.GetLabel(-535780157));
        // This three-argument overload takes prefix, local name and namespace;
        // WriteBodyXmlForSigning uses the same prefix and namespace for its temporary wrapper.
        output.WriteStartElement(StringTable.GetLabel(-535778873), StringTable.GetLabel(-535778832), StringTable.GetLabel(-535779045));
        output.WriteAttributeString(StringTable.GetLabel(-535779394), StringTable.GetLabel(-535779021));

        // The body comes first, then the signatures; the two WriteEndElement calls below close the
        // two elements opened above.
        WriteBodyXml(output, false);
        WriteSignaturesXml(output);

        output.WriteEndElement();
        output.WriteEndElement();
    }

    void WriteBodyXml(XmlWriter output, bool forSigning)
    {
        output.WriteStartElement(StringTable.GetLabel(-535779034), StringTable.GetLabel(-535779045));

        // These two attributes appear only in the hashed form; attributes must be written before
        // WriteReportXml adds child elements.
        if (forSigning)
        {
            output.WriteAttributeString(StringTable.GetLabel(-535794864), StringTable.GetLabel(-535780112));
            output.WriteAttributeString(StringTable.GetLabel(-535778995), StringTable.GetLabel(-535779045));
        }

        output.WriteAttributeString(StringTable.GetLabel(-535780343), StringTable.GetLabel(-535778948));

        WriteReportXml(output);
        WriteSystemOwnerXml(output);

        output.WriteEndElement();
    }

    void WriteReportXml(XmlWriter output)
    {
        output.WriteStartElement(StringTable.GetLabel(-535778971), StringTable.GetLabel(-535779045));
        // The first child is ayxh() formatted with a format string from StringTable; the invariant
        // culture keeps the text independent of the thread culture.
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535783519), StringTable.GetLabel(-535779045), report.ayxh().ToString(StringTable.GetLabel(-535779195), CultureInfo.InvariantCulture));

        // The order of these calls fixes the order of the child elements in the output.
        WriteReporterXml(output);
        WriteUserXml(output);
        WriteResourceXml(output);
        WriteAssessmentsXml(output);

        output.WriteEndElement();
    }

    void WriteReporterXml(XmlWriter output)
    {
        cmf cert = report.ayxe().__nb4f6ae776b1c443aaf81f861(report.ayxd());
        string hashAlgorithm = report.ayxf();

        // The name must be one that HashAlgorithm.Create recognizes; for an unknown name Create
        // returns null and the ComputeHash call below throws.
        using var digester = HashAlgorithm.Create(hashAlgorithm);

        output.WriteStartElement(StringTable.GetLabel(-535783631), StringTable.GetLabel(-535779045));

        output.WriteStartElement(StringTable.GetLabel(-535779164), StringTable.GetLabel(-535779045));
        output.WriteStartElement(StringTable.GetLabel(-535779105), StringTable.GetLabel(-535779045));
        // The certificate bytes from aibs() are hashed and written in base64, under an element
        // name that NameEncoder.ania derives from the algorithm name.
        byte[] hashedCert = digester.ComputeHash(cert.aibs());
        XmlElementWriter.brrk(output, NameEncoder.ania(hashAlgorithm), Convert.ToBase64String(hashedCert));
        output.WriteEndElement();

        output.WriteStartElement(StringTable.GetLabel(-535779136), StringTable.GetLabel(-535779045));
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535779085), cert.aibl().byjo());
        { if (long.TryParse(cert.aibm(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long serialNumber)) { XmlElementWriter.brrj(output, StringTable.GetLabel(-535779304), serialNumber.ToString(CultureInfo.InvariantCulture)); } else if (we.rnr(cert.aibm(), out string result)) { XmlElementWriter.brrj(output, StringTable.GetLabel(-535779304), result); } }
        output.WriteEndElement();

        output.WriteEndElement();
        output.WriteEndElement();
    }

    static void WriteUserXml(XmlWriter output)
    {
        output.WriteStartElement(StringTable.GetLabel(-535779313), StringTable.GetLabel(-535779045));
        // This element is always written, with empty text.
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535779281), StringTable.GetLabel(-535779045), string.Empty);
        output.WriteEndElement();
    }

    void WriteResourceXml(XmlWriter output)
    {
        // The section is skipped only when all four contact fields are null; otherwise all four
        // elements are passed to brrj, nulls included.
        if (technicalContactName == null && technicalContactPhone == null && technicalContactMail == null && technicalContactWeb == null)
        {
            return;
        }

        output.WriteStartElement(StringTable.GetLabel(-535779252), StringTable.GetLabel(-535779045));
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535779221), StringTable.GetLabel(-535779045), technicalContactName);
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535779226), StringTable.GetLabel(-535779045), technicalContactPhone);
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535778420), StringTable.GetLabel(-535779045), technicalContactMail);
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535778371), StringTable.GetLabel(-535779045), technicalContactWeb);
        output.WriteEndElement();
    }

    void WriteAssessmentsXml(XmlWriter output)
    {
        // An empty comment is still written; only null skips the section.
        if (comment == null)
        {
            return;
        }

        output.WriteStartElement(StringTable.GetLabel(-535778385), StringTable.GetLabel(-535779045));
        output.WriteStartElement(StringTable.GetLabel(-535778352), StringTable.GetLabel(-535779045));
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535778365), StringTable.GetLabel(-535779045), comment);
        output.WriteEndElement();
        output.WriteEndElement();
    }

    void WriteSystemOwnerXml(XmlWriter output)
    {
        // The service-state, empty-text and owner elements are written only when serviceState is
        // nonzero, so an owner alone produces no output.
        if (serviceState != 0)
        {
            output.WriteStartElement(StringTable.GetLabel(-535778315), StringTable.GetLabel(-535779045));
            output.WriteStartElement(StringTable.GetLabel(-535778538), StringTable.GetLabel(-535779045));
            WriteServiceStateXml(output);
            XmlElementWriter.brrj(output, StringTable.GetLabel(-535778507), StringTable.GetLabel(-535779045), string.Empty);
            WriteOwnerXml(output);
            output.WriteEndElement();
            output.WriteEndElement();
        }
    }

    private void WriteServiceStateXml(XmlWriter output)
    {
        if (serviceState == 0)
        {
            return;
        }

        // A serviceState that is missing from StatusLabels.LabelsByStatus throws
        // KeyNotFoundException here.
        StatusLabels.StatusLabel label = StatusLabels.LabelsByStatus[serviceState];
        output.WriteStartElement(StringTable.GetLabel(-535778480), StringTable.GetLabel(-535779045));
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535778489), StringTable.GetLabel(-535779045), label.GetLabel());
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535778456), StringTable.GetLabel(-535779045), label.GetTooltip());
        output.WriteEndElement();
    }

    private void WriteOwnerXml(XmlWriter output)
    {
        if (owner == null)
        {
            return;
        }

        output.WriteStartElement(StringTable.GetLabel(-535778662), StringTable.GetLabel(-535779045));
        XmlElementWriter.brrj(output, StringTable.GetLabel(-535778631), StringTable.GetLabel(-535779045), owner);
        output.WriteEndElement();
    }

    void WriteSignaturesXml(XmlWriter output)
    {
        if (signatures.Count == 0)
        {
            return;
        }

        output.WriteStartElement(StringTable.GetLabel(-535778649), StringTable.GetLabel(-535779045));
        output.WriteStartElement(StringTable.GetLabel(-535778624), StringTable.GetLabel(-535779045));
        output.WriteStartElement(StringTable.GetLabel(-535778590), StringTable.GetLabel(-535779045));

        foreach (var signature in signatures)
        {
            output.WriteStartElement(StringTable.GetLabel(-535778806), StringTable.GetLabel(-535779045));
            // Each signature is resolved through the same ayxe() lookup as the reporter
            // certificate, and its aibs() bytes are written in base64.
            output.WriteString(Convert.ToBase64String(report.ayxe().__nb4f6ae776b1c443aaf81f861(signature).aibs()));
            output.WriteEndElement();
        }

        output.WriteEndElement();
        output.WriteEndElement();
        output.WriteEndElement();
    }

    public byte[] ComputeSignature(string signingAlgorithm)
    {
        // Hashes the body in its signing form, which differs from the embedded form by the two
        // forSigning attributes.
        string xmlBody = WriteBodyXmlForSigning();
        return ComputeHash(TextNormalizer3.apjj(xmlBody), signingAlgorithm);
    }

    string WriteBodyXmlForSigning()
    {
        // UTF8Encoding(false) writes no byte order mark, so the decoded text starts with the
        // wrapper's start tag.
        using (MemoryStream stream = new MemoryStream())
        using (XmlTextWriter wr = new XmlTextWriter(stream, new UTF8Encoding(false)))
        {
            // The temporary wrapper uses the same prefix and namespace as in WriteSignature, so
            // the body is written under the same prefix binding it has there; the wrapper is cut
            // away below.
            wr.WriteStartElement(StringTable.GetLabel(-535778873), StringTable.GetLabel(-535599710), StringTable.GetLabel(-535779045));

            WriteBodyXml(wr, true);

            wr.WriteEndElement();

            // Flush is needed before ToArray, or the writer may still hold part of the text.
            wr.Flush();
            string innerXml = Encoding.UTF8.GetString(stream.ToArray());
            // No XML declaration is written, so the first '>' ends the wrapper's start tag and the
            // last '<' begins its end tag; what remains is exactly the body element.
            innerXml = innerXml.Substring(innerXml.IndexOf('>') + 1);
            innerXml = innerXml.Substring(0, innerXml.LastIndexOf('<'));

            return innerXml;
        }
    }

    static byte[] ComputeHash(string data, string signingAlgorithm)
    {
        // signingAlgorithm is a hash algorithm name; an unknown name makes Create return null, and
        // ComputeHash then throws.
        using var sha = HashAlgorithm.Create(signingAlgorithm);
        var document = Encoding.UTF8.GetBytes(data);
        return sha.ComputeHash(document);
    }
}
