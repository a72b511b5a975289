/*
 * Exposes a zip archive as a package of parts, opened either for reading or for writing. In read
 * mode the archive's entries are indexed by name, and the content types entry is parsed to learn
 * each part's type. Each remaining entry with a valid name and a known type becomes a
 * TrackedZipPart whose streams report progress. In write mode parts are ZipArchiveParts written
 * through a PartWriter. On disposal, changed relationship parts and a new content types entry are
 * added before the archive is closed. The caller's stream is left open in both modes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Xml;
using GemBox;

sealed class ZipPackage : PackageBase
{
    /// <summary>
    /// Optional; when it is null, no progress is reported. The write-mode constructor never sets
    /// it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IProgressTracker progressTracker;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ZipArchive archive;

    /// <summary>
    /// When true, parts whose content type is the relationships type are left out of
    /// EnumerateParts.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool skipRelationshipParts;

    /// <summary>
    /// Items handed to PartCleaner on disposal. Read mode stores an empty array, so that step is
    /// skipped.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICollection<ContentItem> contentItems;

    /// <summary>
    /// Looks up entries by slash-separated name, ignoring case; filled only by the read-mode
    /// constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<string, ZipArchiveEntry> entries;

    // Static member declarations.

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly NameTableBuilder contentTypesNameTable = NameTableBuilder.Create(new IEnumerable<string>[] { MarkupNamespaces.All });

    /// <summary>
    /// The name tables are static, so every package reuses the same atomized names from the listed
    /// namespaces when parsing content types and relationships XML.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly NameTableBuilder relationshipsNameTable = NameTableBuilder.Create(new IEnumerable<string>[] { RelationshipNamespaces.All });

    // Instance member declarations.

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PartWriter partWriter;

    /// <summary>
    /// Opens the archive read-only with leaveOpen set, then indexes every entry. Backslashes become
    /// forward slashes, so an entry stored as "a\b.xml" is found under "a/b.xml". The
    /// case-insensitive comparer lets "A/B.XML" hit the same key.
    /// </summary>
    public ZipPackage(Stream stream, IProgressTracker progressTracker = null, bool skipRelationshipParts = true, string name = null) : base(true, name)
    {
        archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
        this.skipRelationshipParts = skipRelationshipParts;
        this.progressTracker = progressTracker;
        contentItems = Array.Empty<ContentItem>();
        ReadOnlyCollection<ZipArchiveEntry> archiveEntries = archive.Entries;
        entries = new Dictionary<string, ZipArchiveEntry>(archiveEntries.Count, StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < archiveEntries.Count; i++)
        {
            ZipArchiveEntry entry = archiveEntries[i];
            string entryName = entry.FullName;
            entryName = entryName.Replace('\\', '/');
            DictionaryHelper.AddEntry(entries, entryName, entry);
        }
    }

    public ZipPackage(Stream stream, ICollection<ContentItem> contentItems, string name = null) : base(false, name)
    {
        // An empty content item collection creates a new archive; otherwise the existing archive
        // is opened for update.
        archive = new ZipArchive(stream, contentItems.Count == 0 ? ZipArchiveMode.Create : ZipArchiveMode.Update, true);
        this.contentItems = contentItems;
        partWriter = new PartWriter(archive.Mode);
    }

    protected override IEnumerable<PackagePart> EnumerateParts()
    {
        // The indexer throws KeyNotFoundException if the archive has no content types entry.
        // Because this is an iterator, the lookup and the parsing run only when enumeration
        // starts, not when the method is called.
        ZipArchiveEntry contentTypesEntry = entries[PackageNames.ContentTypes.GetPath()];
        ContentTypesWriter contentTypes = new ContentTypesWriter();
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.NameTable = contentTypesNameTable;
        PresentationElement.Load(contentTypesEntry.Open(), new Action<PresentationElement>(contentTypes.ReadElement), settings, null);
        foreach (KeyValuePair<string, ZipArchiveEntry> pair in entries)
        {
            string entryName = pair.Key;
            ZipArchiveEntry entry = pair.Value;
            // Neither the content types entry nor entries ending in the suffix from StringTable
            // are returned as parts.
            if (entryName == PackageNames.ContentTypes.GetPath() || entryName.EndsWith(StringTable.Get(1961388254), StringComparison.Ordinal))
            {
                continue;
            }
            string partName = ToPartName(entryName);
            // Names that fail PartNames.IsValid are skipped silently rather than raising an error.
            if (!PartNames.IsValid(partName))
            {
                continue;
            }
            string contentType = contentTypes[partName];
            // && binds tighter than ||, so an entry is skipped when it has no content type. It is
            // also skipped when it is a relationships part and skipRelationshipParts is set. When
            // that flag is false, relationships parts are kept.
            if (contentType == null || contentType == PackageNames.Relationships.GetContentType() && skipRelationshipParts)
            {
                continue;
            }
            // A part counts as compressed when it is stored in fewer bytes than it expands to. An
            // entry of 1000 bytes stored in 400 gives true; one stored in 1000 gives false.
            yield return new TrackedZipPart(this, entry, partName, contentType, entry.CompressedLength < entry.Length);
        }
    }

    internal override PackagePart CreatePart(string partName, string contentType, bool compressed)
    {
        // The part's content reaches the archive only when its action-based OpenStreamCore runs.
        return new ZipArchivePart(this, partName, contentType, compressed);
    }

    protected override XmlPart LoadPartContent(PartDescriptor descriptor)
    {
        XmlPart part = new XmlPart(descriptor);
        // A part's relationships live in a separate entry whose path PartNames derives from the
        // part name. ToEntryName turns that path into a dictionary key. If no such entry exists,
        // the part is returned with nothing read into it.
        string relationshipsPath = PartNames.GetRelationshipsPath(descriptor.GetName());
        ZipArchiveEntry entry;
        if (entries.TryGetValue(ToEntryName(relationshipsPath), out entry))
        {
            PresentationElement.Load(entry.Open(), new Action<PresentationElement>(part.ReadElement), new XmlReaderSettings() { NameTable = relationshipsNameTable }, null);
        }
        return part;
    }

    private bool WriteRelationshipParts()
    {
        bool written = false;
        // Only descriptors with changes get an entry. The result tells WriteContentTypes whether
        // to declare a default for the relationships extension.
        foreach (PartDescriptor descriptor in GetRelationshipDescriptors())
        {
            if (descriptor.HasChanges())
            {
                written = true;
                // CreateEntry adds a new entry each time. The using block closes the entry stream
                // before the next one is created, since ZipArchive in Create mode allows only one
                // entry open for writing.
                using (ContentWriter writer = ContentWriter.Create(archive.CreateEntry(ToEntryName(PartNames.GetRelationshipsPath(descriptor.GetName()))).Open(), null))
                {
                    descriptor.GetContent().WriteTo(writer);
                }
            }
        }
        return written;
    }

    private void WriteContentTypes(bool hasRelationshipParts)
    {
        ContentTypesWriter contentTypes = new ContentTypesWriter();
        // The XML extension default is always declared. Every part also gets an explicit override
        // with its own content type, whatever its extension.
        contentTypes.AddDefault(new ContentTypeEntry(new ContentTypeRule(true, PackageNames.DefaultXml.GetExtension()), PackageNames.DefaultXml.GetContentType()));
        if (hasRelationshipParts)
        {
            contentTypes.AddDefault(new ContentTypeEntry(new ContentTypeRule(true, PackageNames.Relationships.GetExtension()), PackageNames.Relationships.GetContentType()));
        }
        foreach (PackagePart part in GetParts())
        {
            contentTypes.AddOverride(part.GetName(), part.GetContentType());
        }
        using (ContentWriter writer = ContentWriter.Create(archive.CreateEntry(PackageNames.ContentTypes.GetPath()).Open(), null))
        {
            contentTypes.WriteTo(writer);
        }
    }

    /// <summary>
    /// Content items are cleaned before base disposal. Relationship parts are written before
    /// content types, because their result decides the relationships default. The archive is
    /// disposed last, which is when ZipArchive writes the central directory in Create and Update
    /// modes. The caller's stream stays open because the archive was opened with leaveOpen.
    /// </summary>
    protected override void Dispose2(bool disposing)
    {
        if (contentItems.Count > 0)
        {
            PartCleaner.Clean(this, contentItems);
        }
        base.Dispose2(disposing);
        if (!IsReadOnly())
        {
            bool hasRelationshipParts = WriteRelationshipParts();
            WriteContentTypes(hasRelationshipParts);
        }
        archive.Dispose();
    }

    private static string ToPartName(string entryName)
    {
        return StringTable.Get(1961737200) + entryName;
    }

    private static string ToEntryName(string partName)
    {
        // Removes the first character of the part name to get the key used for the dictionary and
        // for archive entry paths.
        return partName.Substring(1);
    }

    private sealed class ZipArchivePart : PackagePart
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ZipPackage package;

        /// <summary>
        /// Set once the part's content has been written through the action overload. Until then,
        /// the stream-returning overload throws.
        /// </summary>
        private bool opened;

        internal ZipArchivePart(ZipPackage package, string partName, string contentType, bool compressed) : base(partName, contentType, compressed)
        {
            this.package = package;
        }

        internal bool IsOpened()
        {
            return opened;
        }

        private void SetOpened(bool value)
        {
            opened = value;
        }

        protected override PackageBase Package()
        {
            return package;
        }

        protected override Stream OpenStreamCore()
        {
            // A stream is returned only after the part has been written and only in Update mode,
            // where the entry is looked up again by name. Every other case throws
            // InvalidOperationException.
            if (IsOpened() && package.archive.Mode == ZipArchiveMode.Update)
            {
                return package.archive.GetEntry(ZipPackage.ToEntryName(GetName())).Open();
            }
            throw new InvalidOperationException(StringTable.Get(1961388203));
        }

        protected override void OpenStreamCore(Action<Stream> action)
        {
            SetOpened(true);
            PartWriter writer = package.partWriter;
            ZipArchive zipArchive = package.archive;
            string entryName = ZipPackage.ToEntryName(GetName());
            CompressionLevel? compressionLevel;
            // Uncompressed parts force NoCompression. Compressed parts pass null, leaving the
            // level to PartWriter.
            if (!IsCompressed())
            {
                compressionLevel = CompressionLevel.NoCompression;
            }
            else
            {
                compressionLevel = null;
            }
            writer.WriteEntry(zipArchive, entryName, compressionLevel, action);
        }
    }

    private sealed class TrackedZipPart : PackagePart
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ZipPackage package;

        private readonly ZipArchiveEntry entry;

        internal TrackedZipPart(ZipPackage package, ZipArchiveEntry entry, string partName, string contentType, bool compressed) : base(partName, contentType, compressed)
        {
            this.package = package;
            this.entry = entry;
            // Each part adds its uncompressed length to the tracker's total when it is created.
            // Enumerating the parts therefore builds the total before any stream is read.
            this.package.progressTracker?.IncrementTotalTasks(this.entry.Length);
        }

        protected override PackageBase Package()
        {
            return package;
        }

        protected override Stream OpenStreamCore()
        {
            Stream stream = entry.Open();
            IProgressTracker tracker = package.progressTracker;
            if (tracker != null)
            {
                // Wrapping the entry stream reports bytes as they are consumed, measured against
                // that total.
                stream = new ProgressTrackingStream(stream, tracker);
            }
            return stream;
        }

        protected override void OpenStreamCore(Action<Stream> action)
        {
            using (Stream stream = OpenStreamCore())
            {
                action(stream);
            }
        }

        public override byte[] GetBytes()
        {
            // The buffer is sized from the entry's uncompressed length and filled completely from
            // the stream returned by OpenStream.
            byte[] bytes = new byte[entry.Length];
            using (Stream stream = OpenStream())
            {
                StreamHelper.ReadFully(stream, bytes, 0, bytes.Length);
            }
            return bytes;
        }

        internal sealed class ProgressTrackingStream : StreamWrapper
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly IProgressTracker tracker;

            public ProgressTrackingStream(Stream stream, IProgressTracker tracker) : base(stream, false)
            {
                this.tracker = tracker;
            }

            /// <summary>
            /// Progress is reported as a delta that goes negative when moving backward. For
            /// example, moving from 100 to 40 reports -60.
            /// </summary>
            public override long Position
            {
                get
                {
                    return base.Position;
                }
                set
                {
                    long previous = Position;
                    base.Position = value;
                    tracker.TasksCompleted(value - previous);
                }
            }

            /// <summary>
            /// Reports the distance between the old and new positions, in the same way as the
            /// Position setter.
            /// </summary>
            public override long Seek(long offset, SeekOrigin origin)
            {
                long previous = Position;
                long position = base.Seek(offset, origin);
                tracker.TasksCompleted(position - previous);
                return position;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int read = base.Read(buffer, offset, count);
                // A read at the end of the stream returns 0, so nothing is added.
                tracker.TasksCompleted(read);
                return read;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                base.Write(buffer, offset, count);
                // Writes report the requested count once the base write returns.
                tracker.TasksCompleted(count);
            }
        }
    }
}
