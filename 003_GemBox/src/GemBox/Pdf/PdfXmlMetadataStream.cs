/*
 * Exposes a PDF metadata stream both as raw text and as a lazily parsed XML document of RDF
 * properties. The first access through SetXmlField parses the decoded stream once and caches
 * either the document in xml or the failure in xmlError; Xml rethrows that failure, while IsValid
 * only reports it. Count, the indexer, Add, Remove and enumeration all walk the rdf:Description
 * children of rdf:RDF, which may be the root or sit under x:xmpmeta. A Changing handler on the
 * cached document sets isChanged, so SaveStreamData serializes the XML back, and
 * InvalidateStreamData drops the cache whenever the raw content is replaced or cleared.
 */
namespace GemBox.Pdf;

using GemBox.Drawing;
using GemBox.Pdf.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal sealed class PdfXmlMetadataStream : PdfObject, IEnumerable<XElement>
{
	/// <summary>
	/// Supplies the dictionary and stream behind this object; the dictionary may be absent, and
	/// every reader then treats the metadata as empty.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPdfDictionaryProvider dictionaryProvider;

	/// <summary>
	/// Parsed document cached between calls; null until SetXmlField succeeds, and again after
	/// InvalidateStreamData.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XDocument? xml;

	/// <summary>
	/// Cached parse failure: while it is set, SetXmlField does not retry, and it stays until
	/// InvalidateStreamData resets it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Exception? xmlError;

	/// <summary>
	/// Set by the Changing handler and reset after saving or invalidation; the base class reads it
	/// through IsStreamDataChanged to decide whether the XML must be written back.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isChanged;

	internal override IPdfDictionaryProvider DictionaryProvider => this.dictionaryProvider;

	internal override Objects.PdfBasicCollection? Source => this.dictionaryProvider.Dictionary;

	internal override Objects.PdfDictionary? Dictionary => this.dictionaryProvider.Dictionary;

	internal PdfXmlMetadataStream(IPdfDictionaryProvider dictionaryProvider)
	{
		this.dictionaryProvider = dictionaryProvider;
		this.AttachProviderDictionary(this.dictionaryProvider.Dictionary);
	}

	internal override void Initialize()
	{
		this.Type = PdfObjectType.Metadata;
		this.Subtype = PdfObjectType.XML;
	}

	internal override PdfObjectType Type
	{
		// With no dictionary this reports None rather than Metadata, so a removed metadata stream
		// has no type.
		get => this.Dictionary is null ? PdfObjectType.None : this.GetTypeValue(true, PdfObjectType.Metadata);
		set => this.SetTypeValue(PdfObjectType.Metadata, true, PdfObjectType.Metadata);
	}

	internal override PdfObjectType Subtype
	{
		get => this.Dictionary is null ? PdfObjectType.None : this.GetSubtypeValue(true, false, PdfObjectType.XML);
		set => this.SetSubtypeValue(PdfObjectType.XML, true, false, PdfObjectType.XML);
	}

	private protected override bool IsStreamDataChanged => this.isChanged;

	/// <summary>
	/// Writes nothing when the XML was never parsed, so raw bytes set through Value or SetValue are
	/// left as they are.
	/// </summary>
	private protected override void SaveStreamData(Stream stream)
	{
		if (this.xml is not null)
		{
			// Output has no XML declaration, is UTF-8 and is indented.
			using var xmlWriter = XmlWriter.Create(stream,
				new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = UTF8Encoding.Instance.encoding, Indent = true });

			this.xml.Save(xmlWriter);
			this.isChanged = false;
		}
	}

	private protected override void InvalidateStreamData()
	{
		if (this.xml is not null)
		{
			// Unhooks the handler so a discarded document can no longer mark this object changed.
			this.xml.Changing -= this.OnXmlChaning;

			this.xml = null;
			this.isChanged = false;
		}

		// Reset even when nothing was parsed, so the next access retries parsing the new content.
		this.xmlError = null;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override PdfXmlMetadataStream? Metadata => null;

	// Value Property.
	//////////////////////////////////////////

	public string? Value
	{
		get
		{
			// Reads the stream as text with StreamReader defaults (UTF-8 with byte-order-mark
			// detection); a missing dictionary gives null rather than an empty string.
			var dictionary = this.Dictionary;
			if (dictionary is null) return null;

			using var stream = dictionary.ParentStream.Open(Objects.PdfStreamDataMode.Read);
			using var reader = new StreamReader(stream);

			return reader.ReadToEnd();
		}
		set
		{
			if (value is null)
			{
				this.Clear();
				return;
			}

			// Writing raw text replaces the stream content and drops the cached XML, so the next
			// access parses the new text; a null value removes the whole metadata dictionary instead.
			this.InvalidateStreamData();
			using var stream = this.GetProviderEditableDictionary().ParentStream.Open(Objects.PdfStreamDataMode.Write);
			using var writer = new StreamWriter(stream, UTF8Encoding.Instance.encoding);

			writer.Write(value);
		}
	}

	/// <summary>
	/// Writes already encoded bytes unchanged into the stream; null removes the metadata just as
	/// Clear does.
	/// </summary>
	internal void SetValue(byte[]? encodedValue)
	{
		if (encodedValue is null)
		{
			this.Clear();
			return;
		}

		using var stream = this.GetProviderEditableDictionary().ParentStream.Open(Objects.PdfStreamDataMode.Write);
		stream.Write(encodedValue, 0, encodedValue.Length);
	}

	// IsValid Property.
	//////////////////////////////////////////

	public bool IsValid
	{
		get
		{
			// Forces a parse attempt. With no dictionary SetXmlField clears any error, so empty
			// metadata counts as valid.
			this.SetXmlField();
			return this.xmlError is null;
		}
	}

	// Count Property.
	//////////////////////////////////////////

	public int Count
	{
		get
		{
			// Goes through Xml, so an unparsable stream throws its cached error here. Example: two
			// Descriptions with 3 and 2 children give 5.
			var descriptions = this.Descriptions;
			if (descriptions is null) return 0;

			return descriptions.Select(description => description.Elements().Count()).Sum();
		}
	}

	// Indexer.
	//////////////////////////////////////////

	public XElement? this[XName name]
	{
		get
		{
			var descriptions = this.Descriptions;
			if (descriptions is null) return null;

			// Returns the first match in document order across all Descriptions; a same-named
			// property in a later Description is not reached.
			return descriptions.Select(description => description.Element(name)).FirstOrDefault(element => element is not null);
		}
	}

	// Add Method.
	//////////////////////////////////////////

	public void Add(XElement property)
	{
		// Null is rejected before any document is created.
		if (property is null) throw new ArgumentNullException(nameof(property));

		// Get XML document and verify if document property should be created.
		var xml = this.Xml;
		// With no existing metadata, an editable dictionary is obtained and an empty packet is
		// built with the handler attached, so the property added below marks the stream changed.
		if (xml is null)
		{
			this.GetProviderEditableDictionary();

			this.xml = xml = CreateEmptyXml();
			this.xml.Changing += this.OnXmlChaning;
		}

		var propertyNamespace = property.Name.Namespace;
		var propertyNamespaceStr = property.Name.Namespace.ToString();

		var description = default(XElement);
		// Picks the first Description that itself declares the property's namespace as an xmlns
		// attribute; a declaration inherited from an ancestor does not match, and a new
		// Description is made instead.
		foreach (var rdfDescription in this.Descriptions!)
		{
			if (rdfDescription.Attributes().Any(attribute => attribute.IsNamespaceDeclaration && attribute.Value == propertyNamespaceStr))
			{
				description = rdfDescription;
				break;
			}
		}

		if (description is null)
		{
			// The prefix comes from the property's own in-scope declaration, then from
			// namespacePrefixes, then "custom". Example: a dc:title built without declarations
			// gets "dc"; an unlisted namespace gets "custom".
			var prefix = property.GetPrefixOfNamespace(propertyNamespace);

			if (string.IsNullOrEmpty(prefix))
				prefix = GetPrefixOfNamespace(propertyNamespace);

			description = new XElement(DescriptionName);
			description.Add(new XAttribute(aboutName, string.Empty));
			description.Add(new XAttribute(XNamespace.Xmlns + prefix, propertyNamespace));

			this.RDF!.Add(description);
		}

		// Adding fires Changing on the document, which sets isChanged.
		description.Add(property);
	}

	// Remove Method.
	//////////////////////////////////////////

	public bool Remove(XName name)
	{
		// Removes only the first match. The removal fires OnXmlChaning, which may also drop the
		// emptied Description or clear all metadata.
		var element = this[name];

		if (element is not null)
		{
			element.Remove();
			return true;
		}
		else
		{
			return false;
		}
	}

	// Clear Method.
	//////////////////////////////////////////

	public void Clear()
	{
		// Invalidating first unhooks the handler and drops the cache before the provider's
		// dictionary is removed.
		this.InvalidateStreamData();
		this.RemoveProviderDictionary();
	}

	// GetEnumerator Method.
	//////////////////////////////////////////

	public PropertyEnumerator GetEnumerator() => new(this.Descriptions);

	// SetXmlField Method.
	//////////////////////////////////////////

	private void SetXmlField()
	{
		var dictionary = this.Dictionary;
		if (dictionary is null)
		{
			this.InvalidateStreamData();
			return;
		}

		// Parses at most once per invalidation: a cached document or a cached error both skip this
		// block.
		if (this.xmlError is null && this.xml is null)
		{
			try
			{
				// Reads the decoded data into memory; IgnoreWhitespace drops whitespace-only text,
				// so the elements are not separated by whitespace nodes.
				using var stream = dictionary.ParentStream.OpenReadInternal(Objects.PdfStreamDataState.Decoded, Objects.PdfStreamDataOptions.ReadToMemory);
				using var xmlReader = XmlReader.Create(stream, new() { IgnoreWhitespace = true });

				var xml = XDocument.Load(xmlReader);
				// A well-formed document whose root is neither x:xmpmeta nor rdf:RDF is rejected
				// as if it had failed to parse.
				if (xml.Root!.Name != xmpmetaName && xml.Root.Name != RDFName)
					throw new XmlException();
				this.xml = xml;
				this.xml.Changing += this.OnXmlChaning;
			}
			catch (Exception e)
			{
				// Any exception is cached, including failures to read or decode the stream, and is
				// rethrown later by Xml.
				this.xmlError = e;
			}
		}
	}

	// XML related fields and methods.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XDocument? Xml
	{
		// Returns null when there is no dictionary, and throws the cached error when the content
		// could not be parsed.
		get
		{
			SetXmlField();

			if (this.xmlError is not null)
				throw this.xmlError;

			return this.xml;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XElement? RDF
	{
		get
		{
			var xml = this.Xml;
			if (xml is null) return null;

			var rdf = xml.Element(RDFName);
			// Accepts rdf:RDF as the root or as a child of x:xmpmeta; any other root fails to load.
			return rdf ?? xml.Element(xmpmetaName)!.Element(RDFName);
		}
	}

	/// <summary>
	/// Lazy sequence that is re-evaluated on each enumeration, so it reflects the current document.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IEnumerable<XElement>? Descriptions => this.RDF?.Elements(DescriptionName);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XNamespace xNamespace = "adobe:ns:meta/";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XNamespace rdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XNamespace pdfNamespace = "http://ns.adobe.com/pdf/1.3/";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XNamespace xapNamespace = "http://ns.adobe.com/xap/1.0/";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XNamespace dcNamespace = "http://purl.org/dc/elements/1.1/";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XNamespace xapMMNamespace = "http://ns.adobe.com/xap/1.0/mm/";

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName xmpmetaName = xNamespace + "xmpmeta";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName RDFName = rdfNamespace + "RDF";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName DescriptionName = rdfNamespace + "Description";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName aboutName = rdfNamespace + "about";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName AltName = rdfNamespace + "Alt";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName liName = rdfNamespace + "li";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName langName = XNamespace.Xml + "lang";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName resourceName = rdfNamespace + "resource";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName ProducerName = pdfNamespace + "Producer";
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XName titleName = dcNamespace + "title";

	/// <summary>
	/// Default prefixes used only when Add has to create a Description for a namespace the property
	/// does not declare itself.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<XNamespace, string> namespacePrefixes = new()
	{
		{ xNamespace, "x" }, { rdfNamespace, "rdf" }, { pdfNamespace, "pdf" }, { xapNamespace, "xmp" }, { dcNamespace, "dc" }, { xapMMNamespace, "xmpMM" }
	};

	/// <summary>
	/// Every change marks the stream dirty, whether it comes from this class or from a caller
	/// editing a returned XElement.
	/// </summary>
	private void OnXmlChaning(object? sender, XObjectChangeEventArgs e)
	{
		this.isChanged = true;

		// Changing fires before the removal, so a parent with exactly one child means the
		// Description is about to become empty. Example: removing the only child of one
		// Description while another holds 2 properties gives Count 3, so only the emptied
		// Description is removed; if Count is 1, the whole metadata is cleared instead.
		if (e.ObjectChange == XObjectChange.Remove && sender is XElement element &&
			element.Parent!.Name == DescriptionName && element.Parent!.Elements().Count() == 1)
		{
			if (this.Count == 1)
				this.Clear();

			else
				element.Parent!.Remove();
		}
	}

	/// <summary>
	/// Builds a packet with the two xpacket processing instructions, x:xmpmeta carrying the xmptk
	/// attribute, and an empty rdf:RDF, so the first Add always creates a Description.
	/// </summary>
	private static XDocument CreateEmptyXml(string xmptk = "3.1-701") =>
		new(new XProcessingInstruction("xpacket", "begin=\"ď»ż\" id=\"W5M0MpCehiHzreSzNTczkc9d\""),
			new XElement(xmpmetaName,
				new XAttribute(XNamespace.Xmlns + "x", xNamespace), new XAttribute(xNamespace + "xmptk", xmptk),
				new XElement(RDFName, new XAttribute(XNamespace.Xmlns + "rdf", rdfNamespace))),
			new XProcessingInstruction("xpacket", "end=\"w\""));

	/// <summary>
	/// Every unlisted namespace maps to the same "custom" prefix.
	/// </summary>
	private static string GetPrefixOfNamespace(XNamespace @namespace) => namespacePrefixes.TryGetValue(@namespace, out var prefix) ? prefix : "custom";

	// IEnumerable implementation.
	//////////////////////////////////////////

	IEnumerator<XElement> IEnumerable<XElement>.GetEnumerator() => this.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

	/// <summary>
	/// Flattens the children of every Description into one sequence of properties.
	/// </summary>
	public struct PropertyEnumerator : IEnumerator<XElement>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IEnumerable<XElement>? descriptions;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerator<XElement>? descriptionEnumerator;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerator<XElement>? currentDescriptionElementEnumerator;

		internal PropertyEnumerator(IEnumerable<XElement>? descriptions)
		{
			this.descriptions = descriptions;

			// With no descriptions, the outer enumerator stays null, so MoveNext returns false at
			// once.
			this.descriptionEnumerator = this.descriptions?.GetEnumerator();
			this.currentDescriptionElementEnumerator = null;
		}

		// Current & MoveNext.
		//////////////////////////////////////////

		public XElement Current => this.currentDescriptionElementEnumerator!.Current;

		/// <summary>
		/// Advances the current Description's children and, when they are exhausted, moves on to
		/// the next Description, so Descriptions without children are skipped. Once the outer
		/// sequence ends it is set to null, so any later call returns false.
		/// </summary>
		public bool MoveNext()
		{
			if (this.descriptionEnumerator is null) return false;

			while (true)
			{
				if (this.currentDescriptionElementEnumerator is null)
				{
					if (this.descriptionEnumerator.MoveNext())
						this.currentDescriptionElementEnumerator = this.descriptionEnumerator.Current.Elements().GetEnumerator();

					else
					{
						this.descriptionEnumerator = null;
						return false;
					}
				}

				if (this.currentDescriptionElementEnumerator.MoveNext()) return true;

				this.currentDescriptionElementEnumerator = null;
			}
		}

		public void Dispose()
		{
		}

		// Explicit IEnumerator implementation.
		//////////////////////////////////////////

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current => this.Current;

		void IEnumerator.Reset() => this.descriptionEnumerator = this.descriptions?.GetEnumerator();
	}
}
