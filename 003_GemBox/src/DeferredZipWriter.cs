/*
 * Writes entries into a ZipArchive so that, in Create mode, only one entry stream is open at a
 * time. Each entry is a name, an optional compression level and a callback that fills the entry's
 * stream. If a callback adds another entry while it runs, that entry is queued and written after
 * the current one closes. In Update mode entries are written at once and no queue exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

internal struct DeferredZipWriter
{
    #pragma warning disable S3459 // Unassigned members should be removed
    private readonly Queue<DeferredZipWriter.PendingEntry>? pendingEntries;

    public DeferredZipWriter(ZipArchiveMode mode)
    {
        pendingEntries = null;
        // Any other mode, such as Read, throws.
        switch (mode)
        {
            case ZipArchiveMode.Create:
                {
                    pendingEntries = new Queue<PendingEntry>();
                    break;
                }
            case ZipArchiveMode.Update:
                {
                    break;
                }
            default:
                {
                    throw new InvalidOperationException();
                }
        }
    }
    #pragma warning restore S3459
    public int GetPendingCount()
    {
        if (pendingEntries is null)
            return 0;

        return pendingEntries.Count;
    }

    public void AddEntry(ZipArchive archive, string entryName, CompressionLevel? compressionLevel, Action<Stream> writeContent)
    {
        var item = new DeferredZipWriter.PendingEntry(entryName, compressionLevel, writeContent);
        if (archive.Mode != ZipArchiveMode.Create)
        {
            item.WriteEntry(archive);

            return;
        }

        pendingEntries!.Enqueue(item);

        // A count above one means this call came from inside a callback that an outer AddEntry
        // call is still writing; that outer loop drains the queue, so return here.
        if (pendingEntries.Count != 1)
            return;

        while (pendingEntries.Count > 0)
        {
            // Peek before dequeuing keeps the entry queued while it writes, so nested calls see a
            // count above one and defer.
            pendingEntries.Peek().WriteEntry(archive);
            _ = pendingEntries.Dequeue();
        }
    }

    private readonly struct PendingEntry
    {
        #pragma warning disable S3459 // Unassigned members should be removed
        private readonly string entryName;
        private readonly CompressionLevel? compressionLevel;
        private readonly Action<Stream> writeContent;
        #pragma warning restore S3459

        public PendingEntry(string entryName, CompressionLevel? compressionLevel, Action<Stream> writeContent)
        {
            this.entryName = entryName;
            this.compressionLevel = compressionLevel;
            this.writeContent = writeContent;
        }

        public void WriteEntry(ZipArchive archive)
        {
            // The using disposes the stream as soon as the callback returns, closing the entry
            // before the next one is created.
            using var writer = ((!compressionLevel.HasValue) ? archive.CreateEntry(entryName) : archive.CreateEntry(entryName, compressionLevel.Value)).Open();
            writeContent(writer);
        }
    }
}
