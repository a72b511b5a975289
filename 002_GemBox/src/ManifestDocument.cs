/// \ingroup csharp
class ManifestDocument : ManifestBase
{
	readonly ResourceRecord record;
	readonly string qualifier;
	/// <summary>
	/// The four location parts are written together, or not at all when every one is null.
	/// </summary>
	readonly string locationPart1;
	readonly string locationPart2;
	readonly string locationPart3;
	readonly string locationPart4;
	readonly string role;
	readonly ApprovalState approvalState;
	/// <summary>
	/// Each provider yields one certificate in WriteCertificateValues; an empty list writes none.
	/// </summary>
	readonly System.Collections.Generic.IList<ICryptoProvider> providers;

	public ManifestDocument(ResourceRecord record, string qualifier, string locationPart1, string locationPart2, string locationPart3, string locationPart4, string role, ApprovalState approvalState, System.Collections.Generic.IList<ICryptoProvider> providers)
	{
		this.record = record;
		this.qualifier = qualifier;
		this.locationPart1 = locationPart1;
		this.locationPart2 = locationPart2;
		this.locationPart3 = locationPart3;
		this.locationPart4 = locationPart4;
		this.role = role;
		this.approvalState = approvalState;
		this.providers = providers;
	}

	public bool IsSkippable() => false;
	public string GetElementName() => ResourceStrings.ResolveString(1898325033);
	public string GetContentType() => ResourceStrings.ResolveString(1898325114);

	/// <summary>
	/// Opens two nested elements, the second with a prefix and namespace. It then writes the
	/// properties element without the standalone attributes, followed by the certificate values.
	/// The final two WriteEndElement calls close the elements in reverse order.
	/// </summary>
	public void WriteXml(System.Xml.XmlWriter xml)
	{
		xml.WriteStartElement(ResourceStrings.ResolveString(1898324320));
		xml.WriteStartElement(ResourceStrings.ResolveString(1898325148), ResourceStrings.ResolveString(1898325141), ResourceStrings.ResolveString(1898325176));
		xml.WriteAttributeString(ResourceStrings.ResolveString(1898325595), ResourceStrings.ResolveString(1898325200));

		this.WritePropertiesElement(xml, false);
		this.WriteCertificateValues(xml);

		xml.WriteEndElement();
		xml.WriteEndElement();
	}

	/// <summary>
	/// standalone adds two extra attributes and is true only in BuildPropertiesText, where the
	/// element is serialized on its own for hashing. Signer properties are written before data
	/// object properties.
	/// </summary>
	void WritePropertiesElement(System.Xml.XmlWriter xml, bool standalone)
	{
		xml.WriteStartElement(ResourceStrings.ResolveString(1898325187), ResourceStrings.ResolveString(1898325176));
		if (standalone)
		{
			xml.WriteAttributeString(ResourceStrings.ResolveString(1898322649), ResourceStrings.ResolveString(1898324373));
			xml.WriteAttributeString(ResourceStrings.ResolveString(1898325226), ResourceStrings.ResolveString(1898325176));
		}
		xml.WriteAttributeString(ResourceStrings.ResolveString(1898324398), ResourceStrings.ResolveString(1898325273));

		this.WriteSignerProperties(xml);
		this.WriteDataObjectProperties(xml);

		xml.WriteEndElement();
	}
	void WriteSignerProperties(System.Xml.XmlWriter xml)
	{
		xml.WriteStartElement(ResourceStrings.ResolveString(1898325250), ResourceStrings.ResolveString(1898325176));

		// The creation time is formatted with the invariant culture, so the text does not depend
		// on the thread's culture.
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898328611), ResourceStrings.ResolveString(1898325176), this.record.GetCreatedAt().ToString(ResourceStrings.ResolveString(1898325282), System.Globalization.CultureInfo.InvariantCulture));
		this.WriteCertificate(xml);
		WritePolicy(xml);
		this.WriteLocation(xml);
		this.WriteRole(xml);

		xml.WriteEndElement();
	}
	void WriteCertificate(System.Xml.XmlWriter xml)
	{
		// The certificate comes from record's GetKind() applied to GetTag(). The digest uses the
		// algorithm named by GetName(), which must be a name HashAlgorithm.Create recognizes,
		// because its result is used without a check.
		var certificate = this.record.GetKind().__n1b04be1146bb116dd5dd68cd(this.record.GetTag());
		var hashAlgorithm = System.Security.Cryptography.HashAlgorithm.Create(this.record.GetName());

		xml.WriteStartElement(ResourceStrings.ResolveString(1898328755), ResourceStrings.ResolveString(1898325176));

		xml.WriteStartElement(ResourceStrings.ResolveString(1898325313), ResourceStrings.ResolveString(1898325176));

		xml.WriteStartElement(ResourceStrings.ResolveString(1898325364), ResourceStrings.ResolveString(1898325176));
		XmlWriterExtensions.WriteNamedValue(xml, bbi.wmo(this.record.GetName()), System.Convert.ToBase64String(hashAlgorithm.ComputeHash(certificate.GetRawData())));
		xml.WriteEndElement();

		xml.WriteStartElement(ResourceStrings.ResolveString(1898325349), ResourceStrings.ResolveString(1898325176));
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898325392), certificate.GetIssuer().yqm());
		{
			long serial;

			// The serial number is hex text. When it fits a long it is written as decimal, so "1A"
			// becomes "26". Otherwise ByteAppender.lta is tried, and if that also fails no serial
			// element is written.
			if (long.TryParse(certificate.GetSerialNumber(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out serial))
			{
				XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898325437), serial.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			else
			{
				if (ByteAppender.lta(certificate.GetSerialNumber(), out var serialText))
				{
					XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898325437), serialText);
				}
			}
		}
		xml.WriteEndElement();

		xml.WriteEndElement();
		xml.WriteEndElement();
	}
	/// <summary>
	/// Writes the same fixed element with an empty child, independent of instance data.
	/// </summary>
	static void WritePolicy(System.Xml.XmlWriter xml)
	{
		xml.WriteStartElement(ResourceStrings.ResolveString(1898325412), ResourceStrings.ResolveString(1898325176));
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898325444), ResourceStrings.ResolveString(1898325176), string.Empty);
		xml.WriteEndElement();
	}
	void WriteLocation(System.Xml.XmlWriter xml)
	{
		// Skipped only when all four parts are null. If any part is set, all four child elements
		// are written in a fixed order.
		if (this.locationPart1 == null && this.locationPart2 == null && this.locationPart3 == null && this.locationPart4 == null)
		{
			return;
		}

		xml.WriteStartElement(ResourceStrings.ResolveString(1898325481), ResourceStrings.ResolveString(1898325176));

		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306056), ResourceStrings.ResolveString(1898325176), this.locationPart1);
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306051), ResourceStrings.ResolveString(1898325176), this.locationPart2);
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306089), ResourceStrings.ResolveString(1898325176), this.locationPart3);
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306138), ResourceStrings.ResolveString(1898325176), this.locationPart4);

		xml.WriteEndElement();
	}
	void WriteRole(System.Xml.XmlWriter xml)
	{
		// Without a role nothing is written; otherwise the role sits inside two wrapper elements.
		if (this.role == null)
		{
			return;
		}

		xml.WriteStartElement(ResourceStrings.ResolveString(1898306116), ResourceStrings.ResolveString(1898325176));
		xml.WriteStartElement(ResourceStrings.ResolveString(1898306165), ResourceStrings.ResolveString(1898325176));

		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306144), ResourceStrings.ResolveString(1898325176), this.role);

		xml.WriteEndElement();
		xml.WriteEndElement();
	}
	void WriteDataObjectProperties(System.Xml.XmlWriter xml)
	{
		// Nothing is written for ApprovalState.None. Otherwise the order is approval state, then
		// an empty element, then the qualifier.
		if (this.approvalState == ApprovalState.None)
		{
			return;
		}

		xml.WriteStartElement(ResourceStrings.ResolveString(1898306194), ResourceStrings.ResolveString(1898325176));
		xml.WriteStartElement(ResourceStrings.ResolveString(1898306227), ResourceStrings.ResolveString(1898325176));

		this.WriteApprovalState(xml);

		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306258), ResourceStrings.ResolveString(1898325176), string.Empty);

		this.WriteQualifier(xml);

		xml.WriteEndElement();
		xml.WriteEndElement();
	}

	void WriteApprovalState(System.Xml.XmlWriter xml)
	{
		if (this.approvalState == ApprovalState.None)
		{
			return;
		}

		// The lookup by approvalState supplies the title and description written below.
		var labels = StatusLabels.LabelsByStatus[this.approvalState];

		xml.WriteStartElement(ResourceStrings.ResolveString(1898306293), ResourceStrings.ResolveString(1898325176));

		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306332), ResourceStrings.ResolveString(1898325176), labels.GetTitle());
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306317), ResourceStrings.ResolveString(1898325176), labels.GetDescription());

		xml.WriteEndElement();
	}
	void WriteQualifier(System.Xml.XmlWriter xml)
	{
		if (this.qualifier == null)
		{
			return;
		}

		xml.WriteStartElement(ResourceStrings.ResolveString(1898306367), ResourceStrings.ResolveString(1898325176));
		XmlWriterExtensions.WriteElementString(xml, ResourceStrings.ResolveString(1898306398), ResourceStrings.ResolveString(1898325176), this.qualifier);
		xml.WriteEndElement();
	}
	void WriteCertificateValues(System.Xml.XmlWriter xml)
	{
		// With providers present, three nested wrappers enclose one base64 element per provider,
		// in list order.
		if (this.providers.Count == 0)
		{
			return;
		}

		xml.WriteStartElement(ResourceStrings.ResolveString(1898306428), ResourceStrings.ResolveString(1898325176));
		xml.WriteStartElement(ResourceStrings.ResolveString(1898306405), ResourceStrings.ResolveString(1898325176));
		xml.WriteStartElement(ResourceStrings.ResolveString(1898306439), ResourceStrings.ResolveString(1898325176));

		foreach (var provider in this.providers)
		{
			xml.WriteStartElement(ResourceStrings.ResolveString(1898306479), ResourceStrings.ResolveString(1898325176));
			xml.WriteString(
				System.Convert.ToBase64String(
					this.record.GetKind().__n1b04be1146bb116dd5dd68cd(provider).GetRawData()));
			xml.WriteEndElement();
		}

		xml.WriteEndElement();
		xml.WriteEndElement();
		xml.WriteEndElement();
	}

	public byte[] ComputeDigest(string hashAlgorithmName)
	{
		// The digest covers the properties text from BuildPropertiesText, passed through cqk.afra,
		// then UTF-8 encoded and hashed with the named algorithm.
		return ComputeHash(cqk.afra(this.BuildPropertiesText()), hashAlgorithmName);
	}
	string BuildPropertiesText()
	{
		using var stream = new System.IO.MemoryStream();

		using (var xml = new System.Xml.XmlTextWriter(stream, new System.Text.UTF8Encoding(false)))
		{
			// This wrapper element is cut off again below, so only the properties element written
			// inside it is hashed.
			xml.WriteStartElement(ResourceStrings.ResolveString(1898325148), ResourceStrings.ResolveString(1898417417), ResourceStrings.ResolveString(1898325176));

			this.WritePropertiesElement(xml, true);

			xml.WriteEndElement();

			// Flushing first ensures all buffered output is in the stream before ToArray reads it.
			xml.Flush();

			var s = System.Text.Encoding.UTF8.GetString(stream.ToArray());
			// No XML declaration is written, so the first '>' ends the wrapper's start tag and the
			// last '<' begins its end tag. Cutting at both leaves only the properties element
			// markup.
			s = s.Substring(s.IndexOf('>') + 1);
			s = s.Substring(0, s.LastIndexOf('<'));

			return s;
		}
	}
	/// <summary>
	/// The name must be one HashAlgorithm.Create recognizes; its result is used without a null
	/// check.
	/// </summary>
	static byte[] ComputeHash(string text, string hashAlgorithmName)
	{
		var hashAlgorithm = System.Security.Cryptography.HashAlgorithm.Create(hashAlgorithmName);
		var bytes = System.Text.Encoding.UTF8.GetBytes(text);
		return hashAlgorithm.ComputeHash(bytes);
	}
}
