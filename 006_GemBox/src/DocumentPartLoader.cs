/*
 * Holds the shared state of one DOCX package load and turns relationship targets into package
 * parts, external file paths or cached objects. Readers pass a relationship id together with the
 * relationship list of the current part. The id is matched by base name, ResolvePartName turns the
 * match into a part name, and the result is cached under that name so each part is read only once.
 * Each successful read records the part name as true in the referenced-parts map, and
 * ResetReferenceFlags can set entries back to false. Charts are built from the chart part, its
 * related workbook and its extra parts through the host bridge, and Dispose releases the cached
 * part streams.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Document;

/// <summary>
/// Represents a context of the package load.
/// <para>This class is not thread-safe.</para>
/// </summary>
internal sealed partial class DocumentPartLoader : IDisposable
{
	#region Constructors

	/// <summary>Initializes a new instance of the <see cref="DocumentPartLoader"/> class.</summary>
	public DocumentPartLoader(DocumentModel document, DocumentReaderBase2 package, string documentPath, DocxLoadOptions options)
	{
		this.document = document;
		// The dictionaries are created here, so their getters never return null. External links,
		// the resource store, the notes maps and ImageIndexMap stay null until a caller sets them.
		this.SetPackage(package);
		this.SetDocumentPath(documentPath);
		this.SetLoadOptions(options);
		// The option is copied once at construction. A later call to SetPreserveUnsupported
		// overrides it for the rest of the load.
		this.SetPreserveUnsupported(options.PreserveUnsupportedFeatures);
		this.SetReferencedParts(new Dictionary<string, bool>());
		this.SetResultCache(new Dictionary<string, object>());
		this.SetRelationships(new Dictionary<string, StyleDefinition>());
		this.SetIndexedStrings(new Dictionary<int, string>());
	}

	#endregion

	#region Properties

	/// <summary>Gets the package.</summary>
	public DocumentReaderBase2 GetPackage()
	{
		return this.package;
	}

	private void SetPackage(DocumentReaderBase2 value)
	{
		this.package = value;
	}

	/// <summary>Gets the options.</summary>
	public DocxLoadOptions GetLoadOptions()
	{
		return this.options;
	}

	private void SetLoadOptions(DocxLoadOptions value)
	{
		this.options = value;
	}

	/// <summary>Gets the file path.</summary>
	public string GetDocumentPath()
	{
		return this.documentPath;
	}

	private void SetDocumentPath(string value)
	{
		this.documentPath = value;
	}

	/// <summary>Gets the document.</summary>
	public DocumentModel GetDocumentModel()
	{
		return this.document;
	}

	/// <summary>Gets the referenced package parts.</summary>
	public IDictionary<string, bool> GetReferencedParts()
	{
		return this.referencedParts;
	}

	private void SetReferencedParts(IDictionary<string, bool> value)
	{
		this.referencedParts = value;
	}

	public ListNumbering GetExternalLinks()
	{
		return this.externalLinks;
	}

	public void SetExternalLinks(ListNumbering value)
	{
		this.externalLinks = value;
	}

	public StyleRegistry GetResourceStore()
	{
		return this.resourceStore;
	}

	public void SetResourceStore(StyleRegistry value)
	{
		this.resourceStore = value;
	}

	/// <summary>Gets the cache of loaded part streams and links.</summary>
	public IDictionary<string, object> GetResultCache()
	{
		return this.resultCache;
	}

	private void SetResultCache(IDictionary<string, object> value)
	{
		this.resultCache = value;
	}

	public IDictionary<string, StyleDefinition> GetRelationships()
	{
		return this.relationships;
	}

	private void SetRelationships(IDictionary<string, StyleDefinition> value)
	{
		this.relationships = value;
	}

	public IDictionary<int, string> GetIndexedStrings()
	{
		return this.indexedStrings;
	}

	private void SetIndexedStrings(IDictionary<int, string> value)
	{
		this.indexedStrings = value;
	}

	public bool GetIsFlagged()
	{
		return this.isFlagged;
	}

	public void SetIsFlagged(bool value)
	{
		this.isFlagged = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public StyleSheetContext ImageIndexMap
	{
		get
		{
			return this.imageIndexMap;
		}
		set
		{
			this.imageIndexMap = value;
		}
	}

	/// <summary>Gets a value indicating whether unsupported features are preserved.</summary>
	public bool GetPreserveUnsupported()
	{
		return this.preserveUnsupported;
	}

	public void SetPreserveUnsupported(bool value)
	{
		this.preserveUnsupported = value;
	}

	public Dictionary<int, Note> GetNotesById()
	{
		return this.notesById;
	}

	public void SetNotesById(Dictionary<int, Note> value)
	{
		this.notesById = value;
	}

	public Dictionary<int, Note> GetNotesByIndex()
	{
		return this.notesByIndex;
	}

	public void SetNotesByIndex(Dictionary<int, Note> value)
	{
		this.notesByIndex = value;
	}

	public Dictionary<string, object> GetObjectCache()
	{
		return this.objectCache;
	}

	public void SetObjectCache(Dictionary<string, object> value)
	{
		this.objectCache = value;
	}

	/// <summary>Gets the package parts entry.</summary>
	public ResourceEntry GetPackageParts()
	{
		if (this.packageParts == null)
		{
			// The lookup runs only while the cached entry is null. If FindEntry finds nothing,
			// every later call searches the archive again.
			this.packageParts = this.GetPackage().GetArchive().FindEntry(new string[] { ResourceStrings.GetString(-1865393295), PackagePartNames.Main.GetPartName() });
		}

		return this.packageParts;
	}

	#endregion

	#region Instance Methods

	/// <summary>Marks the parts referenced by the given value as not referenced.</summary>
	/// <param name="value">The value.</param>
	/// <param name="relationships">The relationships.</param>
	public void ResetReferenceFlags(string value, IList<FontKey4> relationships)
	{
		// Each non-empty attribute value is treated as a relationship id. First requires a
		// relationship with that base name, so an id that is not in the list throws instead of
		// being skipped.
		foreach (var pair in HtmlStyleConverter.EnumerateAttributePairs(value))
		{
			if (!string.IsNullOrEmpty(pair.Value))
			{
				// Sets false instead of removing the key. A later TryReadPart or LoadContent sees
				// the key is already present and does not set it back to true.
				this.GetReferencedParts()[ResolvePartName(relationships.First(r => r.GetBaseName() == pair.Value))] = false;
			}
		}
	}

	/// <summary>Resolves the part name of the relationship.</summary>
	/// <param name="relationship">The relationship.</param>
	/// <returns>The part name.</returns>
	public static string ResolvePartName(FontKey4 relationship)
	{
		if (relationship != null)
		{
			// The null-conditional chain leaves isResolved null when there is no font file or no
			// original string. GetValueOrDefault then treats that as false and falls through to
			// the generic resolution.
			bool? isResolved = relationship.ResolveFontFile()?.GetOriginalString()?.StartsWith(ResourceStrings.GetString(-1865223420));
			if (isResolved.GetValueOrDefault())
			{
				return relationship.ResolveFontFile().GetOriginalString();
			}
		}

		// IsVertical is passed as the isExternal flag, so for those relationships the variant is
		// returned unchanged. Other variants are resolved against the fixed base path.
		return ResolvePartName(relationship.GetVariant(), relationship.IsVertical(), ResourceStrings.GetString(-1864990614));
	}

	/// <summary>Resolves the part name of the link.</summary>
	/// <param name="link">The link.</param>
	/// <param name="isExternal">if set to <c>true</c>, the link is external.</param>
	/// <param name="basePath">The base path.</param>
	/// <returns>The part name.</returns>
	public static string ResolvePartName(string link, bool isExternal, string basePath)
	{
		if (isExternal)
		{
			return link;
		}

		// A link that starts with '/' is already absolute inside the package and is returned as
		// is.
		if (StringExtensions.StartsWithChar(link, '/'))
		{
			return link;
		}

		if (link.StartsWith(ResourceStrings.GetString(-1865023249), StringComparison.Ordinal))
		{
			// Searching from Length - 2 skips a trailing slash, so the result is the parent
			// folder. Example: basePath "/word/media/" has length 12, the search starts at index
			// 10 and finds '/' at index 5, and the method keeps "/word/" and appends the link
			// minus its first three characters.
			int length = basePath.LastIndexOf('/', basePath.Length - 2) + 1;
			return basePath.Substring(0, length) + link.Substring(3);
		}

		// Any other link is treated as relative and is joined straight to basePath. basePath must
		// therefore end with '/'.
		return basePath + link;
	}

	private object GetResolvedObject(string relationshipId, IList<FontKey4> relationships)
	{
		// Passing true makes LoadContent also build the bridge object. Only that second tuple item
		// is returned.
		return this.LoadContent(relationshipId, relationships, true).Item2;
	}

	/// <summary>Gets the package part content.</summary>
	/// <param name="relationshipId">The relationship id.</param>
	/// <param name="relationships">The relationships.</param>
	public Content GetContent(string relationshipId, IList<FontKey4> relationships)
	{
		return this.LoadContent(relationshipId, relationships, false).Item1;
	}

	private (Content, object) LoadContent(string relationshipId, IList<FontKey4> relationships, bool createResult)
	{
		if (string.IsNullOrEmpty(relationshipId))
		{
			// An empty id gives a tuple whose items are both null.
			return default((Content, object));
		}

		var relationship = relationships.First(r => r.GetBaseName() == relationshipId);
		// A relationship that is both external and has this special target is never resolved or
		// cached.
		if (relationship.IsVertical() && string.Equals(relationship.GetVariant(), ResourceStrings.GetString(-1865023275), StringComparison.OrdinalIgnoreCase))
		{
			return default((Content, object));
		}

		var key = ResolvePartName(relationship);
		(Content, object) value;
		// The cache is keyed by the resolved part name, not by the relationship id. Different
		// parts that point at the same target therefore share one Content and one wrapped object.
		if (!this.contentCache.TryGetValue(key, out value))
		{
			var found = false;
			if (relationship.IsVertical())
			{
				// An empty or null document path is passed on as is. Otherwise the target is
				// resolved against the folder that contains the document.
				var truePath = ContentTypeMapper.GetAbsolutePath(key, string.IsNullOrEmpty(this.GetDocumentPath()) ? this.GetDocumentPath() : Path.GetDirectoryName(this.GetDocumentPath()));
				value = (new Content(relationship.GetVariant(), truePath), createResult ? HostBridge.GetInstance().GetBridge().Wrap(null, null, truePath) : null);
				found = true;
			}
			else
			{
				ResourceEntry entry;
				if (this.GetPackage().GetArchive().GetEntries().TryGetEntry(key, out entry))
				{
					byte[] fileData = entry.ReadAllBytes();
					// The stream is read-only, and its buffer stays publicly visible, so the bytes
					// can be handed on without copying.
					var fileStream = new MemoryStream(fileData, 0, fileData.Length, false, true);
					PictureFormat pictureFormat;
					// The content type comes from sniffing the picture format when that works, and
					// from the entry description otherwise. The same stream instance is given to
					// both the Content and the wrapped object.
					value = (new Content(ContentTypeMapper.TryGetPictureFormat(fileStream, out pictureFormat) ? ContentTypeMapper.ToContentType(pictureFormat) : entry.GetDescription(), (Stream)fileStream), createResult ? HostBridge.GetInstance().GetBridge().Wrap(fileStream, entry.GetDescription(), null) : null);
					found = true;
				}
			}

			if (found && !this.GetReferencedParts().ContainsKey(key))
			{
				this.GetReferencedParts().Add(key, true);
			}

			// A tuple is cached even when nothing was found, so a missing part is not looked up
			// again.
			this.contentCache.Add(key, value);
		}
		else if (createResult && value.Item2 == null && value.Item1 != null)
		{
			if (value.Item1.IsExternal)
			{
				value.Item2 = HostBridge.GetInstance().GetBridge().Wrap(null, null, value.Item1.Link);
			}
			else
			{
				value.Item2 = HostBridge.GetInstance().GetBridge().Wrap(value.Item1.GetStream(), value.Item1.ContentType, null);
			}

			this.contentCache[key] = value;
		}

		return value;
	}

	/// <summary>Gets the part stream or the link of an external part.</summary>
	/// <param name="relationshipId">The relationship id.</param>
	/// <param name="relationships">The relationships.</param>
	/// <param name="stream">The part stream.</param>
	/// <param name="url">The link of an external part.</param>
	public void LoadStreamPart(string relationshipId, IList<FontKey4> relationships, out MemoryStream stream, out string url)
	{
		stream = null;
		url = null;
		if (string.IsNullOrEmpty(relationshipId))
		{
			return;
		}

		var relationship = relationships.First(r => r.GetBaseName() == relationshipId);
		var key = ResolvePartName(relationship);
		object value;
		// The cached value is a MemoryStream for package parts, a string for external targets, or
		// null when neither was found. A stored null returns both outputs as null without
		// retrying, and a cached stream is returned with whatever position the last reader left.
		if (this.GetResultCache().TryGetValue(key, out value))
		{
			var memoryStream = value as MemoryStream;
			if (memoryStream != null)
			{
				stream = memoryStream;
				return;
			}

			var stringValue = value as string;
			if (stringValue != null)
			{
				url = stringValue;
			}

			return;
		}

		MemoryStream buffer = null;
		if (relationship.IsVertical())
		{
			var directory = string.IsNullOrEmpty(this.GetDocumentPath()) ? this.GetDocumentPath() : Path.GetDirectoryName(this.GetDocumentPath());
			url = ContentTypeMapper.GetAbsolutePath(key, directory);
		}
		else if (this.GetPackage().TryOpenPart(key, delegate(Stream partStream)
		{
			buffer = new MemoryStream();
			DocumentPartCopier.Copy(partStream, buffer);
		}))
		{
			// Rewinds the buffer after the copy so the caller reads from the first byte.
			buffer.Position = 0;
			stream = buffer;
			if (!this.GetReferencedParts().ContainsKey(key))
			{
				this.GetReferencedParts().Add(key, true);
			}
		}

		// Adds rather than sets. This relies on the earlier TryGetValue miss for the same key.
		this.GetResultCache().Add(key, (object)stream ?? url);
	}

	/// <summary>Loads the chart of the relationship.</summary>
	/// <param name="relationshipKey">The relationship id.</param>
	/// <param name="relationships">The relationships.</param>
	public Chart LoadChart(string relationshipKey, IList<FontKey4> relationships)
	{
		FontKey4 chartRelationship;
		// Returns null when no host bridge is available or when no relationship has the given id.
		if (HostBridge.IsMissing() || !CollectionHelper.TryFindFirst(relationships, r => r.GetBaseName() == relationshipKey, out chartRelationship))
		{
			return null;
		}

		var key = ResolvePartName(chartRelationship);
		object content = null;
		var excludedNames = new List<string>();
		var unknownParts = new PreservedChartParts();
		var relations = new List<FontKey4>();
		object chartData = null;
		object renderedData = null;
		object workbookData = null;

		// The chart part's own relationships are collected before parsing, because the resolver
		// passed to the parser looks up embedded names in this list.
		this.AppendRelatedParts(key, relations);
		// Starts as true when none of the relationships is of either workbook kind. The lambda
		// reads the variable at the time it is invoked, so the parser sees this starting value and
		// not the updates made in the loop below.
		var hasUnsupportedParts = !relations.Any(r =>
		{
			var type = r.GetFamilyName();
			return type == ResourceStrings.GetString(-1865023311) || type == ResourceStrings.GetString(-1865388105);
		});

		Action<Stream> readChartData = delegate(Stream chartStream)
		{
			var bridge = HostBridge.GetInstance().GetBridge();
			var colorMap = this.ImageIndexMap;
			// When ImageIndexMap is set, the parser gets a function that maps an index through its
			// entries. Example: index 2 becomes the result of GetIndex on entry 2.
			content = bridge.ParseStream(chartStream, this.GetPreserveUnsupported(), excludedNames, name => this.GetResolvedObject(name, relations), hasUnsupportedParts, colorMap != null ? new Func<int, int>(index => colorMap.GetEntries()[index].GetIndex()) : null, out renderedData, out workbookData);
		};

		// Uses the cached per-part stream instead of the package stream. This path does not mark
		// the chart part as referenced, which is done further down.
		if (!this.ReadPart(key, readChartData, false) || content == null)
		{
			return null;
		}

		foreach (var relationship in relations)
		{
			var type = relationship.GetFamilyName();
			if (type == ResourceStrings.GetString(-1865023311))
			{
				// Only an embedded workbook with the expected extension that is actually read
				// fills chartData and skips the flag. Any other embedded kind marks the chart as
				// having unsupported parts.
				if (Path.GetExtension(relationship.GetVariant()).Equals(ResourceStrings.GetString(-1865021515), StringComparison.OrdinalIgnoreCase))
				{
					var workbookUri = ResolvePartName(relationship);
					if (this.TryReadPart(workbookUri, delegate(Stream workbookStream)
					{
						var bridge = HostBridge.GetInstance().GetBridge();
						var seriesMap = this.ImageIndexMap;
						chartData = bridge.Read(workbookStream, seriesMap != null ? new Func<int, int>(index => seriesMap.GetEntries()[index].GetIndex()) : null);
					}))
					{
						continue;
					}
				}

				hasUnsupportedParts = true;
			}
			else if (type == ResourceStrings.GetString(-1865388105))
			{
				var linked = relationship.GetVariant();
				if (linked.StartsWith(ResourceStrings.GetString(-1865391950), StringComparison.Ordinal))
				{
					// Removes the first eight characters, the prefix matched above, so the rest
					// can be used as a local file path.
					linked = linked.Substring(8);
				}

				// A linked workbook whose extension differs or whose file is missing cannot be
				// read, so the chart is marked as having unsupported parts.
				if (!Path.GetExtension(relationship.GetVariant()).Equals(ResourceStrings.GetString(-1865021515), StringComparison.OrdinalIgnoreCase) || !File.Exists(linked))
				{
					hasUnsupportedParts = true;
					continue;
				}

				using (var fileStream = new FileStream(linked, FileMode.Open, FileAccess.Read))
				{
					var bridge = HostBridge.GetInstance().GetBridge();
					var palette = this.ImageIndexMap;
					chartData = bridge.Read(fileStream, palette != null ? new Func<int, int>(index => palette.GetEntries()[index].GetIndex()) : null);
				}
			}
			else if (type == ResourceStrings.GetString(-1865023270))
			{
				this.TryReadPart(ResolvePartName(relationship), delegate(Stream partStream)
				{
					unknownParts.SetPrimaryPart(StreamExtensions3.ToByteArray(partStream));
				});
			}
			else if (type == ResourceStrings.GetString(-1865021694))
			{
				this.TryReadPart(ResolvePartName(relationship), delegate(Stream partStream)
				{
					unknownParts.SetSecondaryPart(StreamExtensions3.ToByteArray(partStream));
				});
			}
			else if (type == ResourceStrings.GetString(-1865388444))
			{
				var partName = ResolvePartName(relationship);
				bool isReferenced = false;
				// A part that is already marked as referenced by another reader is skipped. A part
				// that is unmarked or reset to false is kept as unknown.
				if (partName != null && this.GetReferencedParts().TryGetValue(partName, out isReferenced) && isReferenced)
				{
					continue;
				}

				unknownParts.AddUnknownPart(relationship);
			}
			else
			{
				unknownParts.AddUnknownPart(relationship);
			}
		}

		// When unsupported parts were found and the parser produced no rendered data, the rendered
		// data is built from the parsed content and the workbook data instead.
		if (hasUnsupportedParts && renderedData == null)
		{
			var bridge = HostBridge.GetInstance().GetBridge();
			var markerMap = this.ImageIndexMap;
			renderedData = bridge.Combine(workbookData, content, false, markerMap != null ? new Func<int, int>(index => markerMap.GetEntries()[index].GetIndex()) : null);
		}

		if (!this.GetReferencedParts().ContainsKey(key))
		{
			this.GetReferencedParts().Add(key, true);
		}
		// Rendered data takes precedence. The workbook read from an embedded or linked file is
		// used only when no rendered data exists.
		HostBridge.GetInstance().GetBridge().Assign(content, renderedData ?? chartData);

		var result = new Chart(this.GetDocumentModel(), content);
		if (this.GetPreserveUnsupported())
		{
			// Preserved parts are collected in every case, but they are attached to the chart only
			// when unsupported features are preserved.
			result.PreservedParts = unknownParts;
		}

		return result;
	}

	/// <summary>Appends the relationships of the specified part.</summary>
	/// <param name="partName">The part name.</param>
	/// <param name="relationships">The relationships.</param>
	public void AppendRelatedParts(string partName, IList<FontKey4> relationships)
	{
		ResourceEntry entry;
		// A missing part or a part without relationships leaves the list unchanged.
		if (this.GetPackage().GetArchive().GetEntries().TryGetEntry(partName, out entry) && entry.HasRelationships())
		{
			CollectionHelper.AddRange(relationships, entry.GetRelationships());
		}
	}

	/// <summary>Reads the part from the package and marks it as referenced.</summary>
	/// <param name="partName">The part name.</param>
	/// <param name="action">The action.</param>
	public bool TryReadPart(string partName, Action<Stream> action)
	{
		// The part is marked as referenced only after it was opened and the action ran.
		if (this.GetPackage().TryOpenPart(partName, action))
		{
			if (!this.GetReferencedParts().ContainsKey(partName))
			{
				this.GetReferencedParts().Add(partName, true);
			}

			return true;
		}

		return false;
	}

	/// <summary>Reads the stream from package file.</summary>
	/// <param name="partName">The part name.</param>
	/// <param name="action">The action.</param>
	/// <param name="usePackageStream">if set to <c>true</c>, the package stream is used; otherwise a cached MemoryStream is used.</param>
	public bool ReadPart(string partName, Action<Stream> action, bool usePackageStream)
	{
		if (!usePackageStream)
		{
			ReusableStream stream;
			// Each part's bytes are read from the archive only once. Later calls reuse the same
			// stream, which Dispose releases.
			if (!this.partStreams.TryGetValue(partName, out stream))
			{
				ResourceEntry entry;
				if (this.GetPackage().GetArchive().GetEntries().TryGetEntry(partName, out entry))
				{
					byte[] fileData = entry.ReadAllBytes();
					stream = new ReusableStream(new MemoryStream(fileData, 0, fileData.Length, false, true), true);
				}
				else
				{
					// Returns false before anything is added to the cache, so a later call checks
					// the archive again.
					return false;
				}

				this.partStreams.Add(partName, stream);
			}

			// Rewinds before each action because an earlier reader may have left the shared stream
			// at its end.
			stream.Position = 0;
			action(stream);
			return true;
		}

		return this.TryReadPart(partName, action);
	}

	public void Dispose()
	{
		// The flag makes a second call do nothing.
		if (this.isDisposed)
		{
			return;
		}

		foreach (var stream in this.partStreams.Values)
		{
			// Only the streams held by partStreams are disposed here.
			stream.GetStream().Dispose();
		}

		this.partStreams.Clear();
		this.isDisposed = true;
	}

	/// <summary>Loads the properties that refer to cached package objects.</summary>
	/// <param name="value">The value.</param>
	/// <param name="relationships">The relationships.</param>
	public PropertyBag LoadPartProperties(string value, IList<FontKey4> relationships)
	{
		var properties = new PropertyBag();
		properties.SetName(value);
		HtmlStyleConverter.ForEachStyleProperty(value, delegate(string name, string relationshipId)
		{
			FontKey4 relationship;
			// Ids that match no relationship, and parts with nothing in the object cache, are
			// skipped without error.
			if (CollectionHelper.TryFindFirst(relationships, r => r.GetBaseName() == relationshipId, out relationship))
			{
				var key = ResolvePartName(relationship);
				object cached;
				if (this.GetObjectCache().TryGetValue(key, out cached))
				{
					// The cached object is stored under the relationship id, not under the
					// resolved part name.
					properties.GetProperties()[relationshipId] = cached;
				}
			}
		});

		return properties;
	}

	#endregion

	#region Instance Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<string, ReusableStream> partStreams = new Dictionary<string, ReusableStream>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ResourceEntry packageParts;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isDisposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DocumentReaderBase2 package;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DocxLoadOptions options;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string documentPath;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IDictionary<string, bool> referencedParts;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ListNumbering externalLinks;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StyleRegistry resourceStore;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<string, (Content, object)> contentCache = new Dictionary<string, (Content, object)>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IDictionary<string, object> resultCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IDictionary<string, StyleDefinition> relationships;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IDictionary<int, string> indexedStrings;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isFlagged;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StyleSheetContext imageIndexMap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool preserveUnsupported;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<string, object> objectCache = new Dictionary<string, object>();

	#endregion
}
