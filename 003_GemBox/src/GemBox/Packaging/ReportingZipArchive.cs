using GemBox.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Packaging
{
    /// <summary>
    /// Wraps a read archive so that every entry stream reports the bytes read to a progress
    /// tracker. Only reading is supported, and creating an entry always throws.
    /// </summary>
    internal class ReportingZipArchive : IZipArchive
    {
        private readonly IZipArchive parent;
        private IDictionary<string, IZipArchiveEntry> entries = new Dictionary<string, IZipArchiveEntry>();

        public ReportingZipArchive(IZipArchive parent, IProgressTracker progressTracker)
        {
            this.parent = parent;

            // The total is added once per entry at construction, so it is fixed before any stream
            // is opened. A later duplicate FullName replaces the earlier wrapper but still adds
            // its length to the total.
            foreach (var entry in parent.Entries)
            {
                // Total entry size is simply the length of an input stream becase we know how much will have to be read.
                // This is different to writing files because we don't know how much of a stream will actually be written,
                // and the total is reported only after the writing has finished and we know how much was actually written.
                progressTracker.IncrementTotalTasks(entry.Length);
                entries[entry.FullName] = new ReportingZipFileReadEntry(entry, progressTracker);
            }
        }

        public IEnumerable<IZipArchiveEntry> Entries => entries.Values;

        /// <summary>
        /// Lookup uses the wrapped entries captured at construction, so an entry added to the
        /// parent afterwards is not found and yields null.
        /// </summary>
        public IZipArchiveEntry GetEntry(string entryName) =>
            entries.TryGetValue(entryName, out var entry) ? entry : null;

        public IZipArchiveEntry CreateEntry(string entryName, bool compressed) => throw new NotSupportedException();

        /// <summary>
        /// Disposing hands off to the parent. The wrapper entries hold no resources of their own.
        /// </summary>
        public void Dispose() => parent.Dispose();

        private class ReportingZipFileReadEntry : IZipArchiveEntry
        {
            private readonly IZipArchiveEntry parent;
            private readonly IProgressTracker progressTracker;

            public ReportingZipFileReadEntry(IZipArchiveEntry parent, IProgressTracker progressTracker)
            {
                this.parent = parent;
                this.progressTracker = progressTracker;
            }

            public string FullName => parent.FullName;
            public long CompressedLength => parent.CompressedLength;
            public long Length => parent.Length;
            /// <summary>
            /// Every Open wraps a fresh parent stream, so opening an entry twice reports its bytes
            /// twice.
            /// </summary>
            public Stream Open() => new ReportingStream(parent.Open(), progressTracker);
        }
    }
}
