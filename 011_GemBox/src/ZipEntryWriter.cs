/*
 * Adds entries to a ZipArchive, each filled by a caller-supplied callback writing into the entry's
 * stream. In Create mode entries pass through a queue: when one entry's callback adds another, the
 * new entry is only queued and gets written after the current entry's stream is closed, since a
 * Create-mode archive writes entries one after another. In Update mode entries are written at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

internal struct ZipEntryWriter
{
    /// <summary>
    /// Only Create and Update are accepted; the queue exists only for Create.
    /// </summary>
    public ZipEntryWriter(ZipArchiveMode mode)
    {
        pending = null;

        switch (mode)
        {
            case ZipArchiveMode.Create:
                {
                    pending = new();
                    break;
                }

            case ZipArchiveMode.Update:
                {
                    break;
                }

            default:
                throw new InvalidOperationException();
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Queue<PendingEntry> pending;

    public int GetPendingCount() => pending == null ? 0 : pending.Count;

    public void AddEntry(ZipArchive archive, string name, CompressionLevel? level, Action<Stream> write)
    {
        var entry = new PendingEntry(name, level, write);

        if (archive.Mode == ZipArchiveMode.Create)
        {
            pending.Enqueue(entry);

            // Count is 1 only when no entry is being written. Peek before Dequeue keeps the
            // current entry queued during its write, so nested calls see a count above 1 and just
            // enqueue.
            if (pending.Count == 1)
            {
                while (pending.Count > 0)
                {
                    pending.Peek().WriteTo(archive);

                    pending.Dequeue();
                }
            }
        }
        else
        {
            entry.WriteTo(archive);
        }
    }

    readonly struct PendingEntry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly CompressionLevel? level;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Action<Stream> write;

        public PendingEntry(string entryName, CompressionLevel? compressionLevel, Action<Stream> writer)
        {
            name = entryName;

            level = compressionLevel;

            write = writer;
        }

        public void WriteTo(ZipArchive archive)
        {
            var entry = level is not null ? archive.CreateEntry(name, (CompressionLevel)level) : archive.CreateEntry(name);

            using var stream = entry.Open();

            write(stream);
        }
    }
}
