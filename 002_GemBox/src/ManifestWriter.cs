/*
 * Writes an XML manifest element with an optional about attribute, then a block of file entries
 * and a block of property entries. Each block is written in list order and left out entirely when
 * its list is empty. WriteTo writes without the namespace attribute. ComputeHash serializes with
 * it as UTF-8 without a byte order mark, passes the text through cqk.afra, encodes the result as
 * UTF-8, and hashes it with the named algorithm.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

internal sealed class ManifestWriter : ManifestBase
{
	private string about;
	private readonly IList<fqw> fileEntries = new List<fqw>();
	private readonly IList<eaq> propertyEntries = new List<eaq>();

	public ManifestWriter(string about)
	{
		this.about = about;
	}

	public IList<fqw> FileEntries() => fileEntries;
	public IList<eaq> PropertyEntries() => propertyEntries;

	public bool HasEntries()
	{
		return FileEntries().Count > 0 || PropertyEntries().Count > 0;
	}

	public string GetRootName()
	{
		return ResourceStrings.ResolveString(1898324305);
	}

	public string GetIdentifier()
	{
		// A fixed prefix joined with about; when about is null, the identifier is just the prefix.
		return ResourceStrings.ResolveString(1898374950) + about;
	}

	public void WriteTo(XmlWriter writer)
	{
		WriteTo(writer, false);
	}

	private void WriteTo(XmlWriter writer, bool includeNamespace)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898324320));
		// Only the hashing path asks for the namespace attribute, so the hashed text differs from
		// what the public WriteTo produces.
		if (includeNamespace)
			writer.WriteAttributeString(ResourceStrings.ResolveString(1898322649), ResourceStrings.ResolveString(1898324373));
		if (about != null)
			writer.WriteAttributeString(ResourceStrings.ResolveString(1898324398), about);

		WriteFiles(writer, FileEntries());
		WriteValueTypes(writer, PropertyEntries());
		writer.WriteEndElement();
	}

	private static void WriteFiles(XmlWriter writer, IList<fqw> entries)
	{
		if (entries.Count == 0)
			return;

		writer.WriteStartElement(ResourceStrings.ResolveString(1898324391));
		foreach (fqw entry in entries)
		{
			WriteFile(writer, entry);
		}
		writer.WriteEndElement();
	}

	private static void WriteFile(XmlWriter writer, fqw entry)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898324438));
		if (entry.azjs() != null)
			writer.WriteAttributeString(ResourceStrings.ResolveString(1898324422), entry.azjs());

		WriteProperties(writer, entry.azjv());
		// The named value comes after the property block, which fixes the child order inside each
		// file element.
		XmlWriterExtensions.WriteNamedValue(writer, entry.azju(), entry.azjt());

		writer.WriteEndElement();
	}

	private static void WriteProperties(XmlWriter writer, IList<XmlFragment> fragments)
	{
		if (fragments.Count == 0)
			return;
		writer.WriteStartElement(ResourceStrings.ResolveString(1898324472));
		foreach (XmlFragment fragment in fragments)
		{
			writer.WriteStartElement(ResourceStrings.ResolveString(1898324457));
			// Each fragment gets its own child element carrying its name; a null write action
			// leaves that element with only the name attribute.
			writer.WriteAttributeString(ResourceStrings.ResolveString(1898325529), fragment.GetName());
			
			fragment.GetWriteAction()?.Invoke(writer);
			
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private static void WriteValueTypes(XmlWriter writer, IList<eaq> entries)
	{
		if (entries.Count == 0) return;

		writer.WriteStartElement(ResourceStrings.ResolveString(1898325513));
		foreach (eaq entry in entries)
		{
			WriteValueType(writer, entry);
		}			
		writer.WriteEndElement();
	}

	private static void WriteValueType(XmlWriter writer, eaq entry)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898325555));
		if (entry.aofx() != null)
			writer.WriteAttributeString(ResourceStrings.ResolveString(1898324398), entry.aofx());
		// Unlike the optional attribute above it, this attribute is written unconditionally.
		writer.WriteAttributeString(ResourceStrings.ResolveString(1898325595), entry.aofy());
		entry.aofz()?.Invoke(writer);

		writer.WriteEndElement();
	}

	public byte[] ComputeHash(string algorithmName)
	{
		return HashString(cqk.afra(SerializeToString()), algorithmName);
	}

	private string SerializeToString()
	{
		using (MemoryStream ms = new MemoryStream())
		using (XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, new UTF8Encoding(false)))
		{
			WriteTo(xmlTextWriter, true);

			// Flushing before ToArray pushes all buffered output into the stream; the writer is
			// disposed only after the string has been taken.
			xmlTextWriter.Flush();

			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	private static byte[] HashString(string text, string algorithmName)
	{
		// HashAlgorithm.Create returns null for a name it does not recognise, so the ComputeHash
		// call below then throws.
		HashAlgorithm hashAlgorithm = HashAlgorithm.Create(algorithmName);

		byte[] rdfStringUtf8Data = Encoding.UTF8.GetBytes(text);
		return hashAlgorithm.ComputeHash(rdfStringUtf8Data);
	}
}
