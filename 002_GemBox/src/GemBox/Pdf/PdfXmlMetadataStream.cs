/*
 * Wraps a PDF stream dictionary whose decoded content is XML metadata, and exposes the child
 * elements of every DescriptionName element as one flat collection of properties. EnsureLoaded
 * parses the stream lazily into document and caches either the parsed document or the exception it
 * raised. GetDocument rethrows that exception, so most members throw on unparsable data, while
 * IsValid only reports it. Edits go through the live XDocument: OnDocumentChanging sets isDirty
 * and drops the cached conformance level, and Load2 serializes the document back into a stream and
 * clears isDirty. Setting Value or calling Clear runs Reset, so the next access parses the stream
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents a stream with the PDF metadata object as its value.
	/// </summary>
	public sealed class PdfXmlMetadataStream : PdfObject, IEnumerable<XElement>
	{
		/// <summary>
		/// Backing container of this object; Container, Source and GetDictionary all read through
		/// it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly CollectionStorage storage;

		/// <summary>
		/// Null until the stream is parsed or Add builds a new skeleton; while set,
		/// OnDocumentChanging is subscribed to its Changing event.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XDocument document;

		/// <summary>
		/// Sticky parse failure: once set, EnsureLoaded skips parsing and GetDocument rethrows it
		/// until Reset clears it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Exception loadException;

		/// <summary>
		/// Set by every document change and returned by CanAssignOwner; cleared after Load2 saves
		/// the document or Reset drops it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isDirty;

		/// <summary>
		/// Cached result for GetConformance and SetConformance; reset to default on any document
		/// change and in Reset.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		CachedValue<PdfALevel> conformanceLevel;

		/// <summary>
		/// The owner is assigned from the storage's dictionary as soon as the object is
		/// constructed.
		/// </summary>
		internal PdfXmlMetadataStream(CollectionStorage storage)
		{
			this.storage = storage;
			this.AssignOwner(this.storage.GetDictionary());
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XNamespace MetaNamespace = (XNamespace)ResourceStrings.ResolveString(1898105228);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XNamespace RdfNamespace = (XNamespace)ResourceStrings.ResolveString(1898105273);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XNamespace AdditionalNamespace1 = (XNamespace)ResourceStrings.ResolveString(1898105291);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XNamespace AdditionalNamespace2 = (XNamespace)ResourceStrings.ResolveString(1898293576);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XNamespace AdditionalNamespace3 = (XNamespace)ResourceStrings.ResolveString(1898154037);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XNamespace AdditionalNamespace4 = (XNamespace)ResourceStrings.ResolveString(1898105318);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XNamespace PdfAIdNamespace = (XNamespace)ResourceStrings.ResolveString(1898106428);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XName XmpMetaName = MetaNamespace + ResourceStrings.ResolveString(1898106458);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XName RdfName = RdfNamespace + ResourceStrings.ResolveString(1898106440);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XName DescriptionName = RdfNamespace + ResourceStrings.ResolveString(1898306317);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XName AboutName = RdfNamespace + ResourceStrings.ResolveString(1898106434);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XName PartName = PdfAIdNamespace + ResourceStrings.ResolveString(1898106486);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly XName ConformanceName = PdfAIdNamespace + ResourceStrings.ResolveString(1898106473);

		/// <summary>
		/// Prefixes used by GetDefaultPrefix when a property added through Add carries no prefix of
		/// its own for its namespace.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly Dictionary<XNamespace, string> PreferredPrefixes = new()
		{
			{ MetaNamespace, ResourceStrings.ResolveString(1898420862) },
			{ RdfNamespace, ResourceStrings.ResolveString(1898106523) },
			{ AdditionalNamespace1, ResourceStrings.ResolveString(1898106509) },
			{ AdditionalNamespace2, ResourceStrings.ResolveString(1898106503) },
			{ AdditionalNamespace3, ResourceStrings.ResolveString(1898106553) },
			{ AdditionalNamespace4, ResourceStrings.ResolveString(1898106546) },
			{ PdfAIdNamespace, ResourceStrings.ResolveString(1898106534) },
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override CollectionStorage Container
		{
			get { return storage; }
		}

		internal override PdfBasicCollection Source
		{
			get { return storage.GetDictionary(); }
		}

		[SpecialName]
		internal override PdfDictionary GetDictionary()
		{
			return storage.GetDictionary();
		}

		internal override void Initialize()
		{
			__n28bd4dca05f872c2869eefa6(PdfObjectType.Metadata);
			SetFlags(PdfObjectType.XML);
		}

		[SpecialName]
		internal override PdfObjectType GetState2()
		{
			// With no stream dictionary there is nothing to flag, so None is returned.
			if (GetDictionary() is null)
				return PdfObjectType.None;

			return this.GetFlagValue(true, PdfObjectType.Metadata);
		}

		[SpecialName]
		internal override void __n28bd4dca05f872c2869eefa6(PdfObjectType type)
		{
			this.SetFlagValue(PdfObjectType.Metadata, true, PdfObjectType.Metadata);
		}

		[SpecialName]
		internal override PdfObjectType GetFlags()
		{
			if (GetDictionary() is null)
				return PdfObjectType.None;

			return this.GetOptionalFlagValue(true, false, PdfObjectType.XML);
		}

		[SpecialName]
		internal override void SetFlags(PdfObjectType type)
		{
			this.SetOptionalFlagValue(PdfObjectType.XML, true, false, PdfObjectType.XML);
		}

		[SpecialName]
		private protected override bool CanAssignOwner()
		{
			// Owner assignment is allowed only while the parsed document has unsaved changes.
			return isDirty;
		}

		/// <summary>
		/// Writes the parsed document into stream, without an XML declaration and indented; with no
		/// parsed document nothing is written, so untouched stream bytes are left as they are.
		/// </summary>
		private protected override void Load2(Stream stream)
		{
			if (document is not null)
			{
				using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings()
				{
					OmitXmlDeclaration = true,
					Encoding = Encodings.ixm.bdvf,
					Indent = true,
				}))
				{
					document.Save(writer);
					isDirty = false;
				}
			}
		}

		private protected override void Reset()
		{
			if (document is not null)
			{
				// Unsubscribe before dropping the reference, so edits to the old document no
				// longer set flags on this object.
				document.Changing -= OnDocumentChanging;
				document = null;
				isDirty = false;
			}

			loadException = null;
			conformanceLevel = default;
		}

		/// <summary>
		/// Gets the metadata stream of the current metadata stream.
		/// Always returns <see langword="null" />.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfXmlMetadataStream Metadata
		{
			get { return null; }
		}

		/// <summary>
		/// Gets or sets the metadata stream's value as a string.
		/// Returns <see langword="null" /> if there's no stream.
		/// Setting it to <see langword="null" /> removes the stream.
		/// </summary>
		public string Value
		{
			get
			{
				PdfDictionary dictionary = GetDictionary();
				if (dictionary == null)
					return null;

				// Returns the decoded text without parsing it, so this works even when IsValid is
				// false.
				using (Stream stream = dictionary.AsStream().Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
				using (StreamReader reader = new StreamReader(stream))
					return reader.ReadToEnd();
			}
			set
			{
				if (value == null)
				{
					Clear();
					return;
				}

				// Writing text resets the parsed document, so the next access parses the new text.
				Reset();
				// Writes decoded text into the dictionary from CreateOwnedDictionary, using the
				// same encoding that Load2 uses for saving.
				using (Stream stream = this.CreateOwnedDictionary().AsStream().Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
				using (StreamWriter writer = new StreamWriter(stream, Encodings.ixm.bdvf))
					writer.Write(value);
			}
		}

		internal void SetRawBytes(byte[] bytes)
		{
			// Null removes the stream, as with Value. No Reset is run here, so any cached document
			// or load exception stays until Reset or Clear.
			if (bytes is null)
			{
				Clear();
				return;
			}

			using (Stream stream = this.CreateOwnedDictionary().AsStream().Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
				stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Gets a value indicating whether the metadata is valid XMP metadata and doesn't throw an exception when accessed.
		/// Returns <see langword="true" /> if there's no metadata.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// EnsureLoaded captures any parse exception, so this getter does not throw it;
				// with no dictionary, Reset leaves loadException null and the result is true.
				EnsureLoaded();
				return loadException == null;
			}
		}

		/// <summary>
		/// Gets the number of properties of the metadata stream.
		/// </summary>
		public int Count
		{
			get {
				// Sums the direct children of every description. Example: descriptions with 3 and
				// 2 children give 5. Invalid metadata throws through GetDocument.
				IEnumerable<XElement> descriptions = GetDescriptions();
				if (descriptions == null) return 0;
				return descriptions.Sum((XElement description) => description.Elements().Count());
			}
		}

		/// <summary>
		/// Gets the property with the specified name.
		/// Returns <see langword="null" /> if no such property exists.
		/// </summary>
		public XElement this[XName name]
		{
			get {
				// The first match in document order wins, so a property of the same name in a
				// later description is hidden.
				IEnumerable<XElement> descriptions = GetDescriptions();
				if (descriptions == null) return null;
				return descriptions.Select((XElement description) => description.Element(name)).FirstOrDefault((XElement element) => element != null);
			}
		}

		/// <summary>
		/// Adds the specified metadata property or adds its values
		/// if a property with the same name already exists.
		/// </summary>
		public void Add(XElement property)
		{
			Guard.ThrowIfNull(property, ResourceStrings.ResolveString(1898106587));

			// A null document means no stream dictionary exists, so a dictionary is created and a
			// fresh skeleton built; subscribing here makes later edits set isDirty.
			if (GetDocument() is null)
			{
				this.CreateOwnedDictionary();
				document = CreateDocument(ResourceStrings.ResolveString(1898106570));
				document.Changing += OnDocumentChanging;
			}

			var propertyNamespace = property.Name.Namespace;
			var namespaceText = property.Name.Namespace.ToString();

			// Try to find RDF description with the same namespace.
			XElement target = null;
			// A description is reused when one of its xmlns declarations has the property's
			// namespace URI, whatever prefix that declaration uses. Example: a property in
			// namespace U goes into the first description declaring xmlns:x="U".
			foreach (var description in GetDescriptions())
			{
				if (description.Attributes().Any(attribute => attribute.IsNamespaceDeclaration && attribute.Value == namespaceText))
				{
					target = description;
					break;
				}
			}

			// If not found, create one.
			if (target == null)
			{
				// Takes the property's own prefix for its namespace, then the PreferredPrefixes
				// entry, then the single fallback string. Each new description declares the prefix
				// locally, so sibling descriptions may reuse the same prefix.
				var prefix = property.GetPrefixOfNamespace(propertyNamespace);
				if (string.IsNullOrEmpty(prefix))
					prefix = GetDefaultPrefix(propertyNamespace);

				target = new XElement(DescriptionName);
				target.Add(new XAttribute(AboutName, string.Empty));
				target.Add(new XAttribute(XNamespace.Xmlns + prefix, propertyNamespace));
				GetRdfElement().Add(target);
			}

			// Add property.
			target.Add(property);
		}

		/// <summary>
		/// Removes the metadata property with the specified name if it exists.
		/// Returns <see langword="true" /> if the metadata property was removed.
		/// </summary>
		public bool Remove(XName name)
		{
			// Removes only the first match. The removal runs OnDocumentChanging, which can also
			// remove the emptied description or clear the whole stream.
			var property = this[name];
			if (property != null)
			{
				property.Remove();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes all metadata's properties.
		/// </summary>
		public void Clear()
		{
			// Reset first, so the cached document and error do not outlive the content that
			// ClearContent removes.
			Reset();
			this.ClearContent();
		}

		/// <summary>
		/// Returns an enumerator that iterates through all the metadata's properties.
		/// </summary>
		public PropertyEnumerator GetEnumerator()
		{
			// A null description sequence, meaning no stream, gives an enumerator whose first
			// MoveNext returns false; invalid metadata throws here through GetDocument.
			return new PropertyEnumerator(GetDescriptions());
		}

		void EnsureLoaded()
		{
			PdfDictionary dictionary = GetDictionary();
			// With no dictionary there is nothing to parse, and Reset drops any state left from an
			// earlier stream.
			if (dictionary == null)
			{
				Reset();
				return;
			}

			// Parses at most once; a stored failure is not retried until Reset clears it.
			if (loadException == null && document == null)
			{
				try
				{
					using (Stream stream = dictionary.AsStream().bovg(PdfStreamDataState.Decoded, PdfStreamDataOptions.ReadToMemory))
					using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings()
					{
						IgnoreWhitespace = true,
					}))
					{
						// Whitespace-only text is dropped when reading, so the indented output of
						// Load2 parses back to the same element tree.
						XDocument loaded = XDocument.Load(reader);
						// The root must be XmpMetaName or RdfName; any other root becomes an
						// XmlException stored as loadException.
						if (loaded.Root.Name != XmpMetaName && loaded.Root.Name != RdfName)
							throw new XmlException();
						document = loaded;
						document.Changing += OnDocumentChanging;
					}
				}
				catch (Exception exception)
				{
					// Any exception is captured here, including stream and decoding failures, not
					// only XML errors.
					loadException = exception;
				}
			}
		}

		XDocument GetDocument()
		{
			EnsureLoaded();
			if (loadException != null)
				throw loadException;
			return document;
		}

		/// <summary>
		/// With an RdfName root the root itself is returned, otherwise the RdfName child of the
		/// XmpMetaName root; null only when there is no document.
		/// </summary>
		XElement GetRdfElement()
		{
			XDocument current = GetDocument();
			if (current == null)
				return null;

			// If <rdf:Description /> exists directly in root.
			// If not, then in <rdf:RDF />.
			return current.Element(RdfName) ?? current.Element(XmpMetaName).Element(RdfName);
		}

		IEnumerable<XElement> GetDescriptions()
		{
			// The null-conditional makes a missing document yield null rather than an empty
			// sequence, so callers must check for null.
			return GetRdfElement()?.Elements(DescriptionName);
		}

		internal PdfALevel GetConformance()
		{
			// Reads the PartName and ConformanceName values through the indexer. If either is
			// missing or ConformanceMapper.idx rejects the pair, None is cached; otherwise the
			// mapped level is cached.
			if (!conformanceLevel.ixw())
			{
				var part = this[PartName]?.Value;
				var conformance = this[ConformanceName]?.Value;
				PdfALevel level;
				if (part != null && conformance != null && ConformanceMapper.idx(part, conformance, out level))
					conformanceLevel = level;
				else
					conformanceLevel = PdfALevel.None;
			}

			return conformanceLevel.ixx();
		}

		internal void SetConformance(PdfALevel level)
		{
			// Returns early when the cached level already equals the requested one, so no document
			// edits are made.
			if (conformanceLevel.ixw() && conformanceLevel.ixx() == level)
				return;

			var partElement = this[PartName];
			var conformanceElement = this[ConformanceName];

			if (ConformanceMapper.idw(level, out var part, out var conformance))
			{
				if (partElement != null)
				{
					// Assigns only when the text differs, because each assignment raises Changing,
					// setting isDirty and dropping the cached level.
					if (partElement.Value != part)
						partElement.Value = part;
				}
				else
				{
					Add(new XElement(PartName, part));
				}

				if (conformanceElement != null)
				{
					if (conformanceElement.Value != conformance)
						conformanceElement.Value = conformance;
				}
				else
				{
					Add(new XElement(ConformanceName, conformance));
				}
			}
			else
			{
				// A level that ConformanceMapper.idw cannot map removes both properties, if
				// present.
				if (partElement != null)
					Remove(PartName);
				if (conformanceElement != null)
					Remove(ConformanceName);
			}

			// Stored after the edits, because each edit's OnDocumentChanging resets the cache to
			// default.
			conformanceLevel = level;
		}

		/// <summary>
		/// Changing fires before the change is applied. When the only child of a description is
		/// about to be removed, the whole stream is cleared if that child is the last property
		/// overall; otherwise the emptied description is removed. Example: descriptions with 1 and
		/// 2 children: Count is 3, so only the first description goes. That description's own
		/// removal fires this handler again, but its parent is not a description, so it does not
		/// recurse.
		/// </summary>
		void OnDocumentChanging(object sender, XObjectChangeEventArgs e)
		{
			isDirty = true;

			if (e.ObjectChange == XObjectChange.Remove && sender is XElement element && element.Parent.Name == DescriptionName && element.Parent.Elements().Count() == 1)
			{
				if (this.Count == 1)
					this.Clear();
				else
					element.Parent.Remove();
			}

			conformanceLevel = default;
		}

		/// <summary>
		/// Builds an opening processing instruction, an XmpMetaName root with a MetaNamespace
		/// declaration and an attribute set to rootAttributeValue, an empty RdfName child, and a
		/// closing processing instruction.
		/// </summary>
		static XDocument CreateDocument(string rootAttributeValue)
		{
			return new XDocument(
				new XProcessingInstruction(ResourceStrings.ResolveString(1898106616), ResourceStrings.ResolveString(1898106606)),
				new XElement(XmpMetaName,
					new XAttribute(XNamespace.Xmlns + ResourceStrings.ResolveString(1898420862), MetaNamespace),
					new XAttribute(MetaNamespace + ResourceStrings.ResolveString(1898106711), rootAttributeValue),
					new XElement(RdfName,
						new XAttribute(XNamespace.Xmlns + ResourceStrings.ResolveString(1898106523), RdfNamespace)
					)
				),
				new XProcessingInstruction(ResourceStrings.ResolveString(1898106616), ResourceStrings.ResolveString(1898106699))
			);
		}

		static string GetDefaultPrefix(XNamespace ns)
		{
			if (PreferredPrefixes.TryGetValue(ns, out string prefix))
				return prefix;
			return ResourceStrings.ResolveString(1898106745);
		}

		#region IEnumerable implementation

		/// <summary>
		/// Both explicit implementations box the struct enumerator.
		/// </summary>
		IEnumerator<XElement> IEnumerable<XElement>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		/// <summary>
		/// The enumerator that
		/// is returned from <see cref="GetEnumerator"/>
		/// and iterates over metadata <see cref="XElement"/>'s.
		/// </summary>
		public struct PropertyEnumerator : IEnumerator<XElement>, IDisposable
		{
			/// <summary>
			/// Kept so that IEnumerator.Reset can restart. As a mutable struct, each copy of the
			/// enumerator advances on its own.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			readonly IEnumerable<XElement> descriptions;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			IEnumerator<XElement> descriptionEnumerator;

			/// <summary>
			/// Null between descriptions; MoveNext fills it with the children of the next
			/// description.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			IEnumerator<XElement> propertyEnumerator;

			internal PropertyEnumerator(IEnumerable<XElement> descriptions)
			{
				this.descriptions = descriptions;
				descriptionEnumerator = this.descriptions?.GetEnumerator();
				propertyEnumerator = null;
			}

			/// <summary>
			/// Gets the current metadata <see cref="XElement"/> in the collection.
			/// </summary>
			public XElement Current
			{
				// Valid only after MoveNext has returned true; before that, and after the end,
				// propertyEnumerator is null.
				get { return propertyEnumerator.Current; }
			}

			/// <summary>
			/// Advances the enumerator to the next metadata <see cref="XElement"/> of the collection.
			/// </summary>
			public bool MoveNext()
			{
				// Flattens two levels. Example: descriptions with children [a, b], [] and [c]
				// yield a, b, c, because the loop skips the empty description. At the end
				// descriptionEnumerator is set to null, so later calls keep returning false.
				if (descriptionEnumerator == null)
					return false;

				while (true)
				{
					if (propertyEnumerator == null)
					{
						if (descriptionEnumerator.MoveNext())
							propertyEnumerator = descriptionEnumerator.Current.Elements().GetEnumerator();
						else
						{
							descriptionEnumerator = null;
							return false;
						}
					}

					if (propertyEnumerator.MoveNext())
						return true;
					propertyEnumerator = null;
				}
			}

			/// <summary>
			/// Nothing is released; the inner enumerators are simply dropped.
			/// </summary>
			public void Dispose()
			{
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
			{
				get { return Current; }
			}

			void IEnumerator.Reset()
			{
				// Recreates only the description enumerator from the stored sequence; a null
				// sequence stays null.
				descriptionEnumerator = descriptions?.GetEnumerator();
			}
		}
	}
}
