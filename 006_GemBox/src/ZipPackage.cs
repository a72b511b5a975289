/*
 * Reads and writes a ZIP-based package through System.IO.Compression.ZipArchive and presents
 * archive entries as ResourceEntry parts. The first constructor opens the stream read-only and
 * indexes entries by normalized name. EnumerateParts then uses the content-types entry to give
 * each part its content type, and LoadContent reads a part's relationships entry on demand. The
 * second constructor opens the stream for Create or Update, and parts made by CreatePart queue
 * their output through ZipEntryQueue. ReleaseResources finishes a written package by adding
 * relationships and content-types entries before disposing the archive.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Xml;
using GemBox;

internal sealed class ZipPackage : FontCollection2
{
	#region Static members
	/// <summary>
	/// Shared by every instance as XmlReaderSettings.NameTable when parsing content-types and
	/// relationships XML, so names are matched against a table preloaded with the known keys.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly static PresetNameTable ContentTypesNameTable = PresetNameTable.Create(new IEnumerable<string>[] { ResourceKeys.AllKeys });
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly static PresetNameTable RelationshipsNameTable = PresetNameTable.Create(new IEnumerable<string>[] { RelationshipKeys.AllKeys });
	#endregion

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ZipArchive archive;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool preserveRelationships;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IProgressTracker progressTracker;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ICollection<DeferredPart> deferredParts;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<string, ZipArchiveEntry> entriesByName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ZipEntryQueue entryQueue;

	/// <summary>
	/// Read-mode constructor. leaveOpen keeps the caller's stream open after the archive is
	/// disposed. deferredParts is set to an empty array so ReleaseResources skips manifest
	/// generation, and entryQueue stays null.
	/// </summary>
	public ZipPackage(Stream stream, IProgressTracker progressTracker = null, bool preserveRelationships = true, string fileName = null)
		 : base(true, fileName)
	{
		this.archive = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true);
		this.preserveRelationships = preserveRelationships;
		this.progressTracker = progressTracker;
		this.deferredParts = Array.Empty<DeferredPart>();

		var entries = this.archive.Entries;
		this.entriesByName = new Dictionary<string, ZipArchiveEntry>(entries.Count, StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < entries.Count; i++)
		{
			var entry = entries[i];
			var fileName_ = entry.FullName;
			fileName_ = fileName_.Replace('\\', '/');

			StringExtensions.Upsert(this.entriesByName, fileName_, entry);
		}
	}

	/// <summary>
	/// Write-mode constructor. With no deferred parts the archive is created write-only; otherwise
	/// Update mode is used, which lets written entries be found and reopened, as
	/// UpdatablePart.OpenStream requires. entriesByName stays null here, so EnumerateParts and
	/// LoadContent depend on the read-mode constructor.
	/// </summary>
	public ZipPackage(Stream stream, ICollection<DeferredPart> deferredParts, string fileName = null)
		 : base(false, fileName)
	{
		this.archive = new ZipArchive(stream, deferredParts.Count == 0 ? ZipArchiveMode.Create : ZipArchiveMode.Update, leaveOpen: true);
		this.deferredParts = deferredParts;
		this.entryQueue = new ZipEntryQueue(this.archive.Mode);
	}

	protected override IEnumerable<ResourceEntry> EnumerateParts()
	{
		// The indexer throws KeyNotFoundException when the archive has no content-types entry.
		// That entry's XML is parsed into contentTypeCatalog before any part is yielded.
		var contentTypesEntry = this.entriesByName[PackageNames.ContentTypesPart.GetPath()];
		var contentTypeCatalog = new ResourceTable();

		XmlNodeCursor.Walk(contentTypesEntry.Open(), contentTypeCatalog.ReadEntries, new XmlReaderSettings { NameTable = ContentTypesNameTable }, null);

		foreach (var item in this.entriesByName)
		{
			var partName = item.Key;
			var partEntry = item.Value;

			// Neither the content-types entry nor any entry ending with the suffix read here is
			// ever exposed as a part.
			if (partName == PackageNames.ContentTypesPart.GetPath() || partName.EndsWith(ResourceStrings.GetString(-1865086719), StringComparison.Ordinal))
				continue;

			// ToPartName adds a prefix so the name can be validated and matched against the
			// catalog; ToEntryName strips one character to go back.
			var fileName = ToPartName(partName);
			if (!FontNameResolver2.IsValidPartName(fileName))
				continue;

			var partContentType = contentTypeCatalog[fileName];
			// Entries with no content type are dropped. When preserveRelationships is set,
			// relationships parts are dropped too, because LoadContent reads them per part
			// instead; otherwise they come through as ordinary parts.
			if (partContentType == null || partContentType == PackageNames.RelationshipsPart.GetContentType() && preserveRelationships)
				continue;

			// isCompressed compares sizes: a stored 100-byte entry has CompressedLength 100, which
			// is not less than Length 100, so it counts as uncompressed.
			yield return new ArchivePart(this, partEntry, fileName, partContentType, partEntry.CompressedLength < partEntry.Length);
		}
	}

	internal override ResourceEntry CreatePart(string partName, string contentType, bool isCompressed)
	{
		return new UpdatablePart(this, partName, contentType, isCompressed);
	}

	protected override NamedItemCollection2 LoadContent(DocumentModel3 part)
	{
		var relationships = new NamedItemCollection2(part);
		// The relationships part name becomes an entry name by dropping its first character. When
		// no such entry exists, an empty collection is returned.
		var relationshipsName = FontNameResolver2.GetRelationshipsPartName(part.GetPartName());

		ZipArchiveEntry relationshipsEntry;
		if (this.entriesByName.TryGetValue(ToEntryName(relationshipsName), out relationshipsEntry))
			XmlNodeCursor.Walk(relationshipsEntry.Open(), relationships.LoadFromXml, new XmlReaderSettings { NameTable = RelationshipsNameTable }, null);

		return relationships;
	}

	/// <summary>
	/// Creates one relationships entry per model that has relationships and reports whether any was
	/// written, so WriteContentTypes adds the relationships default only when it is needed.
	/// </summary>
	private bool WriteRelationships()
	{
		bool relationshipsPresent = false;

		foreach (var item in this.EnumerateModels())
		{
			if (item.HasRelationships())
			{
				relationshipsPresent = true;

				var xmlRelationshipsEntry = this.archive.CreateEntry(ToEntryName(FontNameResolver2.GetRelationshipsPartName(item.GetPartName())));
				using (var xmlWriter = XmlWriterWrapper.Create(xmlRelationshipsEntry.Open(), null))
					item.GetRelationships().WriteXml(xmlWriter);
			}
		}

		return relationshipsPresent;
	}

	private void WriteContentTypes(bool relationshipsPresent)
	{
		var contentTypeCatalog = new ResourceTable();
		// The mapping for the default part extension is always added; afterwards each part's own
		// name is recorded against its GetDescription() value.
		contentTypeCatalog.AddDefault(new ItemReference(new Reference(true, PackageNames.DefaultPart.GetExtension()), PackageNames.DefaultPart.GetContentType()));

		if (relationshipsPresent)
			contentTypeCatalog.AddDefault(new ItemReference(new Reference(true, PackageNames.RelationshipsPart.GetExtension()), PackageNames.RelationshipsPart.GetContentType()));

		foreach (var part in this.EnumerateEntries())
			contentTypeCatalog.SetLocalizedString(part.GetPartName(), part.GetDescription());

		using (var xmlWriter = XmlWriterWrapper.Create(this.archive.CreateEntry(PackageNames.ContentTypesPart.GetPath()).Open(), null))
			contentTypeCatalog.WriteEntries(xmlWriter);
	}

	/// <summary>
	/// Order matters. Deferred parts are generated first, then the base class releases. Then, for
	/// writable packages only, relationships are written before content types, because the latter
	/// needs their result. Disposing the archive last writes the ZIP structure to the stream, and
	/// no entry can be added after it. It runs whatever the disposing flag is.
	/// </summary>
	protected override void ReleaseResources(bool disposing)
	{
		if (this.deferredParts.Count > 0)
			ManifestBuilder.Generate(this, this.deferredParts);

		base.ReleaseResources(disposing);

		if (!this.IsReadOnly())
		{
			var relationshipsPresent = WriteRelationships();
			WriteContentTypes(relationshipsPresent);
		}

		this.archive.Dispose();
	}

	private static string ToPartName(string entryName)
	{
		return ResourceStrings.GetString(-1865223420) + entryName;
	}
	/// <summary>
	/// Drops the first character only; an empty string makes Substring throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static string ToEntryName(string partName)
	{
		return partName.Substring(1);
	}
	#region Nested Types

	/// <summary>
	/// Part created for writing. Its content goes into the archive through the package's
	/// ZipEntryQueue, and writeStarted records that a write was queued.
	/// </summary>
	private sealed class UpdatablePart : ResourceEntry
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ZipPackage package;

		private bool writeStarted;

		internal UpdatablePart(ZipPackage archiveFile, string partName, string contentType, bool isCompressed)
			 : base(partName, contentType, isCompressed)
		{
			this.package = archiveFile;
		}

		internal bool IsWriteStarted()
		{
			return this.writeStarted;
		}
		private void SetWriteStarted(bool value)
		{
			this.writeStarted = value;
		}
		protected override FontCollection2 GetPackage()
		{
			return this.package;
		}

		protected override Stream OpenStream()
		{
			// Reading back is allowed only after a write was queued and only in Update mode, since
			// Create-mode entries cannot be looked up and reopened. Any other case throws
			// InvalidOperationException.
			if (this.IsWriteStarted() && this.package.archive.Mode == ZipArchiveMode.Update)
			{
				var entryName = ZipPackage.ToEntryName(this.GetPartName());
				var entry = this.package.archive.GetEntry(entryName);
				return entry.Open();
			}
			else
				throw new InvalidOperationException(ResourceStrings.GetString(-1865080633));
		}
		protected override void OpenStream(Action<Stream> action)
		{
			// Marks the part as written before handing the action to the queue.
			this.SetWriteStarted(true);

			var entryQueue = this.package.entryQueue;
			var archive = this.package.archive;
			var entryName = ZipPackage.ToEntryName(this.GetPartName());
			// Hidden parts pass null as the compression level; all others are stored with
			// NoCompression.
			var compressionLevel = this.IsHidden() ? (CompressionLevel?)null : CompressionLevel.NoCompression;

			entryQueue.AddEntry(archive, entryName, compressionLevel, action);
		}
	}

	/// <summary>
	/// Part backed by an existing entry of a read-mode archive.
	/// </summary>
	private sealed class ArchivePart : ResourceEntry
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ZipPackage package;

		private readonly ZipArchiveEntry entry;

		internal ArchivePart(ZipPackage archiveFile, ZipArchiveEntry entry, string uri, string contentType, bool isCompressed)
			 : base(uri, contentType, isCompressed)
		{
			this.package = archiveFile;
			this.entry = entry;
			// Adds the entry's uncompressed Length to the tracker's total, which matches the byte
			// counts ProgressStream reports as data is read.
			this.package.progressTracker?.IncrementTotalTasks(this.entry.Length);
		}

		protected override FontCollection2 GetPackage()
		{
			return this.package;
		}

		protected override Stream OpenStream()
		{
			var stream = this.entry.Open();

			var progressTracker = this.package.progressTracker;
			if (progressTracker != null)
				stream = new ProgressStream(stream, progressTracker);

			return stream;
		}

		protected override void OpenStream(Action<Stream> action)
		{
			using (var stream = OpenStream())
				action(stream);
		}

		public override byte[] ReadAllBytes()
		{
			// Sized from the entry's uncompressed Length and filled completely by ReadExactly
			// through GetStream.
			var data = new byte[this.entry.Length];
			using (var stream = this.GetStream())
				StreamExtensions5.ReadExactly(stream, data, 0, data.Length);

			return data;
		}
		#region Nested Types

		/// <summary>
		/// Forwards each call to the wrapped stream and reports to the tracker how many bytes that
		/// call advanced.
		/// </summary>
		internal sealed class ProgressStream : DelegatingStream
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly IProgressTracker progressTracker;

			public ProgressStream(Stream stream, IProgressTracker progressTracker)
				 : base(stream, false)
			{
				this.progressTracker = progressTracker;
			}

			public override long Position
			{
				get { return base.Position; }
				set
				{
					var position = this.Position;
					base.Position = value;
					// Reports the signed change, so moving from position 100 to 40 reports -60.
					this.progressTracker.TasksCompleted(value - position);
				}
			}

			public override long Seek(long offset, SeekOrigin seekOrigin)
			{
				var position = this.Position;
				var value = base.Seek(offset, seekOrigin);
				this.progressTracker.TasksCompleted(value - position);

				return value;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				// Reports the bytes actually read, which is 0 at end of stream, rather than the
				// requested count.
				var value = base.Read(buffer, offset, count);
				this.progressTracker.TasksCompleted(value);
				return value;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				base.Write(buffer, offset, count);
				// Reports count only after base.Write returns, so a write that throws reports
				// nothing.
				this.progressTracker.TasksCompleted(count);
			}
		}
		#endregion
	}
	#endregion
}
