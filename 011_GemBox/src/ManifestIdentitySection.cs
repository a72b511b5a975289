/*
 * XML part that writes an identity block and a description block, each only when at least one of
 * its fields is non-null. The constructor captures the five values and builds an element whose
 * writer callback emits the blocks in that order. Naming and writing calls are forwarded to that
 * element. ShouldSerialize returns true only when neither block has any value.
 */
using System;
using System.Xml;

internal sealed class ManifestIdentitySection : IXmlPart
{
	private readonly string identityName;
	private readonly string identityVersion;
	private readonly byte[] identityKey;
	private readonly string descriptionTitle;
	private readonly string descriptionText;
	private XmlElement element;
	public ManifestIdentitySection(string identityName, string identityVersion, byte[] identityKey, string descriptionTitle, string descriptionText)
	{
		this.identityName = identityName;
		this.identityVersion = identityVersion;
		this.identityKey = identityKey;
		this.descriptionTitle = descriptionTitle;
		this.descriptionText = descriptionText;
		element = new XmlElement(StringTable.bvwc(-1060948643));
		// The callback runs when the element is written and reads readonly fields, so it sees the
		// values fixed at construction.
		element.bhkl().Add(new XmlElementWriter(StringTable.bvwc(-1060948310), StringTable.bvwc(-1060767306), delegate(XmlWriter writer)
		{
			if (HasIdentity())
			{
				WriteIdentity(writer);
			}
			if (HasDescription())
			{
				WriteDescription(writer);
			}
		}));
	}
	public bool ShouldSerialize()
	{
		if (!HasIdentity())
		{
			return !HasDescription();
		}
		return false;
	}
	public string __n41e9add777233b392b0546e3()
	{
		return element.__n41e9add777233b392b0546e3();
	}
	public string __nfabf8bff5cfcc8428b683b78()
	{
		return element.__nfabf8bff5cfcc8428b683b78();
	}
	public byte[] ReadBinary(string name)
	{
		return element.__n934b88b32d8074e770339ef7(name);
	}
	public void __n4566adbcecd4dc6d93a4fb75(XmlWriter writer)
	{
		element.__n4566adbcecd4dc6d93a4fb75(writer);
	}
	private void WriteIdentity(XmlWriter writer)
	{
		writer.WriteStartElement(StringTable.bvwc(-1060948302), StringTable.bvwc(-1060948328));
		// Null fields are skipped, so the identity block may hold only some of its children.
		if (identityName != null)
		{
			XmlWriterExtensions.WriteElement(writer, StringTable.bvwc(-1060948282), identityName);
		}
		if (identityVersion != null)
		{
			XmlWriterExtensions.WriteElement(writer, StringTable.bvwc(-1060948434), identityVersion);
		}
		if (identityKey != null)
		{
			// The key bytes are written as Base64 text.
			XmlWriterExtensions.WriteElement(writer, StringTable.bvwc(-1060948422), Convert.ToBase64String(identityKey));
		}
		// This last child is written every time with a fixed value, whatever the other fields
		// hold.
		XmlWriterExtensions.WriteElement(writer, StringTable.bvwc(-1060948473), StringTable.bvwc(-1060862849));
		writer.WriteEndElement();
	}
	private void WriteDescription(XmlWriter writer)
	{
		writer.WriteStartElement(StringTable.bvwc(-1060948461), StringTable.bvwc(-1060948328));
		if (descriptionTitle != null)
		{
			XmlWriterExtensions.WriteElement(writer, StringTable.bvwc(-1060948359), descriptionTitle);
		}
		if (descriptionText != null)
		{
			XmlWriterExtensions.WriteElement(writer, StringTable.bvwc(-1060948408), descriptionText);
		}
		writer.WriteEndElement();
	}
	private bool HasIdentity()
	{
		// True when any of name, version or key is non-null.
		if (identityName == null && identityVersion == null)
		{
			return identityKey != null;
		}
		return true;
	}
	private bool HasDescription()
	{
		if (descriptionTitle == null)
		{
			return descriptionText != null;
		}
		return true;
	}
}
