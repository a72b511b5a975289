/*
 * Provides XmlReader and XmlWriter helpers for one XML vocabulary. The readers prohibit DTDs, skip
 * comments and use a name table prefilled with the strings compared against later. The writers
 * omit the declaration, indent, put attributes on new lines and leave the stream open. Value
 * readers strip a leading "{}" escape. The optional-attribute writers skip empty or zero values.
 * The validation helpers reject attributes from unknown namespaces and unexpected child elements.
 * Each exception factory builds a FormatException prefixed with the reader's BaseURI, and the
 * caller must throw it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using GemBox.Pdf.Objects;

internal static class XmlExtensions
{
	/// <summary>
	/// Ordinal lookup from a version attribute value to a Version; several keys share 6.2.9200.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, Version> versions = new Dictionary<string, Version>(StringComparer.Ordinal)
	{
		{ResourceStrings.ResolveString(1898190812), new Version(5, 1, 2600, 2180)},
		{ResourceStrings.ResolveString(1898190799), new Version(5, 1, 2600)},
		{ResourceStrings.ResolveString(1898190842), new Version(6, 0, 6000)},
		{ResourceStrings.ResolveString(1898190821), new Version(6, 0, 6001)},
		{ResourceStrings.ResolveString(1898189843), new Version(6, 0, 6002)},
		{ResourceStrings.ResolveString(1898189881), new Version(6, 1, 7600)},
		{ResourceStrings.ResolveString(1898189864), new Version(6, 1, 7601)},
		{ResourceStrings.ResolveString(1898189914), new Version(6, 2, 9200)},
		{ResourceStrings.ResolveString(1898189897), new Version(6, 3, 9600)},
		{ResourceStrings.ResolveString(1898189942), new Version(6, 2, 9200)},
		{ResourceStrings.ResolveString(1898189926), new Version(6, 2, 9200)},
		{ResourceStrings.ResolveString(1898189969), new Version(6, 2, 9200)},
		{ResourceStrings.ResolveString(1898190012), new Version(6, 2, 9200)},
		{ResourceStrings.ResolveString(1898189999), new Version(6, 2, 9200)},
		{ResourceStrings.ResolveString(1898190042), new Version(6, 2, 9200)}
	};

	/// <summary>
	/// A new table is built for each reader and prefilled with the names this class compares
	/// against, including the namespaces and the version attribute name.
	/// </summary>
	private static NameTable CreateNameTable()
	{
		NameTable table = new NameTable();
		table.Add(ResourceStrings.ResolveString(1898341714));
		table.Add(ResourceStrings.ResolveString(1898190546));
		table.Add(ResourceStrings.ResolveString(1898189160));
		table.Add(ResourceStrings.ResolveString(1898190574));
		table.Add(ResourceStrings.ResolveString(1898190480));
		table.Add(ResourceStrings.ResolveString(1898189183));
		table.Add(ResourceStrings.ResolveString(1898192494));
		table.Add(ResourceStrings.ResolveString(1898424565));
		table.Add(ResourceStrings.ResolveString(1898189226));
		table.Add(ResourceStrings.ResolveString(1898190336));
		table.Add(ResourceStrings.ResolveString(1898190393));
		table.Add(ResourceStrings.ResolveString(1898190430));
		table.Add(ResourceStrings.ResolveString(1898190463));
		table.Add(ResourceStrings.ResolveString(1898190435));
		table.Add(ResourceStrings.ResolveString(1898190501));
		table.Add(ResourceStrings.ResolveString(1898209670));
		table.Add(ResourceStrings.ResolveString(1898190638));
		table.Add(ResourceStrings.ResolveString(1898190624));
		table.Add(ResourceStrings.ResolveString(1898419598));
		table.Add(ResourceStrings.ResolveString(1898190676));
		table.Add(ResourceStrings.ResolveString(1898419672));
		table.Add(ResourceStrings.ResolveString(1898419648));
		table.Add(ResourceStrings.ResolveString(1898192572));
		table.Add(ResourceStrings.ResolveString(1898192544));
		table.Add(ResourceStrings.ResolveString(1898192541));
		table.Add(ResourceStrings.ResolveString(1898192526));
		table.Add(ResourceStrings.ResolveString(1898190666));
		table.Add(ResourceStrings.ResolveString(1898190711));
		table.Add(ResourceStrings.ResolveString(1898190727));
		table.Add(ResourceStrings.ResolveString(1898190766));
		table.Add(ResourceStrings.ResolveString(1898209697));
		table.Add(ResourceStrings.ResolveString(1898325595));
		table.Add(ResourceStrings.ResolveString(1898188857));
		table.Add(ResourceStrings.ResolveString(1898209714));
		return table;
	}

	/// <summary>
	/// Returns false with a null version both when the attribute is absent and when its value is
	/// not a key in versions.
	/// </summary>
	public static bool TryGetVersionAttribute(this XmlReader reader, out Version version)
	{
		string value = reader.GetAttribute(ResourceStrings.ResolveString(1898190336));
		if (value != null)
		{
			return versions.TryGetValue(value, out version);
		}

		version = null;
		return false;
	}

	public static XmlReader CreateReader(Stream stream)
	{
		// Whitespace is kept, and any document containing a DTD makes the reader throw.
		return XmlReader.Create(stream, new XmlReaderSettings
		{
			CloseInput = false, IgnoreComments = true, IgnoreWhitespace = false, DtdProcessing = DtdProcessing.Prohibit, NameTable = CreateNameTable()
		});
	}

	public static XmlWriter CreateWriter(Stream stream)
	{
		return XmlWriter.Create(stream, new XmlWriterSettings
		{
			CloseOutput = false, OmitXmlDeclaration = true, Indent = true, IndentChars = ResourceStrings.ResolveString(1898382053), NewLineOnAttributes = true
		});
	}

	public static bool IsMainNamespace(this XmlReader reader)
	{
		string ns = reader.NamespaceURI;
		// A null or empty namespace also counts as the main one.
		return string.IsNullOrEmpty(ns) || ns == ResourceStrings.ResolveString(1898189160);
	}

	public static bool IsKnownNamespace(this XmlReader reader)
	{
		string ns = reader.NamespaceURI;
		return ns == ResourceStrings.ResolveString(1898341714) || ns == ResourceStrings.ResolveString(1898190546);
	}

	/// <summary>
	/// Null or empty gives string.Empty, and a leading "{}" is stripped, so "{}{a}" becomes "{a}".
	/// Any other leading "{" throws an invalid-element exception naming the current node.
	/// </summary>
	public static string ReadStringValue(this XmlReader reader)
	{
		string value = reader.Value;
		if (string.IsNullOrEmpty(value))
		{
			return string.Empty;
		}

		if (value[0] == '{')
		{
			if (value.Length > 1 && value[1] == '}')
			{
				value = value.Substring(2);
			}
			else
			{
				throw CreateInvalidElementException(reader, null);
			}
		}

		return value;
	}

	public static void WriteOptionalAttribute(this XmlWriter writer, string localName, string ns, string value)
	{
		// Null or empty values write no attribute.
		if (!string.IsNullOrEmpty(value))
		{
			writer.WriteStartAttribute(localName, ns);
			writer.WriteString(value);
			writer.WriteEndAttribute();
		}
	}

	public static double ReadDouble(this XmlReader reader)
	{
		return XmlConvert.ToDouble(ReadStringValue(reader));
	}

	public static void WriteOptionalAttribute(this XmlWriter writer, string localName, string ns, double value)
	{
		// Only an exact 0.0 is omitted; NaN compares unequal and is still written.
		if (value != 0.0)
		{
			writer.WriteStartAttribute(localName, ns);
			writer.WriteValue(value);
			writer.WriteEndAttribute();
		}
	}

	public static LanguageTag ReadTypedValue(this XmlReader reader)
	{
		return LanguageTag.FromTag(ReadStringValue(reader));
	}

	public static void WriteOptionalAttribute(this XmlWriter writer, string localName, string ns, LanguageTag value)
	{
		if (value != null)
		{
			writer.WriteStartAttribute(localName, ns);
			writer.WriteString(value.GetTag());
			writer.WriteEndAttribute();
		}
	}

	/// <summary>
	/// Every attribute must be in one of the two namespaces IsKnownNamespace accepts, and the first
	/// one that is not throws. Afterwards the reader is moved back to the element, so the caller
	/// resumes there; an element without attributes leaves the reader unmoved.
	/// </summary>
	public static void EnsureNoForeignAttributes(this XmlReader reader)
	{
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				if (!IsKnownNamespace(reader))
				{
					throw CreateUnexpectedAttributeException(reader);
				}
			}
			while (reader.MoveToNextAttribute());

			reader.MoveToElement();
		}
	}

	public static void SkipElementContent(this XmlReader reader)
	{
		// An empty element is consumed with one Read. Otherwise the start tag is passed, text and
		// foreign elements are skipped, and a child in the namespace IsMainNamespace accepts
		// throws. The end tag is consumed last.
		if (reader.IsEmptyElement)
		{
			reader.Read();
		}
		else
		{
			reader.Read();
			while (reader.MoveToContent() != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ResourceStrings.ResolveString(1898189160))
				{
					throw CreateUnexpectedElementException(reader);
				}

				reader.Skip();
			}

			reader.ReadEndElement();
		}
	}

	/// <summary>
	/// These factories only build the exception; callers must throw it.
	/// </summary>
	public static FormatException CreateUnexpectedElementException(this XmlReader reader)
	{
		return CreateFormatException(reader, string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898190021), reader.NamespaceURI, reader.LocalName), null);
	}

	public static FormatException CreateUnexpectedAttributeException(this XmlReader reader)
	{
		return CreateFormatException(reader, string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898190054), reader.NamespaceURI, reader.LocalName), null);
	}

	public static FormatException CreateInvalidValueException(this XmlReader reader, string value)
	{
		return CreateFormatException(reader, string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898190081), value), null);
	}

	public static FormatException CreateUnsupportedValueException(this XmlReader reader, string value)
	{
		return CreateFormatException(reader, string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898190118), value), null);
	}

	public static FormatException CreateInvalidElementException(this XmlReader reader, string name)
	{
		return CreateFormatException(reader, string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898190149), name ?? reader.LocalName), null);
	}

	public static FormatException CreateFormatException(this XmlReader reader, string message, Exception innerException)
	{
		// The message is BaseURI, then a resolved separator, then the formatted text.
		return new FormatException(reader.BaseURI + ResourceStrings.ResolveString(1898411100) + message, innerException);
	}
}
