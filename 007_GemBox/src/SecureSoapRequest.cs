/*
 * Builds the XML security header for a SOAP call. The signed block holds a timestamp, a digest of
 * the signing certificate with its subject and serial number, a policy element, and optional
 * production place, role and commitment data. An optional unsigned block lists further
 * certificates in base64. WriteSecurityHeader emits both blocks inside a wrapper whose prefix is
 * bound to SignatureNamespace. ComputeSignature writes the signed block again as a standalone
 * copy, cuts off a temporary wrapper, normalizes the text and hashes it. All data comes from the
 * constructor arguments and the CallContext.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

internal sealed class SecureSoapRequest : Item
{
	private readonly CallContext m_context;
	private readonly string m_commitmentQualifier;
	private readonly string m_city;
	private readonly string m_stateOrProvince;
	private readonly string m_postalCode;
	private readonly string m_countryName;
	private readonly string m_claimedRole;
	private readonly ProtectionLevel m_protectionLevel;
	/// <summary>
	/// Extra certificates written, base64 encoded, in the unsigned block; an empty list leaves that
	/// block out.
	/// </summary>
	private readonly IList<ICertificateSource> m_certificates;

	public SecureSoapRequest(CallContext context, string commitmentQualifier, string city, string stateOrProvince, string postalCode, string countryName, string claimedRole, ProtectionLevel protectionLevel, IList<ICertificateSource> certificates)
	{
		m_context = context;
		m_commitmentQualifier = commitmentQualifier;
		m_city = city;
		m_stateOrProvince = stateOrProvince;
		m_postalCode = postalCode;
		m_countryName = countryName;
		m_claimedRole = claimedRole;
		m_protectionLevel = protectionLevel;
		m_certificates = certificates;
	}

	private static string SignatureNamespace {
		get { return StringPool.GetString(-1530267598); }
	}

	public bool IsSignatureRequired()
	{
		return false;
	}

	public string GetOperationName()
	{
		return StringPool.GetString(-1530266685);
	}

	public string GetServiceName()
	{
		return StringPool.GetString(-1530267636);
	}

	public void WriteSecurityHeader(XmlWriter writer)
	{
		writer.WriteStartElement(StringPool.GetString(-1530266370));
		// This wrapper binds its prefix to SignatureNamespace, so nested elements written with
		// that namespace reuse the prefix instead of declaring their own.
		writer.WriteStartElement(StringPool.GetString(-1530267626), StringPool.GetString(-1530267601), SignatureNamespace);
		writer.WriteAttributeString(StringPool.GetString(-1530266171), StringPool.GetString(-1530267542));
		// False leaves out the two attributes that only the standalone hashed copy writes.
		WriteSignedProperties(writer, false);
		WriteUnsignedProperties(writer);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteSignedProperties(XmlWriter writer, bool declareNamespaces)
	{
		writer.WriteStartElement(StringPool.GetString(-1530267531), SignatureNamespace);
		if (declareNamespaces)
		{
			writer.WriteAttributeString(StringPool.GetString(-1530266381), StringPool.GetString(-1530266361));
			writer.WriteAttributeString(StringPool.GetString(-1530267492), SignatureNamespace);
		}
		writer.WriteAttributeString(StringPool.GetString(-1530266312), StringPool.GetString(-1530267501));
		WriteSignedSignatureProperties(writer);
		WriteSignedDataObjectProperties(writer);
		writer.WriteEndElement();
	}

	private void WriteSignedSignatureProperties(XmlWriter writer)
	{
		writer.WriteStartElement(StringPool.GetString(-1530267468), SignatureNamespace);
		// The timestamp is formatted with a pooled pattern under the invariant culture, so the
		// text does not depend on the thread's culture.
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530273401), SignatureNamespace, m_context.GetTimestamp().ToString(StringPool.GetString(-1530267436), CultureInfo.InvariantCulture));
		WriteSigningCertificate(writer);
		WriteSignaturePolicy(writer);
		WriteProductionPlace(writer);
		WriteSignerRole(writer);
		writer.WriteEndElement();
	}

	private void WriteSigningCertificate(XmlWriter writer)
	{
		CertificateInfo2 certificate = m_context.GetRuntime().GetCertificateInfo(m_context.GetDefinition());
		// The name from the context selects both the hash algorithm used here and the algorithm
		// name written beside the base64 digest of the certificate's raw bytes.
		HashAlgorithm hashAlgorithm = HashAlgorithm.Create(m_context.GetName());

		writer.WriteStartElement(StringPool.GetString(-1530273289), SignatureNamespace);
		writer.WriteStartElement(StringPool.GetString(-1530267397), SignatureNamespace);
		writer.WriteStartElement(StringPool.GetString(-1530267378), SignatureNamespace);
		XmlWriterExtensions.WriteElementWithAttribute(writer, OidNames.GetAlgorithmNameFromValue(m_context.GetName()), Convert.ToBase64String(hashAlgorithm.ComputeHash(certificate.GetRawData())));
		writer.WriteEndElement();

		writer.WriteStartElement(StringPool.GetString(-1530267361), SignatureNamespace);
		XmlWriterExtensions.WriteElement(writer, StringPool.GetString(-1530267350), certificate.GetSubject().Format());

		long serialNumber;
		// Serial numbers arrive as hex and are written in decimal; one that fits a long is parsed
		// directly, for example "0A1F" gives 2591. Longer ones go through HexConverter, and if
		// that also fails, the serial element is left out.
		if (long.TryParse(certificate.GetSerialNumber(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out serialNumber))
		{
			XmlWriterExtensions.WriteElement(writer, StringPool.GetString(-1530267337), serialNumber.ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			string decimalSerialNumber;
			if (HexConverter.TryHexToDecimal(certificate.GetSerialNumber(), out decimalSerialNumber))
				XmlWriterExtensions.WriteElement(writer, StringPool.GetString(-1530267337), decimalSerialNumber);
		}

		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private static void WriteSignaturePolicy(XmlWriter writer)
	{
		writer.WriteStartElement(StringPool.GetString(-1530267298), SignatureNamespace);
		// The policy child is written with empty content.
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530267266), SignatureNamespace, string.Empty);
		writer.WriteEndElement();
	}

	private void WriteProductionPlace(XmlWriter writer)
	{
		// The block is skipped only when all four parts are null; if any one is set, all four
		// child elements are written, including the null ones.
		if (m_city == null && m_stateOrProvince == null && m_postalCode == null && m_countryName == null)
			return;

		writer.WriteStartElement(StringPool.GetString(-1530267261), SignatureNamespace);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530267230), SignatureNamespace, m_city);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530267211), SignatureNamespace, m_stateOrProvince);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530267197), SignatureNamespace, m_postalCode);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530267156), SignatureNamespace, m_countryName);
		writer.WriteEndElement();
	}

	private void WriteSignerRole(XmlWriter writer)
	{
		if (m_claimedRole == null)
			return;

		writer.WriteStartElement(StringPool.GetString(-1530267138), SignatureNamespace);
		writer.WriteStartElement(StringPool.GetString(-1530280433), SignatureNamespace);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530280422), SignatureNamespace, m_claimedRole);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteSignedDataObjectProperties(XmlWriter writer)
	{
		// ProtectionLevel.None drops the whole data-object block; otherwise it holds the
		// commitment type, an empty element, and the qualifier when one is set.
		if (m_protectionLevel == ProtectionLevel.None)
			return;

		writer.WriteStartElement(StringPool.GetString(-1530280412), SignatureNamespace);
		writer.WriteStartElement(StringPool.GetString(-1530280379), SignatureNamespace);
		WriteCommitmentType(writer);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530280348), SignatureNamespace, string.Empty);
		WriteCommitmentQualifier(writer);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteCommitmentType(XmlWriter writer)
	{
		if (m_protectionLevel == ProtectionLevel.None)
			return;

		// The level indexes ProtectionTable.Entries, which supplies the identifier and description
		// written below.
		ProtectionTable.ProtectionInfo info = ProtectionTable.Entries[m_protectionLevel];
		writer.WriteStartElement(StringPool.GetString(-1530280305), SignatureNamespace);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530280298), SignatureNamespace, info.GetIdentifier());
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530280281), SignatureNamespace, info.GetDescription());
		writer.WriteEndElement();
	}

	private void WriteCommitmentQualifier(XmlWriter writer)
	{
		if (m_commitmentQualifier == null)
			return;

		writer.WriteStartElement(StringPool.GetString(-1530280271), SignatureNamespace);
		XmlWriterExtensions.WriteElementWithNamespace(writer, StringPool.GetString(-1530280240), SignatureNamespace, m_commitmentQualifier);
		writer.WriteEndElement();
	}

	private void WriteUnsignedProperties(XmlWriter writer)
	{
		// A non-empty list produces three nested wrappers holding one base64 child per
		// certificate, in list order.
		if (m_certificates.Count == 0)
			return;

		writer.WriteStartElement(StringPool.GetString(-1530280202), SignatureNamespace);
		writer.WriteStartElement(StringPool.GetString(-1530280161), SignatureNamespace);
		writer.WriteStartElement(StringPool.GetString(-1530280135), SignatureNamespace);
		foreach (ICertificateSource source in m_certificates)
		{
			writer.WriteStartElement(StringPool.GetString(-1530280127), SignatureNamespace);
			// Each source is resolved through the runtime to its certificate before its raw bytes
			// are encoded.
			writer.WriteString(Convert.ToBase64String(m_context.GetRuntime().GetCertificateInfo(source).GetRawData()));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	public byte[] ComputeSignature(string algorithmName)
	{
		// The hash input is the standalone signed-properties text after TextNormalizer.Normalize,
		// encoded as UTF-8 and hashed with the named algorithm.
		return ComputeHash(TextNormalizer.Normalize(GetSignedPropertiesXml()), algorithmName);
	}

	private string GetSignedPropertiesXml()
	{
		using (var stream = new MemoryStream())
		using (var writer = new XmlTextWriter(stream, new UTF8Encoding(false)))
		{
			// Temporary wrapper with the same prefix as the header's wrapper, so the prefixes
			// inside the hashed text match the header; its own tags are cut off below.
			writer.WriteStartElement(StringPool.GetString(-1530267626), StringPool.GetString(-1530280093), SignatureNamespace);
			WriteSignedProperties(writer, true);
			writer.WriteEndElement();
			writer.Flush();

			string xml = Encoding.UTF8.GetString(stream.ToArray());
			// Removes everything up to the end of the wrapper's start tag and everything from its
			// end tag onward. Example: "<w:a ...><x/></w:a>" becomes "<x/>".
			xml = xml.Substring(xml.IndexOf('>') + 1);
			xml = xml.Substring(0, xml.LastIndexOf('<'));
			return xml;
		}
	}

	private static byte[] ComputeHash(string text, string algorithmName)
	{
		HashAlgorithm hashAlgorithm = HashAlgorithm.Create(algorithmName);
		byte[] data = Encoding.UTF8.GetBytes(text);
		return hashAlgorithm.ComputeHash(data);
	}
}
