/// <summary>
/// Creates XmlReader and XmlWriter instances over streams the caller keeps owning, and reads or
/// writes attribute values as strings with a "{}" escape, doubles or CultureKey values. It also
/// checks structure: it rejects attributes outside two reserved namespaces and elements in one
/// particular namespace while skipping unknown content. Each reader gets its own name table, seeded
/// with names that include the ones compared here. Errors are built as FormatException values that
/// start with the reader's BaseURI; the Create...Exception methods only return them, so callers
/// throw them, except where ReadEscapedValue, EnsureKnownAttributes and SkipUnknownContent throw
/// directly.
/// </summary>
internal static class XmlExtensions
{
#pragma warning disable SA1401
	/// <summary>
	/// Maps an attribute value to a Version using case-sensitive ordinal keys; several keys share
	/// the same Version, so the mapping cannot be reversed.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly System.Collections.Generic.Dictionary<string, System.Version> KnownVersions = new System.Collections.Generic.Dictionary<string, System.Version>(System.StringComparer.Ordinal) {
			{ ResourceStrings.GetString(-1865144579), new System.Version(5, 1, 2600, 2180) },
			{ ResourceStrings.GetString(-1865144598), new System.Version(5, 1, 2600) },
			{ ResourceStrings.GetString(-1865144633), new System.Version(6, 0, 6000) },
			{ ResourceStrings.GetString(-1865145036), new System.Version(6, 0, 6001) },
			{ ResourceStrings.GetString(-1865145042), new System.Version(6, 0, 6002) },
			{ ResourceStrings.GetString(-1865145064), new System.Version(6, 1, 7600) },
			{ ResourceStrings.GetString(-1865145079), new System.Version(6, 1, 7601) },
			{ ResourceStrings.GetString(-1865144985), new System.Version(6, 2, 9200) },
			{ ResourceStrings.GetString(-1865144984), new System.Version(6, 3, 9600) },
			{ ResourceStrings.GetString(-1865145021), new System.Version(6, 2, 9200) },
			{ ResourceStrings.GetString(-1865144909), new System.Version(6, 2, 9200) },
			{ ResourceStrings.GetString(-1865144928), new System.Version(6, 2, 9200) },
			{ ResourceStrings.GetString(-1865144931), new System.Version(6, 2, 9200) },
			{ ResourceStrings.GetString(-1865144950), new System.Version(6, 2, 9200) },
			{ ResourceStrings.GetString(-1865144857), new System.Version(6, 2, 9200) },
		};
#pragma warning restore SA1401

	/// <summary>
	/// A new table is built on every call, so readers never share atomized names; adding these
	/// strings up front means the reader returns these same instances for matching names.
	/// </summary>
	private static System.Xml.NameTable CreateNameTable()
	{
		var ret = new System.Xml.NameTable();

		// The first three entries are the same strings used later by HasReservedNamespace and
		// IsEmptyOrDefaultNamespace.
		ret.Add(ResourceStrings.GetString(-1865291817));
		ret.Add(ResourceStrings.GetString(-1865144337));
		ret.Add(ResourceStrings.GetString(-1865146295));
		ret.Add(ResourceStrings.GetString(-1865144373));
		ret.Add(ResourceStrings.GetString(-1865144415));
		ret.Add(ResourceStrings.GetString(-1865146278));
		ret.Add(ResourceStrings.GetString(-1865142343));
		ret.Add(ResourceStrings.GetString(-1865272989));
		ret.Add(ResourceStrings.GetString(-1865146121));
		ret.Add(ResourceStrings.GetString(-1865144559));
		ret.Add(ResourceStrings.GetString(-1865144552));
		ret.Add(ResourceStrings.GetString(-1865144453));
		ret.Add(ResourceStrings.GetString(-1865144486));
		ret.Add(ResourceStrings.GetString(-1865144386));
		ret.Add(ResourceStrings.GetString(-1865144332));
		ret.Add(ResourceStrings.GetString(-1865142051));
		ret.Add(ResourceStrings.GetString(-1865144821));
		ret.Add(ResourceStrings.GetString(-1865144719));
		ret.Add(ResourceStrings.GetString(-1865264218));
		ret.Add(ResourceStrings.GetString(-1865144731));
		ret.Add(ResourceStrings.GetString(-1865264140));
		ret.Add(ResourceStrings.GetString(-1865264148));
		ret.Add(ResourceStrings.GetString(-1865142389));
		ret.Add(ResourceStrings.GetString(-1865142289));
		ret.Add(ResourceStrings.GetString(-1865142358));
		ret.Add(ResourceStrings.GetString(-1865142375));
		ret.Add(ResourceStrings.GetString(-1865144745));
		ret.Add(ResourceStrings.GetString(-1865144766));
		ret.Add(ResourceStrings.GetString(-1865144686));
		ret.Add(ResourceStrings.GetString(-1865144693));
		ret.Add(ResourceStrings.GetString(-1865140422));
		ret.Add(ResourceStrings.GetString(-1865389440));
		ret.Add(ResourceStrings.GetString(-1865146088));
		ret.Add(ResourceStrings.GetString(-1865142071));
		return ret;
	}

	public static bool TryReadVersion(this System.Xml.XmlReader xmlReader, out System.Version version)
	{
		// Reads the attribute on the current element without moving the reader.
		var requiresAttribute = xmlReader.GetAttribute(ResourceStrings.GetString(-1865144559));

		if (requiresAttribute is not null)
		{
			// A value that is not a key gives false, and TryGetValue sets version to null, just as
			// a missing attribute does.
			return KnownVersions.TryGetValue(requiresAttribute, out version);
		}

		version = null;
		return false;
	}

	public static System.Xml.XmlReader CreateSafeReader(System.IO.Stream stream)
	{
		// Comments are dropped but whitespace nodes are kept; a DTD in the input makes reading
		// throw instead of being processed.
		return System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings
		{
			CloseInput = false,
			IgnoreComments = true,
			IgnoreWhitespace = false,
			DtdProcessing = System.Xml.DtdProcessing.Prohibit,
			NameTable = CreateNameTable(),
		});
	}

	/// <summary>
	/// Leaves the stream open when the writer is disposed and writes no XML declaration; each
	/// attribute goes on its own indented line.
	/// </summary>
	public static System.Xml.XmlWriter CreateSafeWriter(System.IO.Stream stream)
	{
		return System.Xml.XmlWriter.Create(stream, new System.Xml.XmlWriterSettings
		{
			CloseOutput = false,
			OmitXmlDeclaration = true,
			Indent = true,
			IndentChars = ResourceStrings.GetString(-1865168110),
			NewLineOnAttributes = true,
		});
	}

	/// <summary>
	/// True when the current node has no namespace or has the one namespace that SkipUnknownContent
	/// treats as forbidden for unknown elements.
	/// </summary>
	public static bool IsEmptyOrDefaultNamespace(this System.Xml.XmlReader xmlReader)
	{
		var namespaceUri = xmlReader.NamespaceURI;
		return string.IsNullOrEmpty(namespaceUri)
			|| namespaceUri == ResourceStrings.GetString(-1865146295);
	}

	/// <summary>
	/// Checks only the current node, so callers must position the reader on the attribute or
	/// element first.
	/// </summary>
	public static bool HasReservedNamespace(this System.Xml.XmlReader xmlReader)
	{
		var namespaceUri = xmlReader.NamespaceURI;

		return
			namespaceUri == ResourceStrings.GetString(-1865291817) ||
			namespaceUri == ResourceStrings.GetString(-1865144337);
	}

	/// <summary>
	/// An empty value gives an empty string; a leading "{" must be followed by "}", and that pair
	/// is removed: "{}{a}" gives "{a}", while "{a}" throws.
	/// </summary>
	public static string ReadEscapedValue(this System.Xml.XmlReader xmlReader)
	{
		var value = xmlReader.Value;

		if (string.IsNullOrEmpty(value))
		{
			return string.Empty;
		}
		else if (value[0] == '{')
		{
			if (value.Length > 1 && value[1] == '}')
			{
				value = value.Substring(2);
			}
			else
			{
				// The error names the current node's local name, because no parent is passed.
				throw CreateInvalidValueException(xmlReader, null);
			}
		}

		return value;
	}

	/// <summary>
	/// Null or empty strings write nothing, so reading them back must treat a missing attribute as
	/// empty.
	/// </summary>
	public static void WriteOptionalAttribute(this System.Xml.XmlWriter xmlWriter, string prefix, string localName, string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			xmlWriter.WriteStartAttribute(prefix, localName);
			xmlWriter.WriteString(value);
			xmlWriter.WriteEndAttribute();
		}
	}

	/// <summary>
	/// Reads through the escape rule first, so "{}1.5" gives 1.5; XmlConvert throws FormatException
	/// on text it cannot parse.
	/// </summary>
	public static double ReadDouble(this System.Xml.XmlReader xmlReader)
	{
		return System.Xml.XmlConvert.ToDouble(ReadEscapedValue(xmlReader));
	}

	public static void WriteOptionalAttribute(this System.Xml.XmlWriter xmlWriter, string prefix, string localName, double value)
	{
		// Both 0.0 and -0.0 are skipped because they compare equal to zero, while NaN is not equal
		// to zero and is written.
		if (0 != value)
		{
			xmlWriter.WriteStartAttribute(prefix, localName);
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndAttribute();
		}
	}

	/// <summary>
	/// The "{}" escape is removed before the text reaches CultureKey.cbzn.
	/// </summary>
	public static CultureKey ReadSerializedValue(this System.Xml.XmlReader xmlReader)
	{
		return CultureKey.cbzn(ReadEscapedValue(xmlReader));
	}

	/// <summary>
	/// A null key writes nothing; otherwise the attribute text is whatever cbzl returns.
	/// </summary>
	public static void WriteOptionalAttribute(this System.Xml.XmlWriter xmlWriter, string prefix, string localName, CultureKey value)
	{
		if (value is not null)
		{
			xmlWriter.WriteStartAttribute(prefix, localName);
			xmlWriter.WriteString(value.cbzl());
			xmlWriter.WriteEndAttribute();
		}
	}

	/// <summary>
	/// Every attribute must be in a reserved namespace, or the first one that is not causes a
	/// throw; an element without attributes passes with no reader movement.
	/// </summary>
	public static void EnsureKnownAttributes(this System.Xml.XmlReader xmlReader)
	{
		if (xmlReader.MoveToFirstAttribute())
		{
			do
			{
				if (!HasReservedNamespace(xmlReader))
				{
					throw CreateUnexpectedAttributeException(xmlReader);
				}
			}
			while (xmlReader.MoveToNextAttribute());

			// Puts the reader back on the element so callers can go on reading its content.
			xmlReader.MoveToElement();
		}
	}

	/// <summary>
	/// Must be called with the reader on an element start; on return the reader is past that
	/// element's end.
	/// </summary>
	public static void SkipUnknownContent(this System.Xml.XmlReader xmlReader)
	{
		// An empty element has no end tag, so one Read is enough to move past it.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Read();
			return;
		}

		xmlReader.Read();

		// MoveToContent skips the whitespace nodes the reader keeps, so only elements, text and
		// similar nodes reach the check below.
		while (xmlReader.MoveToContent() != System.Xml.XmlNodeType.EndElement)
		{
			// Unknown elements in this namespace throw, while elements in other namespaces are
			// skipped together with their subtrees.
			if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.NamespaceURI == ResourceStrings.GetString(-1865146295))
			{
				throw CreateUnexpectedElementException(xmlReader);
			}

			xmlReader.Skip();
		}

		// Consumes the end tag of the element whose content was skipped.
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Formats the message with the current node's namespace and local name, so the reader must
	/// still be on the offending element.
	/// </summary>
	public static System.FormatException CreateUnexpectedElementException(this System.Xml.XmlReader xmlReader)
	{
		return xmlReader.CreateFormatException(
			string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865144876), xmlReader.NamespaceURI, xmlReader.LocalName),
			exception: null);
	}

	public static System.FormatException CreateUnexpectedAttributeException(this System.Xml.XmlReader xmlReader)
	{
		return xmlReader.CreateFormatException(
			string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865145293), xmlReader.NamespaceURI, xmlReader.LocalName),
			exception: null);
	}

	public static System.FormatException CreateMissingItemException(this System.Xml.XmlReader xmlReader, string expectedAttribute)
	{
		return xmlReader.CreateFormatException(
			string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865145328), expectedAttribute),
			exception: null);
	}

	public static System.FormatException CreateInvalidItemException(this System.Xml.XmlReader xmlReader, string expectedElement)
	{
		return xmlReader.CreateFormatException(
			string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865145229), expectedElement),
			exception: null);
	}

	/// <summary>
	/// When parent is null, the current node's local name is used in the message.
	/// </summary>
	public static System.FormatException CreateInvalidValueException(this System.Xml.XmlReader xmlReader, string parent)
	{
		return xmlReader.CreateFormatException(
			string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865145260), parent ?? xmlReader.LocalName),
			exception: null);
	}

	/// <summary>
	/// BaseURI may be empty for a reader created from a bare stream, in which case the message
	/// starts with the separator string.
	/// </summary>
	public static System.FormatException CreateFormatException(this System.Xml.XmlReader xmlReader, string message, System.Exception exception)
	{
		return new System.FormatException(xmlReader.BaseURI + ResourceStrings.GetString(-1865154885) + message, exception);
	}
}
