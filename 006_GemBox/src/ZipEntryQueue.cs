/*
 * Writes entries into a ZipArchive one at a time. In Create mode entries pass through a queue that
 * only the outermost AddEntry call drains, so an entry added from inside another entry's writer is
 * written after that writer finishes. In Update mode each entry is written at once, and copies of
 * this struct share the one queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.IO;

internal struct ZipEntryQueue
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Queue<PendingZipEntry> pendingEntries;

    public ZipEntryQueue(ZipArchiveMode mode)
    {
        // Update mode leaves the queue null, which GetPendingCount reports as 0.
        pendingEntries = null;

        switch (mode)
        {
            case ZipArchiveMode.Create:
                pendingEntries = new Queue<PendingZipEntry>();
                break;

            case ZipArchiveMode.Update:
                break;

            default:
                throw new InvalidOperationException();
        }
    }

    public int GetPendingCount()
    {
        if (pendingEntries == null)
            return 0;

        return pendingEntries.Count;
    }

    public void AddEntry(ZipArchive archive, string fileName, Nullable<CompressionLevel> compressionLevel, Action<Stream> writeFile)
    {
        var entry = new PendingZipEntry(fileName, compressionLevel, writeFile);

        if (archive.Mode == ZipArchiveMode.Create)
        {
            pendingEntries.Enqueue(entry);
            // Only the call that found the queue empty drains it; nested calls see a count above
            // one and return, leaving their entry to this loop.
            if (pendingEntries.Count == 1)
            {
                while (pendingEntries.Count > 0)
                {
                    // Peek before Dequeue keeps the entry counted while it is written, so a nested
                    // AddEntry cannot start a second drain; if writing throws, the entry stays
                    // queued.
                    pendingEntries.Peek().WriteTo(archive);
                    pendingEntries.Dequeue();
                }
            }
        }
        else
        {
            entry.WriteTo(archive);
        }
    }

    readonly struct PendingZipEntry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string fileName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Nullable<CompressionLevel> compressionLevel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Action<Stream> writeFile;

        public PendingZipEntry(string fileName, Nullable<CompressionLevel> compressionLevel, Action<Stream> writeFile)
        {
            this.fileName = fileName;
            this.compressionLevel = compressionLevel;
            this.writeFile = writeFile;
        }

        public void WriteTo(ZipArchive archive)
        {
            // A null level uses CreateEntry without a level; the entry stream is disposed once
            // writeFile returns.
            using(var s = (compressionLevel!=null ? archive.CreateEntry(fileName, compressionLevel.GetValueOrDefault()) : archive.CreateEntry(fileName)).Open())
                writeFile(s);
        }
    }
}
