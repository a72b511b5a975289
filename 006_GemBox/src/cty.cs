/*
 * Reads and writes an XML description of a font document: a root element carrying baseline and
 * line-spacing attributes, a required list of culture-keyed names, optional text runs with font
 * metrics and per-code-point spacing entries, and a required list of elements. Loading parses
 * attributes first and then child elements, rejects unknown names in the owned namespace, and
 * builds a DocumentModel4 only after the required collections are confirmed non-empty. Writing
 * emits the same structure in the same order, so a written document loads back. The remaining
 * types are small holders: a style-value comparer, a group of cmap tables, a certificate source, a
 * three-slot model array, a buffer state struct, an image span processor, a cloneable render
 * options record and histogram counters.
 */
using System;
using System.Collections.Generic;
using XmlNodeType = System.Xml.XmlNodeType;

internal sealed class XmlDocumentFormat : NameProvider {
	public XmlDocumentFormat() {
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly string[] supportedNames = new string[] { ResourceStrings.GetString(-1865146257), };

	[System.Runtime.CompilerServices.SpecialName]
	public override IEnumerable<string> GetNames() {
		return supportedNames;
	}

	/// <summary>
	/// Opens the source's stream, parses it through the static overload and disposes the stream
	/// once parsing ends; the DocumentModel4 that comes back is returned as the FontFile result.
	/// </summary>
	public override FontFile Load(ResourceSource source) {
		using System.IO.Stream stream = source.OpenStream();
		return Load(stream, source);
	}

	/// <summary>
	/// Accepts two root forms in the same namespace. The first is parsed directly. The second is a
	/// wrapper that holds versioned content and is only resolved on a Win32NT platform. Any other
	/// root throws an unexpected-element error.
	/// </summary>
	public static DocumentModel4 Load(System.IO.Stream stream, ResourceSource source) {
		using var reader = XmlExtensions.CreateSafeReader(stream);
		if (reader.IsStartElement(ResourceStrings.GetString(-1865146278), ResourceStrings.GetString(-1865146295)))
			return ReadDocument(reader, source);
		if (reader.IsStartElement(ResourceStrings.GetString(-1865146121), ResourceStrings.GetString(-1865146295))) {
			var osVersion = System.Environment.OSVersion;
			// On any other platform the loop is skipped and the format exception below is thrown.
			// This happens even if the wrapper holds usable content.
			if (osVersion.Platform == System.PlatformID.Win32NT) {
				while (reader.Read()) {
					System.Version version;
					// Scans forward node by node and parses from the first node whose version the
					// running OS meets or exceeds. For example, an OS version of 10.0 accepts a
					// node marked 6.1, because the comparison returns a positive value. A node
					// marked 11.0 is passed over.
					if (XmlExtensions.TryReadVersion(reader, out version) && osVersion.Version.CompareTo(version) >= 0)
						return ReadDocument(reader, source);
				}
			}
			// Reached when no node qualifies, including when the reader runs out of nodes. The
			// message includes the running OS version so the mismatch can be seen.
			throw XmlExtensions.CreateFormatException(reader, string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865146132), ResourceStrings.GetString(-1865146278), ResourceStrings.GetString(-1865146121), ResourceStrings.GetString(-1865144559), osVersion), null);
		}
		throw XmlExtensions.CreateUnexpectedElementException(reader);
	}

	public static void WriteDocument(System.IO.Stream stream, DocumentModel4 document) {
		using var writer = XmlExtensions.CreateSafeWriter(stream);
		WriteDocumentCore(writer, document);
	}

	/// <summary>
	/// Parses the root element. Attributes come first, then child elements, then the required parts
	/// are checked. Baseline and line spacing default to 0 when their attributes are absent.
	/// </summary>
	private static DocumentModel4 ReadDocument(System.Xml.XmlReader reader, ResourceSource source) {
		double baseline = 0;
		double lineSpacing = 0;
		Dictionary<CultureKey, string> localizedNames = null;
		List<LocalizedNamedItem> textRuns = null;
		List<DocumentElement> elements = null;
		if (reader.MoveToFirstAttribute()) {
			string localName;
			do {
				if (XmlExtensions.IsEmptyOrDefaultNamespace(reader)) {
					localName = reader.LocalName;
					// Attributes with no namespace or the default namespace must be baseline, line
					// spacing, or a third name that is accepted and ignored. Attributes in other
					// namespaces are allowed only if XmlExtensions treats them as reserved.
					if (localName == ResourceStrings.GetString(-1865142343))
						baseline = XmlExtensions.ReadDouble(reader);
					else if (localName == ResourceStrings.GetString(-1865272989))
						lineSpacing = XmlExtensions.ReadDouble(reader);
					else if (reader.LocalName != ResourceStrings.GetString(-1865144559))
						throw XmlExtensions.CreateUnexpectedAttributeException(reader);
				} else if (!XmlExtensions.HasReservedNamespace(reader))
					throw XmlExtensions.CreateUnexpectedAttributeException(reader);
			} while (reader.MoveToNextAttribute());
			// Moves the reader back from the last attribute to the element. IsEmptyElement and
			// Read below must act on the element itself.
			_ = reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
			reader.Read();
		else {
			// Each child's emptiness is captured before Read moves past its start tag. After the
			// move, IsEmptyElement would describe a different node.
			bool isEmpty;
			reader.Read();
			while (reader.MoveToContent() != XmlNodeType.EndElement) {
				// Non-element nodes and elements from other namespaces are skipped whole. Unknown
				// elements in the document's own namespace throw instead.
				if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ResourceStrings.GetString(-1865146295)) {
					isEmpty = reader.IsEmptyElement;
					string localName = reader.LocalName;
					if (localName == ResourceStrings.GetString(-1865144552)) {
						XmlExtensions.EnsureKnownAttributes(reader);
						reader.Read();
						if (!isEmpty) {
							// A repeated names element replaces the earlier dictionary rather than
							// merging into it. An empty names element leaves the dictionary null,
							// so the required check at the end fails.
							localizedNames = new Dictionary<CultureKey, string>();
							while (reader.IsStartElement(ResourceStrings.GetString(-1865144386), ResourceStrings.GetString(-1865144415))) {
								var entry = ReadLocalizedName(reader);
								// Dictionary.Add throws ArgumentException when two names share a
								// culture, so duplicate cultures are rejected.
								localizedNames.Add(entry.Key, entry.Value);
							}
							reader.ReadEndElement();
						}
					} else if (localName == ResourceStrings.GetString(-1865144453)) {
						XmlExtensions.EnsureKnownAttributes(reader);
						reader.Read();
						if (!isEmpty) {
							textRuns = new List<LocalizedNamedItem>();
							while (reader.IsStartElement(ResourceStrings.GetString(-1865144332), ResourceStrings.GetString(-1865146295))) {
								TextRun3 textRun = ReadTextRun(reader);
								// The search index is used as the insertion point, which keeps the
								// runs sorted by identifier. A run whose identifier is already
								// present throws instead of being added.
								if (ListExtensions.BinarySearch(textRuns, textRun.Identifier(), out var index))
									throw new System.ArgumentException(ResourceStrings.GetString(-1865142334));
								textRuns.Insert(index, textRun);
							}
							reader.ReadEndElement();
						}
					} else if (localName == ResourceStrings.GetString(-1865144486)) {
						XmlExtensions.EnsureKnownAttributes(reader);
						reader.Read();
						if (!isEmpty) {
							elements = new List<DocumentElement>();
							while (reader.IsStartElement(ResourceStrings.GetString(-1865142051), ResourceStrings.GetString(-1865146295))) {
								DocumentElement element = ReadElement(reader);
								ElementCollection2.ValidateElement(element);
								// Caps the list at 65534 elements. When Count is 65533 the check
								// sees 65534 and the element is added. When Count is 65534 the
								// check sees 65535 and throws.
								if (elements.Count + 1 >= 0xFFFF)
									throw new System.InvalidOperationException(ResourceStrings.GetString(-1865145972));
								elements.Add(element);
							}
							reader.ReadEndElement();
						}
					} else
						throw XmlExtensions.CreateUnexpectedElementException(reader);
				} else
					reader.Skip();
			}
			reader.ReadEndElement();
		}
		// The names and the elements are required and must each hold at least one entry. The text
		// runs may be missing entirely.
		if (localizedNames == null || localizedNames.Count == 0)
			throw XmlExtensions.CreateMissingItemException(reader, ResourceStrings.GetString(-1865144386));
		if (elements == null || elements.Count == 0)
			throw XmlExtensions.CreateMissingItemException(reader, ResourceStrings.GetString(-1865142051));
		// The lists are complete at this point, so their spare capacity is released before they
		// are handed to the model.
		textRuns?.TrimExcess();
		elements.TrimExcess();
		double baselineValue = baseline;
		double lineSpacingValue = lineSpacing;
		DictionaryWrapper2 nameMap = new DictionaryWrapper2(localizedNames, true);
		IList<LocalizedNamedItem> runList = textRuns;
		// A document without text runs gets an empty array, so the model never receives a null run
		// list.
		return new DocumentModel4(baselineValue, lineSpacingValue, nameMap, runList ?? Array.Empty<LocalizedNamedItem>(), elements, source);
	}

	/// <summary>
	/// Writes in the order ReadDocument expects: root attributes, then names, then text runs, then
	/// elements. The names and elements containers are always written, while the text-runs
	/// container is written only when there is at least one run, matching the optional read.
	/// </summary>
	private static void WriteDocumentCore(System.Xml.XmlWriter writer, DocumentModel4 document) {
		writer.WriteStartElement(ResourceStrings.GetString(-1865146278), ResourceStrings.GetString(-1865146295));
		// These first three attribute writes use constant values and do not depend on the
		// document.
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865215691), string.Empty, ResourceStrings.GetString(-1865146295));
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865225479), ResourceStrings.GetString(-1865144337), ResourceStrings.GetString(-1865144373));
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865144808), ResourceStrings.GetString(-1865144337), ResourceStrings.GetString(-1865144415));
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865142343), null, document.GetBaseline());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865272989), null, document.GetLineSpacing());
		writer.WriteStartElement(ResourceStrings.GetString(-1865144552), ResourceStrings.GetString(-1865146295));
		foreach (var name in document.GetLocalizedNames())
			WriteLocalizedName(writer, name);
		writer.WriteEndElement();
		if (document.GetTextRuns().Count > 0) {
			writer.WriteStartElement(ResourceStrings.GetString(-1865144453), ResourceStrings.GetString(-1865146295));
			foreach (var textRun in document.GetTextRuns())
				WriteTextRun(writer, textRun);
			writer.WriteEndElement();
		}
		writer.WriteStartElement(ResourceStrings.GetString(-1865144486), ResourceStrings.GetString(-1865146295));
		foreach (var element in document.GetElements())
			WriteElement(writer, element);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads one name entry. Its culture attribute must be in one specific namespace, and it must
	/// carry non-empty text content.
	/// </summary>
	private static KeyValuePair<CultureKey, string> ReadLocalizedName(System.Xml.XmlReader reader) {
		CultureKey culture = null;
		if (reader.MoveToFirstAttribute()) {
			do {
				if (reader.NamespaceURI == ResourceStrings.GetString(-1865144373) && reader.LocalName == ResourceStrings.GetString(-1865144821))
					culture = XmlExtensions.ReadSerializedValue(reader);
				else if (!XmlExtensions.HasReservedNamespace(reader))
					throw XmlExtensions.CreateUnexpectedAttributeException(reader);
			} while (reader.MoveToNextAttribute());
			_ = reader.MoveToElement();
		}
		// A missing culture attribute throws before the content is read, so the error points at
		// the attribute.
		if (culture == null)
			throw XmlExtensions.CreateInvalidItemException(reader, ResourceStrings.GetString(-1865144821));
		// ReadElementContentAsString consumes the whole element and leaves the reader on the
		// following node. The caller's IsStartElement loop then sees the next sibling.
		string value = reader.ReadElementContentAsString();
		if (string.IsNullOrEmpty(value))
			throw XmlExtensions.CreateMissingItemException(reader, ResourceStrings.GetString(-1865144386));
		return new KeyValuePair<CultureKey, string>(culture, value);
	}

	private static
	void WriteLocalizedName(System.Xml.XmlWriter writer, KeyValuePair<CultureKey, string> entry) {
		writer.WriteStartElement(ResourceStrings.GetString(-1865144386), ResourceStrings.GetString(-1865144415));
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865144821), ResourceStrings.GetString(-1865144373), entry.Key);
		writer.WriteValue(entry.Value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Absent metric attributes default to 0. Weight, style and stretch default to Normal, and the
	/// device font name defaults to null. A text value that TryParse rejects throws an
	/// invalid-value error rather than falling back to the default.
	/// </summary>
	private static TextRun3 ReadTextRun(System.Xml.XmlReader reader) {
		double underlinePosition = 0;
		double underlineThickness = 0;
		double strikethroughPosition = 0;
		double strikethroughThickness = 0;
		double capsHeight = 0;
		double xHeight = 0;
		string deviceFontName = null;
		FontWeight weight = GemBox.Drawing.FontWeights.Normal;
		FontStyle2 style = GemBox.Drawing.FontStyles.Normal;
		FontStretch stretch = GemBox.Drawing.FontStretches.Normal;
		FontEffectCollection metrics = null;
		if (reader.MoveToFirstAttribute()) {
			string localName;
			do {
				if (XmlExtensions.IsEmptyOrDefaultNamespace(reader)) {
					localName = reader.LocalName;
					if (localName == ResourceStrings.GetString(-1865144731)) {
						if (!GemBox.Drawing.FontStretches.TryParse(XmlExtensions.ReadEscapedValue(reader), out stretch))
							throw XmlExtensions.CreateInvalidValueException(reader, null);
					} else if (localName == ResourceStrings.GetString(-1865264218)) {
						if (!GemBox.Drawing.FontWeights.TryParse(XmlExtensions.ReadEscapedValue(reader), out weight))
							throw XmlExtensions.CreateInvalidValueException(reader, null);
					} else if (localName == ResourceStrings.GetString(-1865142389))
						strikethroughPosition = XmlExtensions.ReadDouble(reader);
					else if (localName == ResourceStrings.GetString(-1865142289))
						strikethroughThickness = XmlExtensions.ReadDouble(reader);
					else if (localName == ResourceStrings.GetString(-1865144719)) {
						if (!GemBox.Drawing.FontStyles.TryParse(XmlExtensions.ReadEscapedValue(reader), out style))
							throw XmlExtensions.CreateInvalidValueException(reader, null);
					} else if (localName == ResourceStrings.GetString(-1865142358))
						capsHeight = XmlExtensions.ReadDouble(reader);
					else if (localName == ResourceStrings.GetString(-1865144745))
						deviceFontName = XmlExtensions.ReadEscapedValue(reader);
					else if (localName == ResourceStrings.GetString(-1865264148))
						underlineThickness = XmlExtensions.ReadDouble(reader);
					else if (localName == ResourceStrings.GetString(-1865264140))
						underlinePosition = XmlExtensions.ReadDouble(reader);
					else if (localName == ResourceStrings.GetString(-1865142375))
						xHeight = XmlExtensions.ReadDouble(reader);
					else
						throw XmlExtensions.CreateUnexpectedAttributeException(reader);
				} else if (!XmlExtensions.HasReservedNamespace(reader))
					throw XmlExtensions.CreateUnexpectedAttributeException(reader);
			} while (reader.MoveToNextAttribute());
			_ = reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
			reader.Read();
		else {
			reader.Read();
			while (reader.MoveToContent() != XmlNodeType.EndElement) {
				if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ResourceStrings.GetString(-1865146295)) {
					// Only the spacing container is allowed as a child. Its entries become
					// metrics, which is then made read-only, so the finished run cannot be altered
					// through it.
					if (reader.LocalName == ResourceStrings.GetString(-1865144766)) {
						var isEmpty = reader.IsEmptyElement;
						XmlExtensions.EnsureKnownAttributes(reader);
						reader.Read();
						if (!isEmpty) {
							metrics = new FontEffectCollection();
							while (reader.IsStartElement(ResourceStrings.GetString(-1865144686), ResourceStrings.GetString(-1865146295)))
								metrics.Add(ReadSpacing(reader));
							metrics.SetReadOnly(true);
							reader.ReadEndElement();
						}
					} else
						throw XmlExtensions.CreateUnexpectedElementException(reader);
				} else
					reader.Skip();
			}
			reader.ReadEndElement();
		}
		// Weight, style and stretch are combined into the FontKey2 identifier that ReadDocument
		// uses to sort runs and detect duplicates. A run without spacing entries gets the shared
		// empty collection.
		return new TextRun3(new FontKey2(style, weight, stretch), capsHeight, xHeight, underlinePosition, underlineThickness, strikethroughPosition, strikethroughThickness, deviceFontName, metrics ?? FontEffectCollection.Empty, null);
	}

	/// <summary>
	/// Component4 through Component9 are written under the attribute names that ReadTextRun stores
	/// as caps height, x height, underline position, underline thickness, strikethrough position
	/// and strikethrough thickness. GetLabel is written as the device font name. Style, weight and
	/// stretch are written with ToString, which the TryParse calls read back.
	/// </summary>
	private static void WriteTextRun(System.Xml.XmlWriter writer, LocalizedNamedItem item) {
		writer.WriteStartElement(ResourceStrings.GetString(-1865144332), ResourceStrings.GetString(-1865146295));
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865144719), null, item.Identifier().GetStyle().ToString());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865264218), null, item.Identifier().GetWeight().ToString());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865144731), null, item.Identifier().GetStretch().ToString());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865264140), null, item.Component6());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865264148), null, item.Component7());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865142389), null, item.Component8());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865142289), null, item.Component9());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865142358), null, item.Component4());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865142375), null, item.Component5());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865144745), null, item.GetLabel());
		// GetStyle here yields the code-point spacing map that ReadTextRun collects into metrics.
		// The container is omitted when that map is empty, which reads back as
		// FontEffectCollection.Empty.
		if (item.GetStyle().Count > 0) {
			writer.WriteStartElement(ResourceStrings.GetString(-1865144766), ResourceStrings.GetString(-1865146295));
			foreach (var entry in item.GetStyle())
				WriteSpacing(writer, entry);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads one spacing entry. The code-point key attribute lives in the same namespace as the
	/// name entries' culture attribute, while the value attribute has no namespace. Both attributes
	/// are required, and any content inside the element is skipped.
	/// </summary>
	private static KeyValuePair<int, SpacingBox> ReadSpacing(System.Xml.XmlReader reader) {
		string keyText = null, valueText = null;
		if (reader.MoveToFirstAttribute()) {
			do {
				if (reader.NamespaceURI == ResourceStrings.GetString(-1865144373) && reader.LocalName == ResourceStrings.GetString(-1865144821))
					keyText = XmlExtensions.ReadEscapedValue(reader);
				else if (XmlExtensions.IsEmptyOrDefaultNamespace(reader) && reader.LocalName == ResourceStrings.GetString(-1865144693))
					valueText = XmlExtensions.ReadEscapedValue(reader);
				else if (!XmlExtensions.HasReservedNamespace(reader))
					throw XmlExtensions.CreateUnexpectedAttributeException(reader);
			} while (reader.MoveToNextAttribute());
			_ = reader.MoveToElement();
		}
		XmlExtensions.SkipUnknownContent(reader);
		if (keyText == null)
			throw XmlExtensions.CreateInvalidItemException(reader, ResourceStrings.GetString(-1865144821));
		if (valueText == null)
			throw XmlExtensions.CreateInvalidItemException(reader, ResourceStrings.GetString(-1865144693));
		int position = 0;
		// The whole key text must be consumed by the parse. For example, if TryParseCodePoint
		// stops after 3 of 4 characters, position 3 is less than length 4, and the entry is
		// rejected.
		if (!DocumentElement.TryParseCodePoint(keyText, ref position, out int codePoint) || position < keyText.Length)
			throw XmlExtensions.CreateInvalidValueException(reader, ResourceStrings.GetString(-1865144821));
		return new KeyValuePair<int, SpacingBox>(codePoint, new SpacingBox(valueText, true));
	}

	private static void WriteSpacing(System.Xml.XmlWriter writer, KeyValuePair<int, SpacingBox> entry) {
		writer.WriteStartElement(ResourceStrings.GetString(-1865144686), ResourceStrings.GetString(-1865146295));
		// The code point is formatted with the invariant culture, so the written key does not
		// change with the machine's locale.
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865144821), ResourceStrings.GetString(-1865144373), entry.Key.ToString(ResourceStrings.GetString(-1865300513), System.Globalization.NumberFormatInfo.InvariantInfo));
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865144693), null, entry.Value.Serialize());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Builds an element from up to four attributes: unicode range, target, scale and culture. Any
	/// unknown attribute with no namespace throws, and nested content is skipped. The caller
	/// validates the finished element.
	/// </summary>
	private static DocumentElement ReadElement(System.Xml.XmlReader reader) {
		DocumentElement element = new DocumentElement();
		if (reader.MoveToFirstAttribute()) {
			do {
				if (XmlExtensions.IsEmptyOrDefaultNamespace(reader)) {
					string localName = reader.LocalName;
					if (localName == ResourceStrings.GetString(-1865140422))
						element.SetUnicodeRange(XmlExtensions.ReadEscapedValue(reader));
					else if (localName == ResourceStrings.GetString(-1865389440))
						element.SetTarget(XmlExtensions.ReadEscapedValue(reader));
					else if (localName == ResourceStrings.GetString(-1865146088))
						element.SetScale(XmlExtensions.ReadDouble(reader));
					else if (localName == ResourceStrings.GetString(-1865142071))
						element.SetCulture(XmlExtensions.ReadSerializedValue(reader));
					else
						throw XmlExtensions.CreateUnexpectedAttributeException(reader);
				} else if (!XmlExtensions.HasReservedNamespace(reader))
					throw XmlExtensions.CreateUnexpectedAttributeException(reader);
			} while (reader.MoveToNextAttribute());
			_ = reader.MoveToElement();
		}
		XmlExtensions.SkipUnknownContent(reader);
		return element;
	}

	private static void WriteElement(
	System.Xml.XmlWriter writer, DocumentElement element) {
		// Each property is written under the attribute name ReadElement maps back to the matching
		// setter.
		writer.WriteStartElement(ResourceStrings.GetString(-1865142051), ResourceStrings.GetString(-1865146295));
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865140422), null, element.GetUnicodeRange());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865389440), null, element.GetTarget());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865146088), null, element.GetScale());
		XmlExtensions.WriteOptionalAttribute(writer, ResourceStrings.GetString(-1865142071), null, element.GetCulture());
		writer.WriteEndElement();
	}
}

/// <summary>
/// Connects the linked style value of a ServiceHost to generic comparer plumbing. It reads and
/// writes the value through GetStyles, and compares values with Operand's own equality.
/// </summary>
internal sealed class LinkedValueComparer : ComparerBase {
	public LinkedValueComparer() {
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfKeyDescriptor DefaultValue() {
		return DefaultValueSource.Default;
	}

	/// <summary>
	/// Registers the item only when the source holds no value. When a value is present, nothing
	/// happens.
	/// </summary>
	public void Serialize(CacheItem item, DefaultValueSource source) {
		if (source.GetValue() == null)
			ColorFactory.Register(item, source.GetKind(), true);
	}

	public Operand GetValue(ServiceHost host) {
		return host.GetStyles().GetLinkedValue();
	}

	public void SetValue(ServiceHost host, Operand value) {
		host.GetStyles().SetLinkedValue(value);
	}

	/// <summary>
	/// Equality and hashing both defer to Operand, so two values that compare equal also produce
	/// the same hash code.
	/// </summary>
	public bool ValueEquals(Operand first, Operand second) {
		return first.Equals((object)second);
	}

	public int GetValueHashCode(Operand value) {
		return value.GetHashCode();
	}
}

internal sealed partial class NamedItemGroup {
	internal int Index;

	private readonly string name;

	/// <summary>
	/// Claims every table that has no group yet. A table that already belongs to another group
	/// keeps that group, but it is still stored in this group's array.
	/// </summary>
	internal NamedItemGroup(string name, CmapTable[] tables) {
		this.name = name;
		for (int i = 0; i < tables.Length; i++) {
			var table = tables[i];
			if (table.GetGroup() == null)
				table.SetGroup(this);
		}
		items = tables;
	}

	public string GetName() {
		return name;
	}

	public sealed override string ToString() {
		return GetName();
	}

	/// <summary>
	/// Casts the simulation to int and uses it as the array index. The table array passed to the
	/// constructor must therefore be ordered by FontSimulation value, and a value beyond the
	/// array's length throws.
	/// </summary>
	public CmapTable this[FontSimulation simulation] => items[(int)simulation];
}

/// <summary>
/// Holds certificate input as either raw bytes or a file path, with an optional password. Only
/// CanEncrypt reports true, and every capability setter throws NotSupportedException.
/// </summary>
internal sealed class CertificateSource : CredentialBase {
	private readonly object data;
	private readonly object password;
	private readonly System.Security.Cryptography.X509Certificates.X509KeyStorageFlags keyStorageFlags;

	/// <summary>
	/// The byte-array and path constructors store into the same object field. Consumers of Data
	/// must check its runtime type, byte[] or string, to tell the two apart. Password stays null
	/// with the single-argument constructors.
	/// </summary>
	public CertificateSource(byte[] data) {
		this.data = data;
	}

	public CertificateSource(byte[] data, string password) {
		this.data = data;
		this.password = password;
	}

	public CertificateSource(string path) {
		data = path;
	}

	public CertificateSource(string path, string password) {
		data = path;
		this.password = password;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object Data() {
		return data;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object Password() {
		return password;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Security.Cryptography.X509Certificates.X509KeyStorageFlags KeyStorageFlags() {
		return keyStorageFlags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool CanRead() {
		return false;
	}

	public
	void CanRead(bool value) {
		throw new System.NotSupportedException();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool CanWrite() {
		return false;
	}

	public
	void CanWrite(bool value) {
		throw new System.NotSupportedException();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool CanExport() {
		return false;
	}

	public
	void CanExport(bool value) {
		throw new System.NotSupportedException();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool CanImport() {
		return false;
	}

	public
	void CanImport(bool value) {
		throw new System.NotSupportedException();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool CanEncrypt() {
		return true;
	}

	public
	void CanEncrypt(bool value) {
		throw new System.NotSupportedException();
	}

	public byte[] Encrypt(byte[] content, string algorithm, object state) {
		throw new System.NotSupportedException();
	}

	public bool VerifyData(byte[] content, byte[] signature, string algorithm, object state) {
		throw new System.NotSupportedException();
	}
}

internal sealed class SlotTriple {
	private readonly BitModel[] slots;

	/// <summary>
	/// Creates all three BitModel slots up front, so no entry is null. GetSlots returns the live
	/// array, not a copy, so changes made by a caller are shared with every other holder.
	/// </summary>
	public SlotTriple() {
		slots = new BitModel[3];
		for (int i = 0; i < 3; i++) {
			GetSlots()[i] = new BitModel();
		}
	}

	public BitModel[] GetSlots() {
		return slots;
	}
}

/// <summary>
/// Because this is a struct, copying it copies the cursor and the flags. The copy still shares the
/// same chunk list and buffer array, so setter calls on a copy do not change the original's flags
/// or cursor.
/// </summary>
internal struct BufferState {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly List<Chunk2[]> chunks;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool dirty;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private uint cursor;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool full;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool ready;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Chunk2[] buffer;

	/// <summary>
	/// Allocates a buffer of the given size, for example 0 yields an empty array. The chunk list
	/// starts with room for 5 entries, all flags start false, and the cursor starts at 0.
	/// </summary>
	public BufferState(uint size) {
		chunks = new List<Chunk2[]>(5);
		SetBuffer(new Chunk2[size]);
		SetFull(false);
		SetDirty(false);
		SetCursor(0u);
		SetReady(false);
	}

	public readonly List<Chunk2[]> GetChunks() {
		return chunks;
	}

	public readonly bool IsDirty() {
		return dirty;
	}

	public void SetDirty(bool value) {
		dirty = value;
	}

	public readonly uint GetCursor() {
		return cursor;
	}

	public void SetCursor(uint value) {
		cursor = value;
	}

	public readonly bool IsFull() {
		return full;
	}

	public void SetFull(bool value) {
		full = value;
	}

	public readonly bool IsReady() {
		return ready;
	}

	public void SetReady(bool value) {
		ready = value;
	}

	public readonly Chunk2[] GetBuffer() {
		return buffer;
	}

	public void SetBuffer(Chunk2[] value) {
		buffer = value;
	}
}

/// <summary>
/// Adapts a span action over Vector4 values into the image processing pipeline, passing along the
/// stored processing flags.
/// </summary>
internal sealed class ImageProcessorSource : ImageFilter {
	private readonly SpanAction2 action;
	private readonly ImageProcessingFlags options;

	public ImageProcessorSource(SpanAction2 action, ImageProcessingFlags options) {
		this.action = action;
		this.options = options;
	}

	public SpanAction2 Source => action;

	public ImageProcessingFlags GetOptions() {
		return options;
	}

	public
	FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context)
	 where TPixel : unmanaged, IPixel<TPixel> {
		// The action is wrapped in a struct that is passed as a generic type argument, so
		// ProcessorImpl calls Apply on that struct type directly.
		VectorSpanAction operation = new(Source);
		return new ProcessorImpl<TPixel, VectorSpanAction>(operation, settings, GetOptions(), image, context);
	}

	internal readonly struct VectorSpanAction : IBufferAction {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly SpanAction2 action;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public VectorSpanAction(SpanAction2 action) {
			this.action = action;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public
		void Apply(System.Span<System.Numerics.Vector4> values, LineStyle style) {
			action.Invoke(values);
		}
	}
}

/// <summary>
/// Groups twelve settings objects. Layout and Effects may be null, and every clone, read and write
/// treats those two as optional.
/// </summary>
internal sealed class RenderOptions3 : CloneBase<RenderOptions3> {
	private CoreSettings core;
	private LayoutSettings layout;
	private ThemeSettings theme;
	private FontSettings fonts;
	private CodePageProperty colors;
	private MarginSettings margins;
	private TextRecord2 tables;
	private StyleSettings styles;
	private ScalarRecord borders;
	private NumberSettings numbers;
	private ListSettings lists;
	private NamedValueField effects;

	public RenderOptions3() {
	}

	public CoreSettings GetCore() {
		return core;
	}

	public void SetCore(CoreSettings value) {
		core = value;
	}

	public LayoutSettings Layout { get => layout; set => layout = value; }

	public
	ThemeSettings GetTheme() {
		return theme;
	}

	public void SetTheme(ThemeSettings value) {
		theme = value;
	}

	public
	FontSettings GetFonts() {
		return fonts;
	}

	public void SetFonts(FontSettings value) {
		fonts = value;
	}

	public
	CodePageProperty GetColors() {
		return colors;
	}

	public void SetColors(CodePageProperty value) {
		colors = value;
	}

	public
	MarginSettings GetMargins() {
		return margins;
	}

	public void SetMargins(MarginSettings value) {
		margins = value;
	}

	public
	TextRecord2 GetTables() {
		return tables;
	}

	public void SetTables(TextRecord2 value) {
		tables = value;
	}

	public
	StyleSettings GetStyles() {
		return styles;
	}

	public void SetStyles(StyleSettings value) {
		styles = value;
	}

	public
	ScalarRecord GetBorders() {
		return borders;
	}

	public void SetBorders(ScalarRecord value) {
		borders = value;
	}

	public
	NumberSettings GetNumbers() {
		return numbers;
	}

	public void SetNumbers(NumberSettings value) {
		numbers = value;
	}

	public
	ListSettings GetLists() {
		return lists;
	}

	public void SetLists(ListSettings value) {
		lists = value;
	}

	public NamedValueField Effects { get => effects; set => effects = value; }

	/// <summary>
	/// Fills every one of the twelve settings, including Layout and Effects, so a default instance
	/// has no null parts.
	/// </summary>
	public
	static RenderOptions3 CreateDefault() {
		RenderOptions3 options = new RenderOptions3();
		options.SetCore(CoreSettings.CreateDefault());
		options.Layout = LayoutSettings.CreateDefault();
		options.SetTheme(ThemeSettings.CreateDefault());
		options.SetFonts(FontSettings.CreateDefault());
		options.SetColors(CodePageProperty.CreateDefault());
		options.SetMargins(MarginSettings.CreateDefault());
		options.SetTables(TextRecord2.Create());
		options.SetStyles(StyleSettings.CreateDefault());
		options.SetBorders(ScalarRecord.CreateDefault());
		options.SetNumbers(NumberSettings.CreateDefault());
		options.SetLists(ListSettings.CreateDefault());
		options.Effects = NamedValueField.CreateEmpty();
		return options;
	}

	/// <summary>
	/// Deep-copies each part through its own Clone. The ten parts other than Layout and Effects
	/// must be non-null, otherwise the call throws.
	/// </summary>
	public override RenderOptions3 Clone() {
		RenderOptions3 copy = new();
		copy.SetCore(GetCore().Clone());
		copy.Layout = Layout?.Clone();
		copy.SetTheme(GetTheme().Clone());
		copy.SetFonts(GetFonts().Clone());
		copy.SetColors(GetColors().Clone());
		copy.SetMargins(GetMargins().Clone());
		copy.SetTables(GetTables().Clone());
		copy.SetStyles(GetStyles().Clone());
		copy.SetBorders(GetBorders().Clone());
		copy.SetNumbers(GetNumbers().Clone());
		copy.SetLists(GetLists().Clone());
		copy.Effects = Effects?.Clone();
		return copy;
	}

	/// <summary>
	/// Reads the parts in exactly the order WriteTo writes them. Layout and Effects go through
	/// ReadOptional, matching the conditional writes, so changing the order in one method without
	/// the other misaligns the stream.
	/// </summary>
	public override
	void ReadFrom(BinaryDataReader reader) {
		SetCore(CloneBase<CoreSettings>.Read(reader));
		Layout = RecordBase<LayoutSettings>.ReadOptional(reader);
		SetTheme(CloneBase<ThemeSettings>.Read(reader));
		SetFonts(CloneBase<FontSettings>.Read(reader));
		SetColors(CloneBase<CodePageProperty>.Read(reader));
		SetMargins(CloneBase<MarginSettings>.Read(reader));
		SetTables(CloneBase<TextRecord2>.Read(reader));
		SetStyles(CloneBase<StyleSettings>.Read(reader));
		SetBorders(CloneBase<ScalarRecord>.Read(reader));
		SetNumbers(CloneBase<NumberSettings>.Read(reader));
		SetLists(CloneBase<ListSettings>.Read(reader));
		Effects = RecordBase<NamedValueField>.ReadOptional(reader);
	}

	/// <summary>
	/// A null Layout or Effects writes nothing itself. ReadOptional on the reading side is expected
	/// to recover the absence.
	/// </summary>
	public override
	void WriteTo(PaddedStringWriter writer) {
		GetCore().WriteTo(writer);
		Layout?.WriteTo(writer);
		GetTheme().WriteTo(writer);
		GetFonts().WriteTo(writer);
		GetColors().WriteTo(writer);
		GetMargins().WriteTo(writer);
		GetTables().WriteTo(writer);
		GetStyles().WriteTo(writer);
		GetBorders().WriteTo(writer);
		GetNumbers().WriteTo(writer);
		GetLists().WriteTo(writer);
		Effects?.WriteTo(writer);
	}
}

/// <summary>
/// Counts how many values fall into each bin over a rectangular region of a strided buffer. The bin
/// index comes from BitIndexer.
/// </summary>
internal static class HistogramCounter {
	public static void CountHistogram(Span<uint> values, int stride, int width, int height, int shift, int bits, Span<int> histogram) {
		CountHistogramCore(values, stride, width, height, shift, bits, histogram);
	}

	/// <summary>
	/// Rows start stride entries apart, and only the first width entries of each row are read. For
	/// example, with stride 10, width 8 and height 2, values[0..7] and values[10..17] are counted.
	/// A height of 0 or less counts nothing.
	/// </summary>
	private static void CountHistogramCore(Span<uint> values, int stride, int width, int height, int shift, int bits, Span<int> histogram) {
		int rowStart = 0;
		while (height-- > 0) {
			for (int x = 0; x < width; x++) {
				// shift and bits are narrowed to sbyte, so they are expected to fall within -128
				// to 127. The histogram must be long enough for every bin index produced, or the
				// span indexer throws.
				int bin = BitIndexer.GetRangeIndex((sbyte)shift, (sbyte)bits, values[rowStart + x]);
				ref int count = ref histogram[bin];
				count++;
			}
			rowStart += stride;
		}
	}

	/// <summary>
	/// Same row-and-stride walk as CountHistogram, but the bin comes from the shift alone, with no
	/// bit-count argument.
	/// </summary>
	public static void CountSimpleHistogram(Span<uint> values, int stride, int width, int height, int shift, Span<int> histogram) {
		CountSimpleHistogramCore(values, stride, width, height, shift, histogram);
	}

	private static void CountSimpleHistogramCore(Span<uint> values, int stride, int width, int height, int shift, Span<int> histogram) {
		int rowStart = 0;
		while (height-- > 0) {
			for (int x = 0; x < width; x++) {
				// values must hold at least (height - 1) * stride + width entries. With stride 10,
				// width 8 and height 2, that means at least 18 entries.
				int bin = BitIndexer.GetIndex((sbyte)shift, values[rowStart + x]);
				ref int count = ref histogram[bin];
				count++;
			}
			rowStart += stride;
		}
	}
}
