/*
 * Wraps a zip archive so that each entry opened for writing also gets an in-memory stream beside
 * the real entry stream. Every existing entry and every newly created one is replaced by a
 * MemoryKeepingZipWriteEntry. Its Open stores a new MemoryStream in ContentCopy and passes that
 * stream, together with the wrapped entry's stream, to a MirroringOutputStream. Disposing the
 * archive disposes those memory streams first and then the wrapped archive; ZipPackage casts its
 * archive to this type when it signs.
 */
using GemBox.IO;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Packaging.Cryptography
{
    internal class MemoryKeepingZipArchive : IZipArchive
    {
        public class MemoryKeepingZipWriteEntry : IZipArchiveEntry
        {
            private readonly IZipArchiveEntry parent;
            public MemoryStream ContentCopy { get; set; }
            public MemoryKeepingZipWriteEntry(IZipArchiveEntry parent) => this.parent = parent;
            public string FullName => this.parent.FullName;
            public long CompressedLength => this.parent.CompressedLength;
            public long Length => this.parent.Length;
            public Stream Open()
            {
                // Each Open replaces ContentCopy with a fresh empty stream, so only the most
                // recent Open's stream is held.
                this.ContentCopy = new MemoryStream();
                return new MirroringOutputStream(this.parent.Open(), this.ContentCopy);
            }
        }

        private readonly IZipArchive parent;
        private IDictionary<string, IZipArchiveEntry> entries = new Dictionary<string, IZipArchiveEntry>();

        public MemoryKeepingZipArchive(IZipArchive parent)
        {
            this.parent = parent;
            foreach (var entry in parent.Entries)
                this.entries[entry.FullName] = new MemoryKeepingZipWriteEntry(entry);
        }

        public void Dispose()
        {
            // Entries that were never opened still have a null ContentCopy, which is why the
            // dispose call below is null-conditional.
            foreach (IZipArchiveEntry entry in this.entries.Values)
            {
                // We need to free clear memory ASAP since memory allocation limits can be easily reached in web applications.
                ((MemoryKeepingZipWriteEntry)entry).ContentCopy?.Dispose();
            }

            this.parent.Dispose();
        }

        public IEnumerable<IZipArchiveEntry> Entries => this.entries.Values;
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown name instead of
        /// returning null.
        /// </summary>
        public IZipArchiveEntry GetEntry(string entryName) => this.entries[entryName];
        public IZipArchiveEntry CreateEntry(string entryName, bool compressed)
        {
            var entry = new MemoryKeepingZipWriteEntry(this.parent.CreateEntry(entryName, compressed));
            // Entries are keyed by the wrapped entry's FullName, so creating an existing name
            // replaces the earlier wrapper in Entries.
            this.entries[entry.FullName] = entry;
            return entry;
        }
    }
}
