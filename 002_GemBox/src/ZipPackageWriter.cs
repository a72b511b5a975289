/*
 * Builds a zip package of XML and binary parts on a caller's stream. Pages, resources and metadata
 * become entries when added, while the data needed to link them is kept in memory. contentTypes
 * records each entry's path and type, relations keeps link lists per source part, and pages keeps
 * page paths in order. Dispose finishes by writing the page list, one relationships part per
 * source and, last, the content-types entry covering every part. Once a write fails, each add
 * method throws and Dispose only closes the archive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

internal sealed class ZipPackageWriter : IDisposable
{
#region Fields

	/// <summary>
	/// Created with leaveOpen true, so disposing the archive leaves the caller's stream open.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ZipArchive archive;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;
	/// <summary>
	/// Set when an entry write throws or MarkFailed is called. It blocks further adds and makes
	/// Dispose skip the closing parts.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool failed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<string> pages = new List<string>();
	/// <summary>
	/// Paths are compared without regard to case, so two paths differing only in case count as one.
	/// Each path can be registered only once, since Dictionary.Add throws on a duplicate.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Maps a source part to its (type, target) pairs, with the empty string standing for the
	/// package root. Pairs keep insertion order, which fixes their generated Id numbers.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<string, List<KeyValuePair<string, string>>> relations = new Dictionary<string, List<KeyValuePair<string, string>>>(StringComparer.OrdinalIgnoreCase);

#endregion

#region NonPublicConstructors

	internal ZipPackageWriter(Stream stream)
	{
		this.archive = new ZipArchive(stream, ZipArchiveMode.Create, true);

		try {

			// The root relation's target is the very entry written next.
			this.AddRelation(string.Empty, ResourceStrings.ResolveString(1898155617), ResourceStrings.ResolveString(1898155740));
			this.WriteXmlEntry(
				ResourceStrings.ResolveString(1898155740),
				ResourceStrings.ResolveString(1898155774),
				(writer) => {
					writer.WriteStartElement(ResourceStrings.ResolveString(1898154690), ResourceStrings.ResolveString(1898283792));
					writer.WriteStartElement(ResourceStrings.ResolveString(1898154726), ResourceStrings.ResolveString(1898283792));
					writer.WriteAttributeString(ResourceStrings.ResolveString(1898172419), ResourceStrings.ResolveString(1898154766));
					writer.WriteEndElement();
					writer.WriteEndElement();
				});

		} catch {
			// A failure inside WriteXmlEntry has already set failed, so Dispose here only closes
			// the archive before the exception is rethrown.
			this.Dispose();
			throw;
		}
	}

#endregion

#region StaticNonPublicMethods

	private static XmlWriterSettings CreateWriterSettings()
	{
		// UTF-8 without a byte-order mark. CloseOutput false leaves the underlying stream open
		// when the XmlWriter is disposed, which AddPage needs in order to rewind its MemoryStream.
		return new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false };
	}

	private static void WriteTextElement(XmlWriter writer, string localName, string ns, string? value)
	{
		if (!string.IsNullOrEmpty(value))
			writer.WriteElementString(localName, ns, value);
	}

	/// <summary>
	/// Writes the date in XmlConvert's round-trip form, which keeps the DateTimeKind. In one
	/// namespace the element also gets a fixed attribute.
	/// </summary>
	private static void WriteDateElement(XmlWriter writer, string localName, string ns, DateTime? value)
	{
		if (value.HasValue) {
			writer.WriteStartElement(localName, ns);
			if (ns == ResourceStrings.ResolveString(1898154932))
				writer.WriteAttributeString(ResourceStrings.ResolveString(1898155837), ResourceStrings.ResolveString(1898343040), ResourceStrings.ResolveString(1898155831), ResourceStrings.ResolveString(1898155847));
			writer.WriteString(XmlConvert.ToString(value.Value, XmlDateTimeSerializationMode.RoundtripKind));
			writer.WriteEndElement();
		}
	}

#endregion

#region NonPublicMethods

	/// <summary>
	/// The content type is recorded only after the entry is fully written. Any exception, including
	/// a duplicate path from contentTypes.Add, marks the writer failed and is rethrown.
	/// </summary>
	private void WriteXmlEntry(string path, string contentType, Action<XmlWriter> write)
	{
		try {

			using (var entryStream = this.archive.CreateEntry(path, CompressionLevel.Optimal).Open())
			using (var writer = XmlWriter.Create(entryStream, CreateWriterSettings())) {
				write(writer);
			}

			this.contentTypes.Add(path, contentType);
		} catch {
			this.failed = true;
			throw;
		}
	}

	private void WriteStreamEntry(string path, string contentType, Stream source, bool compress)
	{
		try {

			using (var entryStream = this.archive.CreateEntry(path, compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression).Open())
				source.CopyTo(entryStream);

			this.contentTypes.Add(path, contentType);

		} catch {
			this.failed = true;
			throw;
		}
	}

	/// <summary>
	/// Skips a pair already listed for this source. Type and target compare with case, unlike the
	/// source key.
	/// </summary>
	private void AddRelation(string source, string type, string target)
	{
		if (!this.relations.TryGetValue(source, out var list))
			this.relations.Add(source, list = new List<KeyValuePair<string, string>>());

		foreach (var item in list)
			if (item.Key == type && item.Value == target)
				return;

		list.Add(new KeyValuePair<string, string>(type, target));
	}

	/// <summary>
	/// Run at the start of each add method: a disposed writer throws ObjectDisposedException and a
	/// failed one throws InvalidOperationException.
	/// </summary>
	private void EnsureWritable()
	{
		if (this.disposed)
			throw new ObjectDisposedException(ResourceStrings.ResolveString(1898155884));

		if (this.failed)
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898155917));
	}

#endregion

#region InternalMethods

	/// <summary>
	/// Marks the writer failed from outside, so later adds throw and Dispose writes no closing
	/// parts.
	/// </summary>
	internal void MarkFailed()
	{
		this.failed = true;
	}

	internal void AddDocumentRelation(string name)
	{
		this.EnsureWritable();

		// The source is the same path Dispose uses for the page-list entry, and the target gets
		// the prefix put before every part reference.
		this.AddRelation(ResourceStrings.ResolveString(1898154766), ResourceStrings.ResolveString(1898155985), ResourceStrings.ResolveString(1898397001) + name);
	}

	internal void AddPage(double width, double height, Action<XmlWriter, string> writePage)
	{
		this.EnsureWritable();

		// Pages are numbered from 1 by how many have succeeded, so after two pages the next path
		// is built from the number 3.
		var path = ResourceStrings.ResolveString(1898155024) + (this.pages.Count + 1).ToString(CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898298239);
		try {

			// The negated test also rejects NaN, because NaN > 0 is false, and infinity is
			// rejected explicitly. Since these checks are inside the try, they also mark the
			// writer failed.
			if (!(width > 0) || double.IsInfinity(width))
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898155065), ResourceStrings.ResolveString(1898155052));

			if (!(height > 0) || double.IsInfinity(height))
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898155131), ResourceStrings.ResolveString(1898155052));

			// The page is built in memory, so its zip entry is created only after the whole page
			// XML has been produced.
			using (var pageStream = new MemoryStream()) {
				using (var writer = XmlWriter.Create(pageStream, CreateWriterSettings())) {

					writer.WriteStartElement(ResourceStrings.ResolveString(1898155118), ResourceStrings.ResolveString(1898283792));
					writer.WriteAttributeString(ResourceStrings.ResolveString(1898341720), ResourceStrings.ResolveString(1898346274), ResourceStrings.ResolveString(1898341714), ResourceStrings.ResolveString(1898287582));
					// Sizes are multiplied by 96/72 before formatting, so a width of 612 becomes
					// 816.
					writer.WriteAttributeString(ResourceStrings.ResolveString(1898171734), SvgDrawingContext2.FormatDouble(width * (96d / 72d)));
					writer.WriteAttributeString(ResourceStrings.ResolveString(1898155166), SvgDrawingContext2.FormatDouble(height * (96d / 72d)));

					// The callback receives the page path, which it can pass as AddResource's
					// source to link resources to this page.
					writePage(writer, path);

					writer.WriteEndElement();
				}

				pageStream.Position = 0;
				this.WriteStreamEntry(path, ResourceStrings.ResolveString(1898155155), pageStream, true);
			}

			// Recorded only after the entry is written, so a failed page never appears in the page
			// list.
			this.pages.Add(path);
		} catch {
			this.failed = true;
			throw;
		}
	}

	internal string AddResource(string source, string path, string contentType, Action<Stream> write, bool compress)
	{
		this.EnsureWritable();

		// Each path is written only once. A repeat with the same content type skips writing and
		// only adds the relation, while a different content type throws without marking the writer
		// failed.
		if (!this.contentTypes.ContainsKey(path)) {
			try {

				using (var entryStream = this.archive.CreateEntry(path, compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression).Open())
					write(entryStream);

				this.contentTypes.Add(path, contentType);
			} catch {
				this.failed = true;
				throw;
			}
		} else if (this.contentTypes[path] != contentType) {
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898155230));
		}

		// The relation is added per source, so a shared resource gets one link from each source
		// that adds it, and the returned reference equals that link's target.
		this.AddRelation(source, ResourceStrings.ResolveString(1898155232), ResourceStrings.ResolveString(1898397001) + path);
		return ResourceStrings.ResolveString(1898397001) + path;
	}

	internal void WriteMetadata(MetadataBase metadata)
	{
		this.EnsureWritable();

		// Only one call can succeed, because a second call fails at contentTypes.Add on the same
		// path and marks the writer failed.
		this.AddRelation(string.Empty, ResourceStrings.ResolveString(1898155297), ResourceStrings.ResolveString(1898155397));
		this.WriteXmlEntry(
			ResourceStrings.ResolveString(1898155438),
			ResourceStrings.ResolveString(1898155478),
			(writer) => {
				writer.WriteStartElement(ResourceStrings.ResolveString(1898178840), ResourceStrings.ResolveString(1898154795), ResourceStrings.ResolveString(1898154832));
				writer.WriteAttributeString(ResourceStrings.ResolveString(1898322649), ResourceStrings.ResolveString(1898154886), null, ResourceStrings.ResolveString(1898154932));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154964), ResourceStrings.ResolveString(1898154832), metadata.GetString(ResourceStrings.ResolveString(1898154955), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898155002), ResourceStrings.ResolveString(1898154832), metadata.GetString(ResourceStrings.ResolveString(1898154982), new string[] { ResourceStrings.ResolveString(1898154011) }));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898153991), ResourceStrings.ResolveString(1898154037), metadata.GetString(ResourceStrings.ResolveString(1898154060), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154050), ResourceStrings.ResolveString(1898154037), metadata.GetString(ResourceStrings.ResolveString(1898306317), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154092), ResourceStrings.ResolveString(1898154037), metadata.GetString(ResourceStrings.ResolveString(1898306332), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154141), ResourceStrings.ResolveString(1898154832), metadata.GetString(ResourceStrings.ResolveString(1898154124), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154115), ResourceStrings.ResolveString(1898154037), metadata.GetString(ResourceStrings.ResolveString(1898209714), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154162), ResourceStrings.ResolveString(1898154832), metadata.GetString(ResourceStrings.ResolveString(1898154207), new string[] { ResourceStrings.ResolveString(1898154185) }));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154230), ResourceStrings.ResolveString(1898154832), metadata.GetString(ResourceStrings.ResolveString(1898154213), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898154260), ResourceStrings.ResolveString(1898154037), metadata.GetString(ResourceStrings.ResolveString(1898154250), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898341575), ResourceStrings.ResolveString(1898154037), metadata.GetString(ResourceStrings.ResolveString(1898154296), Array.Empty<string>()));
				WriteTextElement(writer, ResourceStrings.ResolveString(1898419547), ResourceStrings.ResolveString(1898154832), metadata.GetString(ResourceStrings.ResolveString(1898154284), Array.Empty<string>()));
				WriteDateElement(writer, ResourceStrings.ResolveString(1898154274), ResourceStrings.ResolveString(1898154932), metadata.GetDateTime(ResourceStrings.ResolveString(1898154320), new string[] { ResourceStrings.ResolveString(1898154361), ResourceStrings.ResolveString(1898154351) }));
				WriteDateElement(writer, ResourceStrings.ResolveString(1898154394), ResourceStrings.ResolveString(1898154932), metadata.GetDateTime(ResourceStrings.ResolveString(1898154377), new string[] { ResourceStrings.ResolveString(1898154421), ResourceStrings.ResolveString(1898154404) }));
				WriteDateElement(writer, ResourceStrings.ResolveString(1898154451), ResourceStrings.ResolveString(1898154832), metadata.GetDateTime(ResourceStrings.ResolveString(1898154493), new string[] { ResourceStrings.ResolveString(1898154475) }));
				writer.WriteEndElement();
			});
	}

	public void Dispose()
	{
		if (this.disposed)
			return;

		// Set before any work, so repeat calls return at once.
		this.disposed = true;

		try {

			// A failed package gets no closing parts, but the finally block still disposes the
			// archive.
			if (this.failed)
				return;

			// The page list and relationships parts go through WriteXmlEntry, which registers them
			// in contentTypes before the content-types entry enumerates it.
			this.WriteXmlEntry(
				ResourceStrings.ResolveString(1898154766),
				ResourceStrings.ResolveString(1898152471),
				this.WriteDocumentReferences);

			// WriteXmlEntry changes contentTypes, not relations, so enumerating relations here
			// does not throw.
			foreach (var relation in this.relations) {
				var source = relation.Key;
				// The root source maps to a fixed path. Any other source gets its folder, a fixed
				// middle part, its file name and a suffix, so a/b.xml gives a/ + middle + b.xml +
				// suffix.
				var path = source.Length == 0 ? ResourceStrings.ResolveString(1898152519) : source.Substring(0, source.LastIndexOf('/') + 1) + ResourceStrings.ResolveString(1898152542) + Path.GetFileName(source) + ResourceStrings.ResolveString(1898152531);

				this.WriteXmlEntry(
					path,
					ResourceStrings.ResolveString(1898152561),
					(writer) => {
						writer.WriteStartElement(ResourceStrings.ResolveString(1898155541), ResourceStrings.ResolveString(1898155521));

						var index = 1;
						foreach (var item in relation.Value) {
							writer.WriteStartElement(ResourceStrings.ResolveString(1898155644), ResourceStrings.ResolveString(1898155521));
							// Ids join a fixed prefix with a counter that restarts at 1 in each
							// relationships part.
							writer.WriteAttributeString(ResourceStrings.ResolveString(1898324398), ResourceStrings.ResolveString(1898155631) + index++.ToString(CultureInfo.InvariantCulture));
							writer.WriteAttributeString(ResourceStrings.ResolveString(1898305750), item.Key);
							writer.WriteAttributeString(ResourceStrings.ResolveString(1898325595), item.Value);
							writer.WriteEndElement();
						}

						writer.WriteEndElement();
					});
			}

			// Written directly rather than through WriteXmlEntry, so this entry is not listed
			// within itself.
			using (var entryStream = this.archive.CreateEntry(ResourceStrings.ResolveString(1898152624), CompressionLevel.Optimal).Open())
			using (var writer = XmlWriter.Create(entryStream, CreateWriterSettings())) {
				writer.WriteStartElement(ResourceStrings.ResolveString(1898152666), ResourceStrings.ResolveString(1898152654));
				writer.WriteStartElement(ResourceStrings.ResolveString(1898368978), ResourceStrings.ResolveString(1898152654));
				// One default element maps a fixed extension to the relationships content type,
				// and each registered path then gets its own override element.
				writer.WriteAttributeString(ResourceStrings.ResolveString(1898152713), ResourceStrings.ResolveString(1898152761));
				writer.WriteAttributeString(ResourceStrings.ResolveString(1898331647), ResourceStrings.ResolveString(1898152561));
				writer.WriteEndElement();

				foreach (var item in this.contentTypes) {
					writer.WriteStartElement(ResourceStrings.ResolveString(1898152748), ResourceStrings.ResolveString(1898152654));
					writer.WriteAttributeString(ResourceStrings.ResolveString(1898152739), ResourceStrings.ResolveString(1898397001) + item.Key);
					writer.WriteAttributeString(ResourceStrings.ResolveString(1898331647), item.Value);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		} finally {
			// Runs even when writing a closing part throws, and that exception still propagates
			// afterwards.
			this.archive.Dispose();
		}
	}

	private void WriteDocumentReferences(XmlWriter writer)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898152786), ResourceStrings.ResolveString(1898283792));

		foreach (var page in this.pages) {
			writer.WriteStartElement(ResourceStrings.ResolveString(1898152830), ResourceStrings.ResolveString(1898283792));
			// Each page is referenced by a fixed prefix plus its file name only, without its
			// folder.
			writer.WriteAttributeString(ResourceStrings.ResolveString(1898172419), ResourceStrings.ResolveString(1898152808) + Path.GetFileName(page));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

#endregion
}
