internal struct DeferredZipWriter
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Queue<DeferredZipWriter.PendingZipEntry> pending;
    /// <summary>
    /// Create mode gets a queue; Update mode leaves it null and writes each entry at once. Read or
    /// any other mode throws here.
    /// </summary>
    public DeferredZipWriter(System.IO.Compression.ZipArchiveMode mode)
    {
        pending = null;
        switch (mode)
        {
        case System.IO.Compression.ZipArchiveMode.Create:
            pending = new System.Collections.Generic.Queue<DeferredZipWriter.PendingZipEntry>();
            break;
        default:
            throw new System.InvalidOperationException();
        case System.IO.Compression.ZipArchiveMode.Update:
            break;
        }
    }
    public int GetPendingCount()
    {
        if (pending == null)
        {
            return 0;
        }
        return pending.Count;
    }
    public void WriteEntry(System.IO.Compression.ZipArchive archive, string entryName, System.Nullable<System.IO.Compression.CompressionLevel> compressionLevel, System.Action<System.IO.Stream> writeContent)
    {
        DeferredZipWriter.PendingZipEntry entry = new DeferredZipWriter.PendingZipEntry(entryName, compressionLevel, writeContent);
        // The branch uses the archive's mode, not the mode given to the constructor. A writer
        // built for Update that meets a Create archive would enqueue into a null queue.
        if (archive.Mode == System.IO.Compression.ZipArchiveMode.Create)
        {
            pending.Enqueue(entry);
            if (pending.Count == 1)
            {
                while (pending.Count > 0)
                {
                    // The entry is peeked, written and only then dequeued, so the count stays at
                    // least one while a callback runs and nested calls just enqueue. If WriteTo
                    // throws, the entry stays queued and the count stays above zero, so later
                    // calls only enqueue.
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
    private readonly struct PendingZipEntry
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string entryName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Nullable<System.IO.Compression.CompressionLevel> compressionLevel;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Action<System.IO.Stream> writeContent;
        public PendingZipEntry(string entryName, System.Nullable<System.IO.Compression.CompressionLevel> compressionLevel, System.Action<System.IO.Stream> writeContent)
        {
            this.entryName = entryName;
            this.compressionLevel = compressionLevel;
            this.writeContent = writeContent;
        }
        public void WriteTo(System.IO.Compression.ZipArchive archive)
        {
            // A null compression level lets ZipArchive pick its default. The stream is disposed
            // before the next queued entry is opened.
            using (System.IO.Stream stream = (!compressionLevel.HasValue ? archive.CreateEntry(entryName) : archive.CreateEntry(entryName, compressionLevel.GetValueOrDefault())).Open())
            {
                writeContent.Invoke(stream);
            }
        }
    }
}
